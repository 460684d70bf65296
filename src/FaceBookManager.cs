/*
 * Wraps the Facebook SDK in a singleton that creates itself on first access and survives scene
 * loads. Call Init first: it starts the SDK, and if a session already exists it fetches the
 * profile. A successful login stores the user id, parses the raw login JSON into FBLOGINCLASS and
 * fetches the profile through two Graph requests whose callbacks fill the name fields and the
 * profile texture. Share, invite, challenge and score results are passed on to public delegate
 * fields that other components subscribe to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Facebook.Unity;
using Facebook.MiniJSON;
using System;

/// <summary>
/// Field names match keys in the raw login JSON, so JsonUtility.FromJson fills them by name and
/// ignores keys that have no matching field.
/// </summary>
[Serializable]
public class FBLOGINCLASS
{
    public string permissions;
    public string expiration_timestamp;
    public string access_token;
    public string user_id;
    public string last_refresh;
    public List<string> granted_permissions;
    public List<object> declined_permissions;
    public string callback_id;
}

public class FaceBookManager : MonoBehaviour
{ 
    #region public
    /// <summary>
    /// Each delegate field holds a multicast callback and stays null until a handler is added, so
    /// every forwarding method checks for null before invoking it.
    /// </summary>
    public delegate void OnComplateFBLogin(IResult result);
    public OnComplateFBLogin onComplateLogin;

    public delegate void OnComplateFBShare(IResult result);
    public OnComplateFBShare onComplateFBShare;

    public delegate void OnInviteResult(IResult result);
    public OnInviteResult onInviteResult;

    public delegate void OnChallangeResult(IAppRequestResult result);
    public OnChallangeResult onChallangeResult;

    public delegate void OnSubmitedScore(IResult result);
    public OnSubmitedScore onSubmitedScore;

    /// <summary>
    /// Filled by LeaderCallBack with the "data" array of the friends response; each element is read
    /// as a Dictionary&lt;string, object&gt;.
    /// </summary>
    public List<object> ScoreList;

    private static FaceBookManager instance;
    /// <summary>
    /// The first access builds a new GameObject, adds this component and marks it
    /// DontDestroyOnLoad, so later scenes reuse the same object and its delegate subscriptions;
    /// instance is assigned only here.
    /// </summary>
    public static FaceBookManager Instance
    {
        get
        {
            if (instance == null)
            {
                var g = new GameObject("FaceBookManager");
                instance = g.AddComponent<FaceBookManager>();
                DontDestroyOnLoad(g);
            }
            return instance;
        }
    }

    /// <summary>
    /// Copied from FB.IsLoggedIn in Init, SetInit and after a successful login; LogOut leaves it
    /// unchanged.
    /// </summary>
    public bool IsLoggedIn
    {
        get;
        set;
    }

    public string UserName;
    public string FirstName;
    public string LastName;
    public string MyId;
    public string MyEmail;
    public Sprite UserPic;
    public Texture2D ProfilePic;

    public string AppLinkURL;
    public string USERPICURL;
    public FBLOGINCLASS FBLOG;

    #endregion

    #region Init
    /// <summary>
    /// FB.Init completes asynchronously and then calls SetInit; if the SDK is already initialized,
    /// only the login flag is refreshed and no profile request is made.
    /// </summary>
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(SetInit, SetOnHide);
        }
        else
        {
            IsLoggedIn = FB.IsLoggedIn;
        }
    }

    /// <summary>
    /// A session restored during initialization triggers GetProfile right away, so the name and
    /// picture load without a new login.
    /// </summary>
    void SetInit()
    {
        if (FB.IsLoggedIn)
        {
            GetProfile(); 
        }
        IsLoggedIn = FB.IsLoggedIn;
        FB.GetAppLink(DealWithAppLink);
    }

    void SetOnHide(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }
    #endregion

    #region GetProfile

    /// <summary>
    /// Both requests go out together and may complete in either order; DisplayUserName fills the
    /// name fields and GetProfilePicURL fills the texture.
    /// </summary>
    public void GetProfile()
    {
        FB.API("/me?fields=first_name,last_name,name,email", HttpMethod.GET, DisplayUserName);
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, GetProfilePicURL);
         
    }
 
    void DisplayUserName(IResult result)
    {
        Debug.Log(result.ToString());
        if (result.Error == null)
        {
            // Concatenating with "" turns each object value into a string.
            UserName = "" + result.ResultDictionary["name"];

            FirstName = "" + result.ResultDictionary["first_name"];

            LastName = "" + result.ResultDictionary["last_name"];

            // Email is requested in the fields, but login asks only for public_profile, so the key
            // is checked before use; either way the result is only logged.
            if(result.ResultDictionary.ContainsKey("email"))
            {
                Debug.Log("Email Added");
            }
            else
            {
                Debug.Log("Email Not Added");
            }
            Debug.Log(UserName);
        }
        else
        {
            Debug.Log(result.Error);
        }
    }

    void DisplayUserPic(IGraphResult result)
    {
        ProfilePic = ExtensionMethods.RoundCrop(result.Texture);
        if (result.Texture != null)
        {
            UserPic = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
        }
    }

    /// <summary>
    /// The texture is stored only when the request succeeds, but TitleScreen receives
    /// result.Texture whether or not it failed.
    /// </summary>
    void GetProfilePicURL(IGraphResult result)
    { 
        if (result.Error == null)
        {
            ProfilePic = result.Texture;
            DisplayUserPic(result);
        }
        if (TitleScreen.Instance != null)
        {
            TitleScreen.Instance.SetFBPic(result.Texture);
        }
    }
    #endregion

    #region Share
    /// <summary>
    /// Stores the app link that Share uses; a null or empty URL is replaced with a fixed address.
    /// </summary>
    private void DealWithAppLink(IAppLinkResult result)
    {
        if (!string.IsNullOrEmpty(result.Url))
        {
            AppLinkURL = result.Url;
            Debug.Log(AppLinkURL);
        }
        else
        {
            AppLinkURL = "https://google.com";
        }
    }

    /// <summary>
    /// new Uri(AppLinkURL) throws if AppLinkURL is null or not an absolute URL, so it must be set
    /// before calling; the result goes to ShareCallBack.
    /// </summary>
    public void Share()
    { 
        FB.FeedShare(string.Empty, new Uri(AppLinkURL), "Crazy Colors", "Caption", "Check This Game", new Uri("http://studio.example/wp-content/themes/studio/assets/images/logo.png"), string.Empty, ShareCallBack);
    }

    void ShareCallBack(IResult result)
    {
        if (onComplateFBShare != null)
        {
            Debug.Log("FromDelegate");
            onComplateFBShare(result);
        }
    }
    #endregion

    #region Login

    public void FBLogin()
    {
        FB.LogInWithReadPermissions(new List<string>() { "public_profile" }, FBLoginCallBack);
    }

    /// <summary>
    /// On success this stores the id, parses FBLOG, fetches the profile and then notifies
    /// onComplateLogin subscribers. On an error or a cancel it only calls
    /// OBTATIAHud.Instance.HudHide, and no subscriber is notified.
    /// </summary>
    public void FBLoginCallBack(IResult result)
    {
        Debug.Log("Login Result  from Manager  " + result.RawResult);
        Debug.Log(result.Error);
        if (result.Error == null && !result.Cancelled)
        {
            // user_id is read from the result dictionary before FB.IsLoggedIn is checked;
            // JsonUtility then parses the same payload again into FBLOG.
            MyId = result.ResultDictionary["user_id"].ToString();             
            Debug.Log("User ID" + result.ResultDictionary["user_id"]);            
            FBLOG = JsonUtility.FromJson<FBLOGINCLASS>(result.RawResult); 
           
            if (FB.IsLoggedIn)
            {
                IsLoggedIn = true;
                GetProfile();
            }
            else
            {
                OBTATIAHud.Instance.HudHide();
            }

            if (onComplateLogin != null)
            {
                onComplateLogin(result);
            }
        }
        else
        {
            OBTATIAHud.Instance.HudHide();
        }
    }

    #endregion

    #region Invite
    public void Invite()
    {

    }

    void InviteCallBack(IResult result)
    {
        if (onInviteResult != null)
        {
            onInviteResult(result);
        }
    }

    #endregion


    #region LeaderBoard
    public void ShowLeaderBoard()
    {
        // Requests up to 100 friends with first name, last name and id; LeaderCallBack parses the
        // response.
        FB.API("me/friends?fields=first_name,last_name,id&limit=100", HttpMethod.GET, LeaderCallBack);
    }

    public void GetEmail()
    {
        FB.API("me?fields=email", HttpMethod.GET, EmailCallBack);
    }

    void EmailCallBack(IResult result)
    {
        Debug.Log("Login EMail:-" + result.RawResult);
    }

    /// <summary>
    /// MiniJSON returns Dictionary&lt;string, object&gt; for JSON objects and List&lt;object&gt;
    /// for arrays, which is why the casts are needed. The try inside the loop logs a bad entry and
    /// moves on to the next one.
    /// </summary>
    void LeaderCallBack(IResult result)
    {
        Debug.Log(result.RawResult);
        if (result.Error != null)
        {
            Debug.Log(result.Error);
            return;
        }

        var dict = Json.Deserialize(result.RawResult) as Dictionary<string, object>;

        ScoreList = (List<object>) dict["data"];
        Debug.Log(ScoreList.Count.ToString() + " Total");
        int i = 0;
        foreach (var item in ScoreList)
        {
            try
            {
                Dictionary<string, object> d = (Dictionary<string, object>)item;
                Debug.Log(" " + d["first_name"].ToString() +" "+ d["last_name"].ToString());

                i++;
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }
    }

    void GetPhotoOf_friend(string id, int index)
    {
        FB.API(id + "/picture?type=square&height=128&width=128", HttpMethod.GET, (IGraphResult result) =>
        {

            if (result.Error != null)
            {
                Debug.Log("Error");
                return;
            }
            try
            {

                Sprite friendPic = Sprite.Create(result.Texture, new Rect(0, 0, 128, 128), new Vector2());
                Debug.Log(result.ToString());
            }
            catch (Exception)
            {

            }
        }
        );
    }

    #endregion


    #region SetScore

    public void SetScore(int Score)
    {
        Debug.Log("Score......"+Score);
        WWWForm CustomWWW = new WWWForm();
        CustomWWW.AddField("score", Score.ToString());

        // The score is posted as a form field to me/scores; SetScoreCallBack forwards the reply to
        // onSubmitedScore and then logs it.
        FB.API("me/scores", Facebook.Unity.HttpMethod.POST, SetScoreCallBack, CustomWWW);
    }

    void SetScoreCallBack(IResult result)
    {
        if (onSubmitedScore != null)
        {
            onSubmitedScore(result);
        }
        Debug.Log("Score Call Back"+result.RawResult);
    }

    #endregion

    /// <summary>
    /// Calls FB.LogOut only when a session exists; the cached name, id, picture and IsLoggedIn keep
    /// their values.
    /// </summary>
    public void LogOut()
    {
        if(FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }
}
