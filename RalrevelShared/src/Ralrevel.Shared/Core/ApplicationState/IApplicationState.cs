/*
 * Contract for app-wide state: read-only streaming, navigation, connectivity and visual states,
 * plus a settable volume. Changes to view state, connectivity and volume are announced through
 * three events with typed arguments. Callers move between tabs with MoveToPage, which takes an
 * ITabPage carrying its own navigation state, and reset navigation with ClearNavigationState.
 */
using System;
using Ralrevel.Shared.Core.ApplicationState.EventArguments;
using Ralrevel.Shared.Core.ApplicationState.States;
using Ralrevel.Shared.Core.EventArguments;
using Ralrevel.Shared.Core.Pages.Interface;

namespace Ralrevel.Shared.Core.ApplicationState
{
    public interface IApplicationState
    {
        event EventHandler<ViewStateEventArgs> ViewStateChanged;
        event EventHandler<ConnectivityStateEventArgs> ConnectivityStateChanged;

        event EventHandler<VolumeChangedEventArgs> VolumeChanged;
        float Volume
        {
            get;
            set;
        }

        StreamingStates StreamingState
        {
            get;
        }

        NavigationStates NavigationState
        {
            get;
        }

        ConnectivityStates ConnectivityState
        {
            get;
        }

        VisualStates VisualState
        {
            get;
        }

        void MoveToPage(ITabPage page);

        void ClearNavigationState();
    }
}
