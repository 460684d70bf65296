/*
 * Each enable grows the object from zero to ScaleFactor over half a second with DOTween; disabling
 * snaps it back to zero.
 */
using DG.Tweening;
using UnityEngine;

public class OnOffAnimation : MonoBehaviour
{
    public float ScaleFactor=1f;

    void OnEnable()
    {
        transform.localScale =Vector3.zero;
        this.transform.DOScale(Vector3.one* ScaleFactor, 0.5f);
    }
    void OnDisable()
    {
        transform.localScale =Vector3.zero;
    }
}
