/*
 * Scales this object to the size of the main orthographic camera's view, in Awake and again from
 * the inspector context menu.
 */
using UnityEngine;

public class Resize : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
        // get orthographic size
        float orthoHeight = Camera.main.orthographicSize * 2;
        // calc target width
        float orthoWidth = orthoHeight * Screen.width / Screen.height;
        // scale units accordingly        
        transform.localScale = new Vector3(orthoWidth, orthoHeight, 1);
    }

    /// <summary>
    /// Example: orthographicSize 5 on a 1920x1080 screen gives height 10 and width 10*1920/1080 =
    /// 17.78; multiplying before dividing keeps the math in float.
    /// </summary>
    [ContextMenu("Menu Resize")]
    public void Doresize()
    {
        // get orthographic size
        float orthoHeight = Camera.main.orthographicSize * 2;
        // calc target width
        float orthoWidth = orthoHeight * Screen.width / Screen.height;
        // scale units accordingly        
        transform.localScale = new Vector3(orthoWidth, orthoHeight, 1);
    }

    void Update()
    {
    }
}
