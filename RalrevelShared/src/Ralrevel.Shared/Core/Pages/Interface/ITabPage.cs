/*
 * A tab page exposing the navigation state it stands for.
 */
using Ralrevel.Shared.Core.ApplicationState.States;

namespace Ralrevel.Shared.Core.Pages.Interface
{
	public interface ITabPage
	{
		NavigationStates NavigationState { get; }
	}
}
