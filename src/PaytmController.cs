/*
 * Opens a full-screen UniWebView on request and loads a page for the current GameDefaults.USERID.
 * It then waits for messages the page sends back. A message path of "cancel", "sucess" or "failed"
 * clears the view's cache, hides it and asks TitleScreen to refresh its data. Any other path is
 * only logged.
 */
using System;
using Lean.Touch;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PaytmController : MonoBehaviour
{
    private UniWebView webView;

    public Text Statustext;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void Action_OpenPaytm()
    {
        // Each call builds a new GameObject and web view and replaces the webView reference.
        GameObject webObject = new GameObject("UniWebView");
        webView = webObject.AddComponent<UniWebView>();
        webView.SetShowSpinnerWhileLoading(true);
        webView.Frame = new Rect(0, 0, Screen.width, Screen.height);
        // The user ID is appended to the path, so the loaded page identifies the player from the
        // URL alone.
        webView.Load("https://newapi.payments.example/testtxn/"+GameDefaults.USERID);   
        webView.SetShowToolbar(true,false,true,false);
        webView.OnMessageReceived += (view, message) => {
            Debug.Log(message.ToString());
             // Path comparisons are exact and case-sensitive, so the "sucess" spelling must match
             // what the page sends. All three outcomes end with RefreshData, so the title screen
             // reloads its values after any payment attempt.
             if (message.Path.Equals("cancel")) {
                 Debug.Log("Cancel");
                webView.CleanCache();
                webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                webView.SetShowToolbar(true,false,true,false);
                TitleScreen.Instance.RefreshData();
             }
             else if(message.Path=="sucess")
             {
                 Debug.Log("sucess");
                 webView.CleanCache();
                 webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                 webView.SetShowToolbar(true,false,true,false);
                 TitleScreen.Instance.RefreshData();
             }
             else if(message.Path=="failed")
             {
                 Debug.Log("failed");
                 webView.CleanCache();
                 webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
                 webView.SetShowToolbar(true,false,true,false);
                 TitleScreen.Instance.RefreshData();
             }
             
         };
         // Key codes from the view are only logged. The lambda parameter shares the field's name
         // but refers to the view passed in.
         webView.OnKeyCodeReceived += (webView, keyCode) => {
             Debug.Log(keyCode);
         };
         
         webView.Show();
    }


    /// <summary>
    /// Unlike the inline handler, this method does not refresh TitleScreen, and its else branch
    /// also hides the view for unrecognised paths.
    /// </summary>
    private void OnMessageReceived(UniWebView view, UniWebViewMessage message)
    {
         Debug.Log(message.ToString());
         if (message.Path.Equals("cancel")) {
             Debug.Log("Cancel");
             webView.CleanCache();
             webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
             webView.SetShowToolbar(true,false,true,false);
         }
         else if(message.Path=="sucess")
         {
             Debug.Log("sucess");
             webView.CleanCache();
             webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
             webView.SetShowToolbar(true,false,true,false);
         }
         else if(message.Path=="failed")
         {
             Debug.Log("failed");
             webView.CleanCache();
             webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
             webView.SetShowToolbar(true,false,true,false);
         }
         else
         {
             Debug.Log("none");
             webView.CleanCache();
             webView.Hide(false, UniWebViewTransitionEdge.None, 0.4f);
             webView.SetShowToolbar(true,false,true,false);
         }
         
    }

    
}
