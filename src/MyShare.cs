/*
 * Opens native sharing through Ultimate Mobile's social service, using a singleton that is created
 * on first access and kept across scene loads. ShareToEmail builds an email dialog and ShareData
 * builds a system share sheet. Both report to PrintSharingResult, which only logs the outcome.
 * Init does nothing.
 */
using UnityEngine;
using SA.CrossPlatform.Social;
using SA.Foundation.Templates;

public class MyShare : MonoBehaviour
{
    public static MyShare Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("MyShare");
                instance = go.AddComponent<MyShare>();
                DontDestroyOnLoad(go);
            }
            return instance;
        }
    }
    private static MyShare instance;

    // Start is called before the first frame update
    void Start()
    {
    }

    public void Init()
    {
    }

    /// <summary>
    /// The recipient is always passed to AddRecipient, even when it is the default empty string.
    /// </summary>
    public void ShareToEmail(string subject, string message,string url="", string recipient="")
    {
        UM_iNativeSharingClient client = UM_SocialService.SharingClient;

        UM_EmailDialogBuilder builder = new UM_EmailDialogBuilder();
        builder.SetSubject(subject);
        builder.SetText(message);
        builder.SetUrl(url);
        builder.AddRecipient(recipient);

        client.ShowSendMailDialog(builder, PrintSharingResult);
    }

    public void ShareData(string Title, string ShareText, Texture2D texture=null )
    {


        UM_SocialService.SharingClient.SystemSharingDialog(MakeSharingBuilder(Title, ShareText, texture), PrintSharingResult);

    }

    /// <summary>
    /// Title goes to SetText and ShareText goes to SetUrl, so the second argument is shared as the
    /// link. An image is added only when a texture is given.
    /// </summary>
    UM_ShareDialogBuilder MakeSharingBuilder(string Title,string ShareText, Texture2D texture = null)
    {
        UM_ShareDialogBuilder builder = new UM_ShareDialogBuilder();

        builder.SetText(Title);
        builder.SetUrl(ShareText);
        if (texture != null)
        {

            builder.AddImage(texture);
        }

        return builder;
    }
    void PrintSharingResult(SA_Result result)
    {
        if (result.IsSucceeded)
        {
            Debug.Log("Sharing Completed.");
        }
        else
        {
            Debug.Log("Failed to share: " + result.Error.FullMessage);
        }
    }
}
