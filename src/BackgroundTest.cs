/*
 * Only logs when the application gains focus ("Exit") or loses it ("Back"), with no other effect
 * on the game.
 */
using UnityEngine;

public class BackgroundTest : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    void OnApplicationFocus(bool focus)
    {
        if (focus == true)
        {
            Debug.Log("Exit "+focus);
        }
        else
        {

            Debug.Log("Back "+focus);

        }
    }
}
