/// <summary>
/// Flags kept for one session: each starts true and is cleared by the code that runs once, so
/// the push set-up and the sale pop-ups run once a session.
/// </summary>
public static class StatusPlayer
{
	public static bool inizializeNotifications = true;
	public static bool onceSaleCurrency = true;
	public static bool onceSalePack = true;
}
