/*
 * Holds one friend's name, id, photo URL and picture texture.
 */
using UnityEngine;

public class FriendList {

    public string Name;
    public string Friendid;
    public string photourl;
    public Texture2D ProfilePic;
}
