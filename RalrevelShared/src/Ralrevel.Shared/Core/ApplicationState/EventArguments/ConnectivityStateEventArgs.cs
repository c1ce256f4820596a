/*
 * Carries the connectivity state computed at the moment ConnectivityStateChanged is raised.
 */
using System;
using Ralrevel.Shared.Core.ApplicationState.States;

namespace Ralrevel.Shared.Core.ApplicationState.EventArguments
{
    public class ConnectivityStateEventArgs : EventArgs
    {
        public ConnectivityStates NewState { get; private set; }

        public ConnectivityStateEventArgs(ConnectivityStates newState)
        {
            NewState = newState;
        }
    }
}
