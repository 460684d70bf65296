/*
 * The face on a token. Change_Gesture shows a gesture for some seconds, then the face returns to
 * Natural. A sprite per GestureType, in enum order, is shown on image when both are set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Gesture : MonoBehaviour
{
    public GestureType currentGesture = GestureType.Natural;
    public Image image;
    public List<Sprite> gestureSprites;

    // Time.time at which the face returns to Natural.
    private float endTime;

    /// <summary>
    /// Timed in Update rather than a coroutine, since the games call this from their Awake, which
    /// may run before the token is active.
    /// </summary>
    public void Change_Gesture(GestureType type, float seconds)
    {
        endTime = Time.time + seconds;
        Show(type);
    }

    void Update()
    {
        if (currentGesture != GestureType.Natural && Time.time >= endTime)
        {
            Show(GestureType.Natural);
        }
    }

    void Show(GestureType type)
    {
        currentGesture = type;
        int i = (int)type;
        if (image != null && gestureSprites != null && i < gestureSprites.Count)
        {
            image.sprite = gestureSprites[i];
        }
    }
}
