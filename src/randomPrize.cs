/*
 * On each A press, a coroutine swings the handle about z from rotation1 to rotation2 over 1/speed
 * seconds, then sets it exactly to rotation2.
 */
using System.Collections;
using UnityEngine;

public class randomPrize : MonoBehaviour
{
    public GameObject movingHandle;
    public float speed = 0.1f;
    public Quaternion rotation1 = Quaternion.Euler(0f, 0f, 90f);
    public Quaternion rotation2 = Quaternion.Euler(0f, 0f, 270f);
    // Use this for initialization
    void Start()
    {
        // Start replaces whatever the inspector held, so the swing always runs from 90 to 70
        // degrees.
        rotation1 = Quaternion.Euler(0f, 0f, 90f);
        rotation2 = Quaternion.Euler(0f, 0f, 70f);
       
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.A))
        {
            print(movingHandle.transform.rotation.eulerAngles.x);
            StopAllCoroutines();
            StartCoroutine(RotateOverTime(rotation1, rotation2, 1 / speed));
        }
    }

    IEnumerator RotateOverTime(Quaternion originalRotation, Quaternion finalRotation, float duration)
    {
        // A negative speed gives a duration that is not positive, so the handle jumps straight to
        // finalRotation.
        if (duration > 0f)
        {
            float startTime = Time.time;
            float endTime = startTime + duration;
            movingHandle.transform.rotation = originalRotation;
            yield return null;
            while (Time.time < endTime)
            {
                // Progress runs from 0 toward 1; with speed 0.1 the duration is 10 seconds, so at
                // 5 seconds the handle is halfway.
                float progress = (Time.time - startTime) / duration;
                movingHandle.transform.rotation = Quaternion.Slerp(originalRotation,
                                            finalRotation, progress);
                yield return null;
            }
        }
        movingHandle.transform.rotation = finalRotation;
    }
}
