/*
 * Test panel that drives FaceBookManager and logs the results it passes on. Awake calls Init,
 * which also creates the singleton before OnEnable subscribes five handlers to its delegate
 * fields; OnDisable removes them, so results that arrive while the panel is disabled are not seen.
 * After a login, DealWithMYFBMenu swaps the logged-in and logged-out objects and, while the name
 * or the picture is still null, starts coroutines that check every frame and run it again once the
 * value arrives.
 */
using Facebook.Unity;
using UnityEngine;
using Facebook.MiniJSON;
using UnityEngine.UI;
using System.Collections;

public class FBTest : MonoBehaviour {

	public GameObject LoggedInObject;
    public GameObject LoggedOutObject;

    public Image ProfilePic;
    public Text ProfileName;
    public Button LbButton;
    public Sprite LeaderBoardImage;
    public Sprite FacebookImage;

    void Awake ()
	{
        FaceBookManager.Instance.Init();

        bool LoggedIn = FB.IsLoggedIn;
    }

    public void FBLogin()
    {
        FaceBookManager.Instance.FBLogin();
    }

    /// <summary>
    /// Errors are only logged; otherwise the menu is updated with the current FB.IsLoggedIn, and
    /// DealWithMYFBMenu acts only when it is true.
    /// </summary>
    void OnLoginComplate(IResult result)
    {
        if (result.Error != null)
        {
            Debug.Log(result.Error);
        }
        else
        {
            if (FB.IsLoggedIn)
            {
                Debug.Log("FaceBook Is LoggedIn"); 
                DealWithMYFBMenu(FB.IsLoggedIn);
            }
            else
            {
                Debug.Log("FaceBook Is NOT LoggedIn");
                DealWithMYFBMenu(FB.IsLoggedIn);
            } 
        }
        bool LoggedIn = FB.IsLoggedIn;        
    }

    /// <summary>
    /// A false argument changes nothing, so the logged-out object is never shown from here.
    /// </summary>
    void DealWithMYFBMenu(bool IsLoggedIn)
    {
        if (IsLoggedIn)
        {
            LoggedInObject.SetActive(true);
            LoggedOutObject.SetActive(false);            

            if (FaceBookManager.Instance.UserName == null)
            {
                StartCoroutine(WaitForProfileName());
            }

            if (FaceBookManager.Instance.UserPic == null)
            {
                StartCoroutine(WaitForPriflePicture());
            }
        }
    }
    /// <summary>
    /// Yields one frame at a time until UserPic is non-null, then re-runs the menu update with the
    /// manager's IsLoggedIn.
    /// </summary>
    IEnumerator WaitForPriflePicture()
    {
        while (FaceBookManager.Instance.UserPic == null)
        {
            yield return null;
        }
        DealWithMYFBMenu(FaceBookManager.Instance.IsLoggedIn);
    }

    IEnumerator WaitForProfileName()
    {
        while (FaceBookManager.Instance.UserName == null)
        {
            yield return null;
        }
        DealWithMYFBMenu(FaceBookManager.Instance.IsLoggedIn);
    }


    #region Share
    public void Share()
    {
        FaceBookManager.Instance.Share();
    }

    /// <summary>
    /// Checks run in order: cancelled, then error text, then a non-empty raw result; a result that
    /// matches none of them is not logged.
    /// </summary>
    void onComplateFBShare(IResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Share Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Share Error......." + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Share Success");
        }
    }
    #endregion

    #region Invite
    public void Invite()
    {
        FaceBookManager.Instance.Invite();
    }

    /// <summary>
    /// Uses the same order of checks as the share handler.
    /// </summary>
    void onInviteResult(IResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Invite Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Invite Error");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Invite Success");
        }
    }

    /// <summary>
    /// Logs the raw result first, so it appears even when the challenge was cancelled.
    /// </summary>
    void onChallangeResult(IAppRequestResult result)
    {
        Debug.Log("Result........." + result.RawResult);

        if (result.Cancelled)
        {
            Debug.Log("Challange Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Challange Error");
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Challange Success");
        }         
    }
    #endregion
     
    /// <summary>
    /// On an error, the raw response is logged as well as the error text, to show what the server
    /// returned.
    /// </summary>
    void onSubmitedScore(IResult result)
    {
        if (result.Cancelled)
        {
            Debug.Log("Score Submit Canceled");
        }
        else if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Score Submit Error" + result.RawResult);
            Debug.Log("Error Is " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            Debug.Log("Score Submit");
        } 
    }
    #region OnlyTest
    /// <summary>
    /// When not logged in, this starts a login instead of loading friends; the player has to press
    /// again after the login completes.
    /// </summary>
    public void ShowLeaderBoard()
    {
        SoundManager.Instance.PlayTapSound();

        if (FB.IsLoggedIn)
        {
            FaceBookManager.Instance.ShowLeaderBoard();
        }
        else
        {
            FBLogin();
        }
    }

    public void SetScore()
    {
        // Random.Range with int arguments excludes the upper bound, so the submitted score runs
        // from 10 to 199.
        FaceBookManager.Instance.SetScore(Random.Range(10,200));
    }
    #endregion

    /// <summary>
    /// Adding to a null delegate field gives a delegate holding only this handler; a second
    /// OnEnable without an OnDisable would add each handler twice.
    /// </summary>
    void OnEnable()
    {
        FaceBookManager.Instance.onComplateLogin += OnLoginComplate;
        FaceBookManager.Instance.onComplateFBShare += onComplateFBShare;
        FaceBookManager.Instance.onInviteResult += onInviteResult;
        FaceBookManager.Instance.onChallangeResult += onChallangeResult;
        FaceBookManager.Instance.onSubmitedScore += onSubmitedScore;
    }

    /// <summary>
    /// Removing a handler that was never added leaves the delegate unchanged.
    /// </summary>
    void OnDisable()
    {
        FaceBookManager.Instance.onComplateFBShare -= onComplateFBShare;
        FaceBookManager.Instance.onComplateLogin -= OnLoginComplate;        
        FaceBookManager.Instance.onInviteResult -= onInviteResult;
        FaceBookManager.Instance.onChallangeResult -= onChallangeResult;
        FaceBookManager.Instance.onSubmitedScore -= onSubmitedScore;
    }    
}
