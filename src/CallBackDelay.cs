/*
 * Runs a callback after a delay, using a singleton created on first access that persists across
 * scene loads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

//Call The Function In file like -> CallBackDelay.Instace.LateCall(1.5f, ()=> {Functtion you want to run });

public class CallBackDelay : MonoBehaviour
{
    private static CallBackDelay instance;

    public static CallBackDelay Instace
    {
        get
        {
            // The first access builds a hidden host object, so callers need no scene setup.
            if (instance == null)
            {
                GameObject obj = new GameObject("CallBackDelay");
                instance = obj.AddComponent<CallBackDelay>();
                DontDestroyOnLoad(obj);
            }

            return instance;
        }
    }

    public void LateCall(float Secounds, UnityAction action)
    {
        // Each call starts an independent coroutine, and no handle is returned, so a pending
        // callback cannot be cancelled.
        StartCoroutine(delayedAction(Secounds, action));
    }

    IEnumerator delayedAction(float Secounds, UnityAction action)
    {
        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the callback back.
        yield return new WaitForSeconds(Secounds);
        action();
    }
}
