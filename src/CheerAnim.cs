/*
 * A short cheer on a token: a punch of its scale that returns to where it began.
 */
using DG.Tweening;
using UnityEngine;

public class CheerAnim : MonoBehaviour
{
    public Vector3 punch = new Vector3(0.3f, 0.3f, 0.3f);
    public float duration = 0.5f;

    public void DoAnimation()
    {
        transform.DOPunchScale(punch, duration, 10, 1f);
    }
}
