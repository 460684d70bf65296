/*
 * Logs the assigned texture's size, waits five seconds, then walks every pixel column by column
 * and logs whether each one is exactly white.
 */
using System;
using System.Collections;
using UnityEngine;

public class PixelOperation : MonoBehaviour
{
    public Texture2D img;

    IEnumerator Start()
    {
       
        Debug.Log(img.width);
        Debug.Log(img.height);
        yield return new WaitForSeconds(5);
        Pixelreader(img);
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Pixelreader(Texture2D image)
    {
        try
        {
            for (int i = 0; i < image.width; i++)
            {
                for (int j = 0; j < image.height; j++)
                {
                    // Colours are compared exactly, so only a pixel of (1,1,1,1) counts as white,
                    // and any other shade or alpha logs "Im Other".
                    if(image.GetPixel(i, j) == Color.white)
                    {
                        Debug.Log("Im white");
                    }
                    else
                    {
                        Debug.Log("Im Other");
                    }
                }
            }
        }
        catch (Exception e)
        {
            // Any exception ends the whole scan at the pixel that failed, and only its message is
            // logged.
            Debug.Log(e.Message);
        }
    }
}
