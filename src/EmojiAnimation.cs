/*
 * Plays an emoji: shows its sprites on this object's Image one after another, then removes the
 * object. OnLineGameManager and TwoTokenGame set sprites right after Instantiate, so playing waits
 * for Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class EmojiAnimation : MonoBehaviour
{
    public List<Sprite> sprites;
    // Seconds each sprite stays up.
    public float frameTime = 0.1f;

    private IEnumerator Start()
    {
        Image image = GetComponent<Image>();
        if (image != null && sprites != null)
        {
            for (int i = 0; i < sprites.Count; i++)
            {
                image.sprite = sprites[i];
                yield return new WaitForSeconds(frameTime);
            }
        }
        Destroy(gameObject);
    }
}
