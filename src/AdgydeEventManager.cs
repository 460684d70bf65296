using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Messaging;

public class AdgydeEventManager : MonoBehaviour
{
    /// <summary>
    /// Holds the single kept manager; Awake sets it from the first copy to wake and destroys any
    /// later copy.
    /// </summary>
    public static AdgydeEventManager instance;
    public string adgydeAppkey;

    public void Awake()
    {
        // A second copy of this object destroys itself and returns before it can initialise the
        // SDK again.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;

        // The SDK is initialised in Awake, so it is set up before Start runs the calls that follow
        // it.
        AdgydeManager.SharedInstance.Adgyde_Init(adgydeAppkey, "Organic");

        AdgydeManager.SharedInstance.setCurrentScreen("Lobby_Screen");

        AdgydeManager.SharedInstance.OnImeiPermission(true);
    }
    public void Start()
    {
        // Only the kept instance goes on; a destroyed duplicate must not start the coroutines or
        // the Firebase setup.
        if (instance != this) return;
        AdgydeManager.SharedInstance.CallOnStart();

        AdgydeManager.SharedInstance.InitialiseFirebase();

        // Asks for the user ID after 75 seconds; OnTokenRecieved queues another request 45 seconds
        // after each token arrives.
        StartCoroutine(CallDelay(75));

        StartCoroutine(StartFCMService(20));

        // Keeps the object, its coroutines and its event handlers alive across scene loads.
        DontDestroyOnLoad(this.gameObject);
    }
    /// <summary>
    /// Waits the given seconds, 20 from Start, before subscribing to Firebase messaging events.
    /// </summary>
    IEnumerator StartFCMService(float waitSeconds)
    {
        yield return new WaitForSeconds(waitSeconds);

        Sample_Init_Firebase();
    }
    public void Sample_Init_Firebase()
    {
        FirebaseMessaging.TokenReceived += OnTokenRecieved;
        FirebaseMessaging.MessageReceived += OnMessageRecieved;
    }
    public void OnTokenRecieved(object sender, TokenReceivedEventArgs token)
    {
        // Stores the token on the shared manager, then passes the same string on to it.
        AdgydeManager.SharedInstance.Token = token.Token.ToString();
        AdgydeManager.SharedInstance.onFcmTokenRecieved(token.Token.ToString());

        StartCoroutine(CallDelay(45));

    }
    public void OnMessageRecieved(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("Recieved a new message from : " + e.Message.From);
    }
    IEnumerator CallDelay(float waitTime)
    {
        yield return new WaitForSeconds(waitTime);

        AdgydeManager.SharedInstance.getUserID();
    }
    public void RegisterationEvent(bool isSucess)
    {
        Dictionary<string, string> myEvent = new Dictionary<string, string>();

        if (isSucess)
        {
            myEvent.Add("registration_status", "success");
        }
        else
        {
            myEvent.Add("registration_status", "failed");
        }

        AdgydeManager.SharedInstance.CountingEvent("registration", myEvent);

        Debug.Log("Adgyde registration Called");
    }
    public void LoginEvent(LoginType loginType)
    {
        Dictionary<string, string> myEvent = new Dictionary<string, string>();

        myEvent.Add("login_type", loginType.ToString());

        AdgydeManager.SharedInstance.CountingEvent("login", myEvent);

        Debug.Log("Adgyde Login Called");
    }

    /// <summary>
    /// Sends two entries: the type under "deposit_type", and the amount under the type's own name,
    /// as a computing event rather than a counting one.
    /// </summary>
    public void DepositEvent(DepositType depositType, string depositAmount)
    {
        Dictionary<string, string> myEvent = new Dictionary<string, string>();

        myEvent.Add("deposit_type", depositType.ToString());

        myEvent.Add(depositType.ToString(), depositAmount);

        AdgydeManager.SharedInstance.ComputingEvent("deposit", myEvent);

    }
}
