/*
 * Shows a modal message on a canvas, with or without a title, and keeps optional callbacks that
 * run only when the OK button is pressed. Awake publishes the component through the static
 * instance, and Start hides the canvas, so a Show call made before Start runs is hidden again by
 * it. Every Show overload replaces the stored callbacks or sets them to null, so callbacks from an
 * earlier warning never carry over to a later one.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine.UI;
using TMPro;

public class WarningScreen : MonoBehaviour
{
    public Text warningText;
    public Text title;
    public Canvas canvas;
    public Action[] actions;
    public static WarningScreen instance;

    public void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        Hide();
    }

    /// <summary>
    /// The title is hidden here, so a title set by an earlier call does not stay on screen.
    /// </summary>
    public void Show(string warningMessage, params Action[] actions)
    {
        title.gameObject.SetActive(false);
        warningText.gameObject.SetActive(true);
        this.actions = actions;
        warningText.text = warningMessage;
        canvas.enabled = true;
    }


    public void Show(string warningMessage)
    {
        title.gameObject.SetActive(false);
        warningText.gameObject.SetActive(true);
        warningText.text = warningMessage;
        canvas.enabled = true;
        actions = null;
    }

    public void Show(string title, string message)
    {
        this.title.text = title;
        this.title.gameObject.SetActive(true);
        canvas.enabled = true;
        warningText.text = message;
        warningText.gameObject.SetActive(true);
        actions = null;
    }

    public void Show(string title, string message, params Action[] actions)
    {
        this.title.text = title;
        this.title.gameObject.SetActive(true);
        canvas.enabled = true;
        warningText.text = message;
        warningText.gameObject.SetActive(true);
        this.actions = actions;
    }

    public void Hide()
    {
        canvas.enabled = false;
    }

    /// <summary>
    /// Runs each stored action in array order before hiding. The close button hides without running
    /// any of them.
    /// </summary>
    public void OnOkButtonClick()
    {
        SoundManager.Instance.PlayTapSound();
        if (actions != null)
        {
            foreach (Action a in actions)
                a();
        }
        Hide();
    }

    public void OnCloseButtonClick()
    {
        SoundManager.Instance.PlayTapSound();
        Hide();
    }
}
