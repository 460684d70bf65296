/*
 * Provides a loading overlay as a singleton that survives scene changes. The message-only ShowHud
 * shows text and starts a 21-second timer that returns to scene 0 unless a hide call stops it
 * first. The overload with extra text shows the overlay with no timeout. All the hide methods hide
 * it and cancel any running timer, and every path shares the one coroutine handle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class OBTATIAHud : MonoBehaviour
{
    public static OBTATIAHud Instance;

    public List<Sprite> ImageSprite;
    private static OBTATIAHud instance;

    public Sprite Frontpart;
    public List<Image> Cards;

    public List<int> RandomNos;

    public Text extraMessage;
    public GameObject Hud;
    public Text HudMessage;
    /// <summary>
    /// Handle of the running timeout, null until the first message-only ShowHud.
    /// </summary>
    Coroutine coroutine;
    void Awake()
    {

        // A copy brought in by a later scene load destroys itself, so only the first instance
        // stays.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            if (Instance != this)
            {
                Destroy(gameObject);
            }
        }

    }
    /// <summary>
    /// A call with only a message, or with none, resolves to this overload; passing the bool picks
    /// the other one.
    /// </summary>
    public void ShowHud(string Msg = "Loading...")
    {
        extraMessage.gameObject.SetActive(false);
        HudMessage.text = Msg;
        Hud.SetActive(true);
        // Restarting the timer means repeated calls extend the timeout rather than stacking
        // several.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        coroutine = StartCoroutine(Waiting());
        GameDefaults.MyLog("Default Called");
    }

    public void ShowHud(string Msg, bool shouldShowExtraMessage = false, string extraText = "")
    {
        // Cancelling here leaves the overlay up with no timeout until a hide method is called.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        HudMessage.text = Msg;
        if (shouldShowExtraMessage == true)
        {
            extraMessage.text = extraText;
            extraMessage.gameObject.SetActive(true);
        }
        else
        {
            extraMessage.gameObject.SetActive(false);
        }
        Hud.SetActive(true);
        GameDefaults.MyLog("Custom Called");
    }
    public void HudHideFailed()
    {
        HudMessage.text = "Failed";
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }
    public void HudHide()
    {
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    public void HudHideSuccess()
    {
        HudMessage.text = "Sccuess";
        Hud.SetActive(false);
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    IEnumerator Waiting()
    {
        Debug.Log("Call Waiting Start");
        // Together with the next wait, the overlay times out after 21 seconds.
        yield return new WaitForSeconds(20);
      
        yield return new WaitForSeconds(1);
        // Both branches load scene 0; only the build-index-3 branch leaves the overlay active
        // while it does.
        if (SceneManager.GetActiveScene().buildIndex != 3)
        {
            Hud.SetActive(false);
            SceneManager.LoadScene(0);
        }
        else
        {
            SceneManager.LoadScene(0);
        }
        Debug.Log("Call Waiting Stop");

        yield return null;

    }

}
