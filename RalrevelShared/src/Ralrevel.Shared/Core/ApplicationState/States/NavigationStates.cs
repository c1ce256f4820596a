namespace Ralrevel.Shared.Core.ApplicationState.States
{
	/// <summary>
	/// Default is zero, so an unset state reads as Default.
	/// </summary>
	public enum NavigationStates
	{
		// App UI without any interaction (no watching, profile, editing)
		Default,
		Watching,
		Profile,
		Editing
	}
}
