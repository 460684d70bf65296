/*
 * The lobby screen. Its statics carry the lobby's choices (room, colour, public or private join,
 * player count, fee, tokens) into the game scenes, which read them on start. RefreshData asks the
 * game server for the wallet and shows it; SetFBPic shows the Facebook profile picture.
 */
using System.Collections.Generic;
using SocketIO;
using UnityEngine;
using UnityEngine.UI;

public class TitleScreen : MonoBehaviour
{
    public static TitleScreen Instance;

    // Set when the player is already seated at a table, so the game scene rejoins it.
    public static bool AlreadyJoined = false;
    // Public table join of the four-token game (OnLineGameManager).
    public static bool ISRandomJoin = false;
    // Public table join of the two-token game (TwoTokenGame).
    public static bool ISQuickJoin = false;
    public static string RoomCode = "";
    public static int LocalColor = 0;
    public static int NoOfPlayer = 4;
    public static int RandomJoinPlayer = 4;
    public static int RandomJoinAmount = 0;
    public static int QuickJoinPlayer = 2;
    public static int QuickJoinAmount = 0;
    // Tokens a seat for a public join: 4 or 2.
    public static int QuickTokens = 4;
    public static GAMEMODE GameMode = GAMEMODE.ONLINE;

    public RawImage FBPic;
    public Text txtWallet;

    void Awake()
    {
        Instance = this;
    }

    public void SetFBPic(Texture2D texture)
    {
        FBPic.texture = texture;
    }

    /// <summary>
    /// Asks the server for the wallet of AUTH_KEY; the answer arrives in the ack, a frame or more
    /// later.
    /// </summary>
    public void RefreshData()
    {
        SocketIOComponent socket = FindObjectOfType<SocketIOComponent>();
        if (socket == null)
        {
            Debug.Log("RefreshData: no socket");
            return;
        }
        Dictionary<string, string> data = new Dictionary<string, string>();
        data["token"] = GameDefaults.AUTH_KEY;
        socket.Emit("wallet", new JSONObject(data), delegate (JSONObject obj)
        {
            GameDefaults.MyLog("wallet " + obj[0].ToString());
            UserWalletObject wallet = JsonUtility.FromJson<UserWalletObject>(obj[0].ToString());
            txtWallet.text = wallet.wallet;
        });
    }
}
