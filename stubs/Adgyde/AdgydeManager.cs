// Stand-in for the AdGyde analytics SDK: a plain object that records each call and event; nothing is sent.
using System.Collections.Generic;

public class AdgydeManager
{
    public class RecordedEvent
    {
        public string Kind, Name;
        public Dictionary<string, string> Parameters;
    }

    static AdgydeManager sharedInstance;

    /// <summary>Created on first use; Reset forgets it.</summary>
    public static AdgydeManager SharedInstance
    {
        get
        {
            if (sharedInstance == null) sharedInstance = new AdgydeManager();
            return sharedInstance;
        }
    }

    public string Token;
    // Setting (not SDK API): what getUserID answers.
    public string UserId = "adgyde-user-0001";
    // Records (not SDK API).
    public string AppKey, Channel, CurrentScreen, FcmToken;
    public bool ImeiPermission;
    public List<string> Calls = new List<string>();
    public List<RecordedEvent> Events = new List<RecordedEvent>();

    public void Adgyde_Init(string appKey, string channel)
    {
        Calls.Add("Adgyde_Init " + appKey + " " + channel);
        AppKey = appKey;
        Channel = channel;
    }

    public void setCurrentScreen(string screenName)
    {
        Calls.Add("setCurrentScreen " + screenName);
        CurrentScreen = screenName;
    }

    public void OnImeiPermission(bool granted)
    {
        Calls.Add("OnImeiPermission " + granted);
        ImeiPermission = granted;
    }

    public void CallOnStart() { Calls.Add("CallOnStart"); }

    public void InitialiseFirebase() { Calls.Add("InitialiseFirebase"); }

    public void onFcmTokenRecieved(string token)
    {
        Calls.Add("onFcmTokenRecieved " + token);
        FcmToken = token;
    }

    public string getUserID()
    {
        Calls.Add("getUserID");
        // Answers the UserId setting as it stands, rather than an id assigned by the AdGyde
        // service.
        return UserId;
    }

    public void CountingEvent(string eventName, Dictionary<string, string> parameters) { Record("CountingEvent", eventName, parameters); }

    public void ComputingEvent(string eventName, Dictionary<string, string> parameters) { Record("ComputingEvent", eventName, parameters); }

    /// <summary>Test entry: forget the shared instance and its records.</summary>
    public static void Reset() { sharedInstance = null; }

    void Record(string kind, string eventName, Dictionary<string, string> parameters)
    {
        Calls.Add(kind + " " + eventName);
        Events.Add(new RecordedEvent { Kind = kind, Name = eventName,
            Parameters = parameters == null ? null : new Dictionary<string, string>(parameters) });
    }
}
