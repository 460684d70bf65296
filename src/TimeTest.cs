/*
 * Logs once at start the whole seconds elapsed since the Unix epoch, in UTC.
 */
using System;
using UnityEngine;

public class TimeTest : MonoBehaviour
{
    void Start()
    {
        Debug.Log((int)((DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds));
    }

    void Update()
    {
        
    }
}
