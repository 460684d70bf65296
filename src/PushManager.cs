/*
 * Sets up OneSignal push notifications and reacts when one arrives or is opened. One instance
 * survives scene loads. Its Start registers static handlers, stores the subscription's user id in
 * GameDefaults.PUSHID and clears notifications already shown. The opened handler reads a method
 * and a room from the notification's additional data and, for join requests, shows the room
 * through ToastMessage. Both handlers write extraMessage, a static string they share.
 */
using OneSignalPush.MiniJSON;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PushManager : MonoBehaviour
{
    static PushManager instance = null;
    public static PushManager Instance;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        // Runs on every Awake, including on a duplicate about to be destroyed, since Destroy takes
        // effect at the end of the frame.
        ToastMessage.Instance.Init();
    }

    public string GetPushID()
    {
        // Read fresh on each call, so it reflects the current subscription.
        return OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;
    }

    public Text pushdata;
    public string pushid;
    static string extraMessage;

    void Start()
    {
        extraMessage = null;
        // Enable line below to debug issues with setup.
        OneSignal.SetLogLevel(OneSignal.LOG_LEVEL.VERBOSE, OneSignal.LOG_LEVEL.NONE);

        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID")
          .HandleNotificationReceived(HandleNotificationReceived)
          .HandleNotificationOpened(HandleNotificationOpened)
          .EndInit();

        // Makes OneSignal show a system notification even while the app is in focus.
        OneSignal.inFocusDisplayType = OneSignal.OSInFocusDisplayOption.Notification;
        // Permission changes are only logged, by OneSignal_permissionObserver.
        OneSignal.permissionObserver += OneSignal_permissionObserver; //Listen for permission changes
        OneSignal.subscriptionObserver += OneSignal_subscriptionObserver; //Listen for subscription changes
        OneSignal.SendTag("data", "data");

        OSPermissionSubscriptionState state = OneSignal.GetPermissionSubscriptionState();
        Debug.Log("pushState.subscriptionStatus.subscribed : " + state.subscriptionStatus.subscribed);
        Debug.Log("pushState.subscriptionStatus.userId : " + state.subscriptionStatus.userId);

        // Captured once at startup; nothing in this class updates it afterwards.
        GameDefaults.PUSHID = state.subscriptionStatus.userId;

        OneSignal.ClearOneSignalNotifications();
    }

    private void OneSignal_subscriptionObserver(OSSubscriptionStateChanges stateChanges)
    {
    }
    private void OneSignal_permissionObserver(OSPermissionStateChanges stateChanges)
    {
        Debug.Log("stateChanges.to.status: " + stateChanges.to.status);
    }

    // Gets called when a notification is received.
    private static void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;
        print("GameControllerExample:HandleNotificationReceived: " + message);
        print("displayType: " + notification.displayType);
        extraMessage = "Notification received with text: " + message;
        Dictionary<string, object> additionalData = payload.additionalData;
        // Without additional data the handler stops after logging.
        if (additionalData == null)
        {
            Debug.Log("[HandleNotificationReceived] Additional Data == null");
            return;
        }
        Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + additionalData.toJSONString());
    }

    // Gets called when the player opens the notification.
    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {
        OSNotificationPayload payload = result.notification.payload;
        string message = payload.body;
        string actionID = result.action.actionID;

        print("GameControllerExample:HandleNotificationOpened: " + message);
        // Overwritten below when a button id is present, so the stored message then describes the
        // button.
        extraMessage = "Notification opened with text: " + message;
        Dictionary<string, object> additionalData = payload.additionalData;
        if (additionalData == null)
        {
            Debug.Log("[HandleNotificationOpened] Additional Data == null");
        }
        else
        {
            Debug.Log("[HandleNotificationOpened] message " + message + ", additionalData: " + additionalData.toJSONString());
        }
        if (actionID != null)
        { // actionSelected equals the id on the button the user pressed.
            extraMessage = "Pressed ButtonId: " + actionID + "  Data " + additionalData.toJSONString();
            if (additionalData != null)
            {
                // For a join request, allow and deny both toast the room value from
                // additionalData; other methods, data without a method or room and other button ids
                // do nothing.
                if (additionalData.ContainsKey("method") && additionalData.ContainsKey("room") && additionalData["method"].ToString() == "join")
                {
                    if (actionID == "allow")
                    {
                        ToastMessage.Instance.showToastOnUiThread(additionalData["room"].ToString());
                    }
                    if (actionID == "deny")
                    {
                        ToastMessage.Instance.showToastOnUiThread(additionalData["room"].ToString());
                    }
                }
            }
        }
    }
}
