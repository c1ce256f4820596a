/*
 * Carries the newly computed visual state raised with ViewStateChanged.
 */
using System;
using Ralrevel.Shared.Core.ApplicationState.States;

namespace Ralrevel.Shared.Core.ApplicationState.EventArguments
{
    public class ViewStateEventArgs : EventArgs
    {
        public VisualStates NewState { get; private set; }

        public ViewStateEventArgs(VisualStates newState)
        {
            NewState = newState;
        }
    }
}
