/*
 * Values shared by every scene: the player's login token and ids, the last colour played and the
 * vibration setting, plus the game's log call.
 */
using UnityEngine;

public static class GameDefaults
{
    public static string AUTH_KEY = "";
    public static int LASTCOLOR = 0;
    public static bool VIBRATION = true;
    public static string USERID = "";
    public static string PUSHID = "";
    public static string USERNAME = "";

    public static void MyLog(string msg)
    {
        Debug.Log(msg);
    }
}
