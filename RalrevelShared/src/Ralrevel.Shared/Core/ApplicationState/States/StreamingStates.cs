/*
 * Two streaming states of the app: actively streaming or pending.
 */
namespace Ralrevel.Shared.Core.ApplicationState.States
{
	public enum StreamingStates
	{
		Streaming,
		Pending
	}
}
