// Stand-in for the OneSignal push SDK (2.x API): records what the game asks, answers the subscription from
// settings, and lets tests deliver notifications (received and opened); no network.
using System.Collections.Generic;

public static class OneSignal
{
    public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public delegate void NotificationReceived(OSNotification notification);
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void PermissionObservable(OSPermissionStateChanges stateChanges);
    public delegate void SubscriptionObservable(OSSubscriptionStateChanges stateChanges);

    /// <summary>
    /// Nothing here raises these two events: the SDK raises them when the device's permission or
    /// subscription changes, but setting Permission or Subscribed on this stub notifies no
    /// observer.
    /// </summary>
    public static event PermissionObservable permissionObserver;
    public static event SubscriptionObservable subscriptionObserver;
    public static OSInFocusDisplayOption inFocusDisplayType;

    // Stand-in settings (not SDK API): the subscription id and state the device would have.
    public static string SubscriptionId;
    public static bool Subscribed;
    public static OSNotificationPermission Permission;
    // Stand-in records: each call in order (e.g. "SendTag data=data"), and the tags sent.
    public static List<string> Calls;
    public static Dictionary<string, string> Tags;
    /// <summary>The builder of the last EndInit: its app id and handlers; null before.</summary>
    public static UnityBuilder Initialized;

    static OneSignal() { Reset(); }

    public class UnityBuilder
    {
        public string appID;
        public NotificationReceived notificationReceivedDelegate;
        public NotificationOpened notificationOpenedDelegate;

        public UnityBuilder HandleNotificationReceived(NotificationReceived inNotificationReceivedDelegate)
        {
            notificationReceivedDelegate = inNotificationReceivedDelegate;
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened inNotificationOpenedDelegate)
        {
            notificationOpenedDelegate = inNotificationOpenedDelegate;
            return this;
        }

        public void EndInit()
        {
            Calls.Add("EndInit " + appID);
            Initialized = this;
        }
    }

    public static UnityBuilder StartInit(string appID)
    {
        Calls.Add("StartInit " + appID);
        return new UnityBuilder { appID = appID };
    }

    public static void SetLogLevel(LOG_LEVEL logLevel, LOG_LEVEL visualLevel)
    {
        Calls.Add("SetLogLevel " + logLevel + " " + visualLevel);
    }

    public static OSPermissionSubscriptionState GetPermissionSubscriptionState()
    {
        return new OSPermissionSubscriptionState {
            permissionStatus = new OSPermissionState { status = Permission },
            subscriptionStatus = new OSSubscriptionState { userId = SubscriptionId, subscribed = Subscribed } };
    }

    public static void SendTag(string key, string value)
    {
        Calls.Add("SendTag " + key + "=" + value);
        Tags[key] = value;
    }

    public static void ClearOneSignalNotifications()
    {
        Calls.Add("ClearOneSignalNotifications");
    }

    /// <summary>Test entry: a notification arrives; returns false when no handler was set by EndInit.</summary>
    public static bool DeliverNotificationReceived(string body, Dictionary<string, object> additionalData = null)
    {
        if (Initialized == null || Initialized.notificationReceivedDelegate == null) return false;
        Initialized.notificationReceivedDelegate(Notification(body, additionalData));
        return true;
    }

    /// <summary>Test entry: the player opens a notification, pressing the button actionId (null: the body).</summary>
    public static bool DeliverNotificationOpened(string body, Dictionary<string, object> additionalData = null, string actionId = null)
    {
        if (Initialized == null || Initialized.notificationOpenedDelegate == null) return false;
        Initialized.notificationOpenedDelegate(new OSNotificationOpenedResult {
            notification = Notification(body, additionalData),
            action = new OSNotificationAction { actionID = actionId } });
        return true;
    }

    /// <summary>Back to the defaults: no handlers, observers or records.</summary>
    public static void Reset()
    {
        permissionObserver = null; subscriptionObserver = null; Initialized = null;
        inFocusDisplayType = OSInFocusDisplayOption.InAppAlert;
        SubscriptionId = "00000000-0000-4000-8000-000000000001"; Subscribed = true;
        Permission = OSNotificationPermission.Authorized;
        Calls = new List<string>(); Tags = new Dictionary<string, string>();
    }

    /// <summary>
    /// Only displayType, body and additionalData are filled; the SDK's notification and payload
    /// also carry fields such as the notification id and title, which this stub lacks.
    /// </summary>
    static OSNotification Notification(string body, Dictionary<string, object> additionalData)
    {
        return new OSNotification {
            displayType = inFocusDisplayType,
            payload = new OSNotificationPayload { body = body, additionalData = additionalData } };
    }
}

public enum OSNotificationPermission { NotDetermined, Denied, Authorized }

public class OSPermissionState { public OSNotificationPermission status; }
public class OSSubscriptionState { public string userId; public bool subscribed; }
public class OSPermissionStateChanges { public OSPermissionState from, to; }
public class OSSubscriptionStateChanges { public OSSubscriptionState from, to; }

public class OSPermissionSubscriptionState
{
    public OSPermissionState permissionStatus;
    public OSSubscriptionState subscriptionStatus;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotification
{
    public OneSignal.OSInFocusDisplayOption displayType;
    public OSNotificationPayload payload;
}

/// <summary>
/// The SDK's action also carries a type telling a button press from a plain open; here only
/// actionID is kept, null for an open on the body.
/// </summary>
public class OSNotificationAction { public string actionID; }

public class OSNotificationOpenedResult
{
    public OSNotification notification;
    public OSNotificationAction action;
}
