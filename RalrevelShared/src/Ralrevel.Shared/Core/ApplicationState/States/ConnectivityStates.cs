namespace Ralrevel.Shared.Core.ApplicationState.States
{
	/// <summary>
	/// Offline is the first member, so it is the default.
	/// </summary>
	public enum ConnectivityStates
	{
		// No connectivity
		Offline,

		// Mobile data connection
		MobileData,

		// Local Wi-Fi, internet available
		WiFiInternet,
	}
}
