using System.Diagnostics;

using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Holds no behaviour.
/// </summary>
public class Standlone : MonoBehaviour
{
    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void Awake()
    {
        
    }
}
