/*
 * Starts push notifications once per run, guarded by StatusPlayer.inizializeNotifications, and
 * sends the device's push user id to the player profile when a saved player id exists.
 */
using UnityEngine;

public class ManagerNotifications : MonoBehaviour
{
    public static void _Start()
    {
        if (!StatusPlayer.inizializeNotifications) { return; }
        OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
          .HandleNotificationOpened(HandleNotificationOpened)
          .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
          .EndInit();

        // Cleared right after setup so later calls return at once.
        StatusPlayer.inizializeNotifications = false;

        OneSignal.IdsAvailable((userId, pushToken) =>
        {
            // Without a saved player id there is no profile yet, so the id is not sent.
            if (PlayerSave.GetString("PlayerID", false) != string.Empty)
            {
                NetworkAsync.Profile.ProfilePlayer.Set("id_Push", userId, string.Empty);
            } 
        });
    }

    static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {

    }
}
