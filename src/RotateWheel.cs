/*
 * Spins this object about z by _Speed degrees a frame and shrinks the speed until it is at most 1,
 * then stops once the z angle lies within one degree below RequiredAngle.
 */
using UnityEngine;

public class RotateWheel : MonoBehaviour
{
    public float _Speed;
    public float RequiredAngle = 90f;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        transform.Rotate(Vector3.forward * _Speed);
        if (_Speed > 1.0f)
        {
            // Speed drops by deltaTime as a fraction of itself, so at 60 fps a speed of 10 becomes
            // about 9.83.
            _Speed -= (Time.deltaTime * _Speed);
        }
        else
        {
            if ((transform.eulerAngles.z >= RequiredAngle - 1f) && (transform.eulerAngles.z <= RequiredAngle))
            {
                _Speed = 0;
            }
        }
    }
}
