/*
 * Drains the board of the player whose turn it is, as the turn runs out. Only one countdown runs:
 * starting one stops the previous one and fills its board again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TurnTimer : MonoBehaviour
{
    // The turn's length in seconds, as in OnLineGameManager.StartTimer.
    public float turnTime = 30f;

    public Image currentImage;
    private Coroutine countdown;

    public void StartAnimation(Image image)
    {
        if (countdown != null)
        {
            StopCoroutine(countdown);
            countdown = null;
        }
        if (currentImage != null)
        {
            currentImage.fillAmount = 1f;
        }
        currentImage = image;
        countdown = StartCoroutine(Countdown(image));
    }

    IEnumerator Countdown(Image image)
    {
        float elapsed = 0f;
        image.fillAmount = 1f;
        while (elapsed < turnTime)
        {
            yield return null;
            elapsed += Time.deltaTime;
            image.fillAmount = elapsed < turnTime ? 1f - elapsed / turnTime : 0f;
        }
        countdown = null;
    }
}
