/*
 * Spins the object about its local z axis at _Speed degrees per second, frame-rate independent.
 */
using UnityEngine;

public class RotateObj : MonoBehaviour
{
	public float _Speed = 1;
    void Start () {
	
	}
	
	void Update () {

        transform.Rotate(Vector3.forward * Time.deltaTime*_Speed);
    }
}
