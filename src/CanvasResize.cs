/*
 * On screens more than 1.9 times taller than wide, lowers the CanvasScaler match by 0.15 toward
 * width, so a match of 0.5 becomes 0.35.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasResize : MonoBehaviour
{
    // Start is called before the first frame update

    void Start()
    {
        if (((float)Screen.height / Screen.width) > 1.9f)
        {
            var currentmatch = GetComponent<CanvasScaler>().matchWidthOrHeight;
            GetComponent<CanvasScaler>().matchWidthOrHeight = currentmatch - 0.15f;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }
}
