/*
 * Holds no behaviour: its Start and Update bodies are empty.
 */
using UnityEngine;

public class GSignUp : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
