/*
 * Caches a list row's name, score and picture components in Awake by finding the children
 * FirendName, FirendScore and FirendPic; a missing child makes Find return null.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using Facebook.Unity;

[Serializable]
public class ScoreElement : MonoBehaviour
{ 


    [HideInInspector]
    public Image UserImage;
    [HideInInspector]
    public Text UserName;
    public Text UserScore; 
   
    void Awake()
    {
        Transform FriendName = transform.Find("FirendName");
        Transform FriendScore = transform.Find("FirendScore");        
        UserName = FriendName.GetComponent<Text>();
        UserScore = FriendScore.GetComponent<Text>();

        Transform FriendPic = transform.Find("FirendPic");
        UserImage = FriendPic.GetComponent<Image>();
    }

}
