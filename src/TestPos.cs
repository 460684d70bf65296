using UnityEngine;

/// <summary>
/// Logs a rect's world and local position at start.
/// </summary>
public class TestPos : MonoBehaviour
{
    public RectTransform rect;
    // Start is called before the first frame update
    void Start()
    {
        Debug.Log(rect.position);
        Debug.Log(rect.localPosition);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
