/*
 * Declares plain serializable data holders. GameElements bundles one seat's tokens, path cells,
 * dice button and flags. PlayerColor bundles the sprites for one colour, and SetMySeat reads its
 * PlayerCoucki, PlayerBG and PlayerTimerBg. The remaining classes mirror status, message and
 * user-data records for login, sign-up, profile and wallet exchanges. SerlizeClasses itself is an
 * empty component.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using Firebase;
using Firebase.Messaging;
using UnityEngine.Networking;


public class SerlizeClasses : MonoBehaviour
{
}

#region User Details
[System.Serializable]
public class GameElements
{
    /// <summary>
    /// PlayerSelection indexes this list from 0 to 3 and assigns each token a PlayerID equal to the
    /// seat's index.
    /// </summary>
    public List<Player> Player;
    /// <summary>
    /// Holds the ordered path cells for this seat.
    /// </summary>
    public List<GridElement> Way;
    public bool ISAvailable;
    public int Life;
    /// <summary>
    /// SetMySeat removes every listener on this button and attaches a DiceThrow call with the seat
    /// number.
    /// </summary>
    public Button Dice;
    public bool ISWin;
    public Transform EmojiPos;
}
[System.Serializable]
public class Players
{
    public List<Player> gamePlayer;
}
[System.Serializable]
public class PlayerImage
{ 
    public List<Image> image;
}
[System.Serializable]
public class PlayerColor
{
    public Sprite PlayerCoucki;

    public Sprite PlayerBG;
    public Sprite PlayerTimerBg;
    public Sprite PlayerRing;
    public Sprite PlayerBoard;
    public List<Sprite> DiceVal;
    public List<Sprite> DiceAni;
    public Sprite DiceDefault;
    public Color Playernamecolor;
}
[System.Serializable]
public class Transformx
{
    public Vector3 Pos;
    public float Scale;
}

#endregion

#region WalletCurrency

/// <summary>
/// Unity serialization and JsonUtility match public fields by name. Renaming a field here stops it
/// from being filled from data that uses the old key.
/// </summary>
[System.Serializable]
public class Data
{
    public string _id;
    public string name;
    public string email;
    public int numeric_id;
    public string gender;
    public bool is_active;
    public int chips;
    public int diamond;
    public int silver;
    public string key;
    public int emojis;
    public int dealers;
    public int decks;
    public int tips;
    public string country;
    public string language;
    public string profile_pic;
    public int profile_icon;
    public int groupicon;
    public int groupid;
    public int grouplevel;
    public string groupname;
    public List<int> best_hand;
    public string best_hand_type;
}
[Serializable]
public class LoginObject
{
    public int status;
    public string message;
    public string message_code;
    public string token;
}

[Serializable]
public class SignUpObject
{
    public int status;
    public string message;
    public string message_code;
    public string token;
}


[Serializable]
public class UserDetails
{
    public int status;
    public string message;
    public string message_code;
    public Data data;
}

[Serializable]
public class UserWalletObject
{
    /// <summary>
    /// All four wallet fields are strings, including status and wallet, so any numeric values have
    /// to be parsed by the caller.
    /// </summary>
    public string method;
    public string status;
    public string message;
    public string wallet;
}

[System.Serializable]
public class WebServiceBack
{
    public int status;
    public string message;
    public string message_code;
}

[System.Serializable]
public class ScoketCallback
{
    public int status;
    public string message;
}
#endregion
