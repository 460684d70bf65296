using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One seat on the join wait screen: the joined player's name and picture.
/// </summary>
[System.Serializable]
public class JoinProfile
{
    public Text txtname;
    public RawImage profilepic;
    public GameObject Parent;
}
