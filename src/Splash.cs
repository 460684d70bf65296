/*
 * Shows a loading bar while scene build index 1 loads in the background. It first tweens the bar
 * to half full. One second later, after the tween has finished, it starts the async load. From
 * then on, Update drives the bar from the load's progress.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Firestore;
using Firebase.Messaging;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Splash : MonoBehaviour
{
    public Image Loader;
    AsyncOperation async;

    IEnumerator Start()
    {
        
        // All Unity logging is switched off here for the rest of the session, not just on this
        // screen.
        UnityEngine.Debug.unityLogger.logEnabled = false;
        Loader.DOFillAmount(.5f, .5f);
        yield return new WaitForSeconds(1f);
        async = (SceneManager.LoadSceneAsync(1));
        Application.runInBackground = true;
    }

    private void Update()
    {
        if (async != null && async.progress > 0.49f)
        {
            // The 0.1 offset makes progress 0.9, where Unity holds an async load until activation,
            // show a full bar. Progress 0.5 shows 0.6, and no value below the tween's 0.5 is ever
            // drawn.
            Loader.fillAmount = 0f + 0.1f + async.progress;
        }
    }
}
