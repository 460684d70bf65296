/*
 * Shows short messages to the player. On a phone this is the device's toast, which is not rebuilt
 * here: the text goes to the log and the last one is kept in LastMessage.
 */
using UnityEngine;

public class ToastMessage : MonoBehaviour
{
    private static ToastMessage instance;

    public static ToastMessage Instance
    {
        get
        {
            // The first access builds a hidden host object, so callers need no scene setup.
            if (instance == null)
            {
                GameObject obj = new GameObject("ToastMessage");
                instance = obj.AddComponent<ToastMessage>();
                DontDestroyOnLoad(obj);
            }

            return instance;
        }
    }

    public bool IsInit;
    public string LastMessage;

    public void Init()
    {
        IsInit = true;
    }

    public void showToastOnUiThread(string toastString)
    {
        LastMessage = toastString;
        Debug.Log("Toast: " + toastString);
    }
}
