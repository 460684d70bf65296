using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player slot on the loss panel.
/// </summary>
[System.Serializable]
public class LosserUI
{
    public Text txtName;
    public Text txtWinamount;
    public RawImage ProfilePic;
    public GameObject Parent;
}
