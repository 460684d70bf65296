// Stand-in for the UniWebView plug-in as the payment page: records what the game asks of the view, and the
// page always answers unpaid: a frame or more after it is loaded and shown, it sends the message "failed".
using System.Collections.Generic;
using UnityEngine;

public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }

public class UniWebViewMessage
{
    public string RawMessage { get; private set; }
    public string Path { get; private set; }

    /// <summary>rawMessage is "uniwebview://path?args", as a page sends it.</summary>
    public UniWebViewMessage(string rawMessage)
    {
        RawMessage = rawMessage;
        int start = rawMessage.IndexOf("://");
        string rest = start < 0 ? rawMessage : rawMessage.Substring(start + 3);
        int query = rest.IndexOf('?');
        Path = query < 0 ? rest : rest.Substring(0, query);
    }

    public override string ToString() { return "UniWebViewMessage: " + RawMessage; }
}

public class UniWebView : MonoBehaviour
{
    public delegate void MessageReceivedDelegate(UniWebView webView, UniWebViewMessage message);
    public delegate void KeyCodeReceivedDelegate(UniWebView webView, int keyCode);
    public event MessageReceivedDelegate OnMessageReceived;
    public event KeyCodeReceivedDelegate OnKeyCodeReceived;

    public Rect Frame;
    // Records (not plug-in API).
    public string Url;
    public bool Shown;
    public int ShowCalls, HideCalls, CleanCacheCalls;
    public bool ShowSpinnerWhileLoading, ToolbarShown;
    public List<string> MessagesSent = new List<string>();

    // Updates seen since the loaded page was shown; the page answers on the second, so never in the frame of Show.
    int framesShown;
    bool answered;

    public void SetShowSpinnerWhileLoading(bool flag) { ShowSpinnerWhileLoading = flag; }

    public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false) { ToolbarShown = show; }

    public void Load(string url)
    {
        Url = url;
        answered = false;
        framesShown = 0;
    }

    public void Show()
    {
        ShowCalls++;
        Shown = true;
    }

    public void Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f)
    {
        HideCalls++;
        Shown = false;
        framesShown = 0;
    }

    public void CleanCache() { CleanCacheCalls++; }

    /// <summary>Test entry: the page sends a message with this path (e.g. "cancel").</summary>
    public void DeliverMessage(string path)
    {
        MessagesSent.Add(path);
        if (OnMessageReceived != null) OnMessageReceived(this, new UniWebViewMessage("uniwebview://" + path));
    }

    void Update()
    {
        if (!Shown || Url == null || answered) return;
        if (++framesShown < 2) return;
        answered = true;
        DeliverMessage("failed");
    }
}
