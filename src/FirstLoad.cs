/*
 * Starts the ad client and requests an interstitial, then loads scene index 1 after one second,
 * whether or not either has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class FirstLoad : MonoBehaviour
{
    public Image ProImage;
    IEnumerator Start()
    {
        MyAdManager.Instance.Init();

        MyAdManager.Instance.LoadInterstitial();

        yield return new WaitForSeconds(1f);
        SceneManager.LoadScene(1);
    }
}
