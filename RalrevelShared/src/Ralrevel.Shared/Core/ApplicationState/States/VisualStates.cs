/*
 * Six visual states: streaming or pending, each also in profile, plus sharing and editing.
 */
namespace Ralrevel.Shared.Core.ApplicationState.States
{
	public enum VisualStates
	{
		Streaming,
		Pending,
		Sharing,
		ProfileStreaming,
		ProfilePending,
		Editing
	}
}
