/*
 * Runs the client side of an online two-token board game over a Socket.IO connection. It joins a
 * table or rejoins a running one, applies server events such as turn starts, dice rolls, moves,
 * kills, ranks, leavers and the end of the game to the board and the player panels, and emits the
 * local player's rolls and moves. The shared state is rootObject (the server's table snapshot),
 * DiceArray (the dice still pending in the current turn), CurrentTurn, LOCALPLAYERID, and the
 * lists Game, UIPlayer and joinProfiles, which SetMySeat rotates once so that index i is server
 * seat i. A join first calls SetColors, then SetMySeat, then SetPlayerUI or InBetWeen. A local
 * move tap leads to DoAutoMoveAfterCallback, whose acknowledgement runs the animation and removes
 * the die, while remote moves arrive through the move_made handler. Two coroutines track
 * connection health once IsJoinSuccess is set: a ping counter and an address or reachability
 * watcher.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Text.RegularExpressions;
using SocketIO;
using System.Linq;
using TMPro;
using OneSignalPush.MiniJSON;
using UnityEngine.Events;
using SimpleJSON;
using static OnlinePlayClasses;

public class TwoTokenGame : MonoBehaviour
{
    #region Variables
    public TextMeshProUGUI LogInfo;
    /// <summary>
    /// Delay in seconds that WinningAnimation waits.
    /// </summary>
    public float t = 0.11f;
    /// <summary>
    /// Seconds between sprite swaps in the dice roll animations; 15 swaps × 0.033 s gives about
    /// half a second of rolling.
    /// </summary>
    float yieldDelay = 0.033f;
    #region LocalVariables
    [HideInInspector] public List<Transform> P1Green;
    [HideInInspector] public List<Transform> P2Yellow;
    [HideInInspector] public List<Transform> P3Blue;
    [HideInInspector] public List<Transform> P4Red;
    public List<Transform> P1, P2, P3, P4;
    public GameObject PX;
    /// <summary>
    /// Per-seat board data: the tokens, the cell path Way and the dice button. After SetMySeat,
    /// Game[i] belongs to server seat i, so server positions index it directly.
    /// </summary>
    public List<GameElements> Game;
    [HideInInspector] public bool ShowPathGreen;
    [HideInInspector] public bool ShowPathYellow;
    [HideInInspector] public bool MoveOnPathGreen;
    [HideInInspector] public float val;
    /// <summary>
    /// Face returned by GiveDiceVal while TestingDice is set; Action_TestingDice writes it.
    /// </summary>
    int ExpactedDice = 1;
    public List<Button> Dice;
    public List<Sprite> Dicemat;
    /// <summary>
    /// True while MovePlayer or OtherMovePlayer walks a token along the path; Action_Skip returns
    /// early while it is set.
    /// </summary>
    public bool MoveInProgress;
    /// <summary>
    /// Pool that PickOneRandomNum draws from without replacement.
    /// </summary>
    public List<int> RandomNum = new List<int>();
    /// <summary>
    /// Raised each time a token reaches cell 56; WinCheck and Action_Skip reset it to 0.
    /// </summary>
    public int SpecialMove;
    public Transform TopUI;
    public GameObject GameBoard;
    public List<PlayerUI> UIPlayer;
    public List<PlayerColor> playerscolors;
    public List<PlayerImage> playerImages;
    public List<Sprite> WinnerSprite;
    /// <summary>
    /// Server seat of this client, taken from rootObject.position when joining or rejoining.
    /// </summary>
    public int LOCALPLAYERID;
    /// <summary>
    /// Static copy of TitleScreen.LocalColor made by SetColors. It is the number of left rotations
    /// of the color list, and the board turns by 90 degrees per step.
    /// </summary>
    public static int MYCOLORID;
    #endregion

    #region NewVarable
    [Header("New Moves")]
    public GameObject ValueSelectionPanel;
    public RectTransform valueSelectionContainer;
    public Transform leftHandle;
    public Transform rightHandle;
    /// <summary>
    /// Up to three value buttons in the selection popup; Action_MovePlayer shows one per pending
    /// die and hides the rest.
    /// </summary>
    public List<Button> dbuttons;
    /// <summary>
    /// Dice still to be used in the current turn, in roll order. It is replaced wholesale from the
    /// server's dices_rolled and shrunk by RemoveDice as moves are made.
    /// </summary>
    public List<int> DiceArray;
    /// <summary>
    /// Token index tapped in Action_MovePlayer, kept so that Action_DButton_Move knows which token
    /// to move once a value button is pressed.
    /// </summary>
    public int UIActivatedPlayer;
    #endregion

    #region OnlineVariables
    public SocketIOComponent socket;
    public Text txtroomcode;
    public Text txtRoomAmount;
    [Header("Join UI")]
    public GameObject JoinWaitScreen;
    public bool IsJoinwait;
    public List<JoinProfile> joinProfiles;
    public Text txtjoincode;
    public Text txtjoinamount;
    public Text txtWaitJoinTime;
    public static int MAXLIFE = 3;
    public bool ISSeated;
    /// <summary>
    /// World x of the screen's left edge, and its mirror about x = 0 as the right edge;
    /// AdjustValueContainerPopup keeps the popup between them.
    /// </summary>
    float minScreenX, maxScreenX;
    /// <summary>
    /// Set when a join or rejoin succeeds. The ping and internet coroutines idle until it is true,
    /// JoinTimeOut checks it, and going to the background clears it.
    /// </summary>
    public bool IsJoinSuccess;
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable.
    /// </summary>
    public static TwoTokenGame Instance;
    [Header("Root Object")]
    public RootObject rootObject;
    [Header("Join falied")]
    public GameObject JoinfaliedUI;
    public Text txtJoinfaliedInfo;
    /// <summary>
    /// Last dice value for the local seat; it is set from server replies, zeroed when a move starts
    /// or a turn is skipped, and zeroed by WinCheck when a winning roll was a 6.
    /// </summary>
    CodeStage.AntiCheat.ObscuredTypes.ObscuredInt DiceValue;
    CodeStage.AntiCheat.ObscuredTypes.ObscuredBool TestingDice;
    /// <summary>
    /// Handle of the running local dice animation, so that BackgroundJoinPreviousGame can stop it
    /// before it restores the dice.
    /// </summary>
    Coroutine localDiceAnimationRoutine;
    /// <summary>
    /// Seats in the order they finished. Its count picks the winner sprite for the next finisher,
    /// so the first finisher gets WinnerSprite[0].
    /// </summary>
    public List<int> Winner;
    [HideInInspector] public List<Players> GamePlayer;
    [Header("Skip")]
    public GameObject SkipButton;
    /// <summary>
    /// Handle of the running Timer coroutine. StartTimer replaces it and StopTimer stops it, so
    /// only one turn countdown runs at a time.
    /// </summary>
    Coroutine coroutine;
    /// <summary>
    /// Handle of the WaitingTimeOut countdown; OnstartGame and BackgroundJoinPreviousGame stop it.
    /// </summary>
    Coroutine Waiting;

    public TurnTimer turnTimer;
    public Color TimerColor;
    public int CurrentTurn;
    /// <summary>
    /// Turn recorded by the last dice-roll event or background rejoin.
    /// </summary>
    public int LastTurn;

    [Header("TokensData")]
    public List<TokenData> tokensData;

    [Header("Kill Araay")]
    public KillElements kills;


    public GameRanks gameRanks;
    [Header("Exit UI")]
    public GameObject ExitUI;

    [Header("Testing Dices")]
    public GameObject TestingDices;
    public List<Button> dicebuttons;

    [Header("Emoji mange")]
    public GameObject EmojiUI;
    public GameObject EmojiPrefab;
    public List<Emoji> Emojis;
    public Transform EmojiParent;
    /// <summary>
    /// Real time at which the app lost focus; OnApplicationFocus compares it with the time focus
    /// returns.
    /// </summary>
    public float ExitTime;
    /// <summary>
    /// Set by OnstartGame; until then OnApplicationFocus ignores focus changes.
    /// </summary>
    public bool ISGameStarted;
    #endregion

    #region PingPong
    [Header("PingPong")]
    public float waitTime;
    /// <summary>
    /// Number of pings that may go unanswered before the status turns Off.
    /// </summary>
    public int pingDropCount;
    /// <summary>
    /// Pings sent since the last answer. A pong or a ping acknowledgement resets it to 0, and
    /// CheckInternetRoutine forces it to 1000 when the network changes.
    /// </summary>
    public int pingCount;
    Coroutine pingRoutine;
    Coroutine internetRoutine;
    public InternetStatus currentInternetStatus;
    public UnityEvent onInternetConnected;
    public UnityEvent onInternetDisconnected;
    /// <summary>
    /// Last IPv6 address seen; a change to it counts as a connection drop in CheckInternetRoutine.
    /// </summary>
    public string lastIP;
    #endregion
    #endregion

    #region Unity Function
    /// <summary>
    /// Awake runs before OnEnable on the same object, so the socket is found here before
    /// SubscribeEvent registers handlers on it. The two monitors started here loop idle until a
    /// join succeeds.
    /// </summary>
    private void Awake()
    {
        socket = FindObjectOfType<SocketIOComponent>();

        pingRoutine = StartCoroutine(PingRoutine());
        internetRoutine = StartCoroutine(CheckInternetRoutine());

        // The left screen edge in world units; the right edge is taken as its mirror image.
        minScreenX = Camera.main.ScreenToWorldPoint(Vector2.zero).x;
        maxScreenX = Mathf.Abs(minScreenX);
        for (int i = 0; i < Game.Count; i++)
        {
            for (int j = 0; j < Game[i].Player.Count; j++)
            {
                GestureAnimation(Game[i].Player[j]);
            }
        }
    }


    /// <summary>
    /// Puts a token into the natural gesture with the 3.5 argument; Awake calls it for every token.
    /// </summary>
    public void GestureAnimation(Player Token)
    {
        Token.Gesture.Change_Gesture(GestureType.Natural, 3.5f);
    }

    public void WinAnim(Player P)
    {
        P.GetComponent<CheerAnim>().DoAnimation();
    }

    /// <summary>
    /// Only waits t seconds and moves nothing.
    /// </summary>
    IEnumerator WinningAnimation(Player P, int playerpos)
    {
        yield return new WaitForSeconds(t);
    }

    /// <summary>
    /// Waits 0.2 s, resets the tokens and dice, waits 2 s more, then picks the join path. A client
    /// that is already in a game rejoins it, a quick-join client asks for a public table after a
    /// further second, and any other client joins the room code from the title screen.
    /// </summary>
    IEnumerator Start()
    {
        yield return new WaitForSeconds(0.2f);
        for (int i = 0; i < Game.Count; i++)
        {
            for (int j = 0; j < Game[i].Player.Count; j++)
            {
                Game[i].Player[j].DeActiveMe();
                Game[i].Life = 3;
                // Dice taps stay off until a turn handler turns them on for the local seat.
                Game[i].Dice.image.raycastTarget = false;
            }
        }
        yield return new WaitForSeconds(2f);

        if (!TitleScreen.AlreadyJoined)
        {
            if (!TitleScreen.ISQuickJoin)
            {
                JoinTable();
            }
            else
            {
                yield return new WaitForSeconds(1f);
                JoinPublicTabel();
            }
        }
        else
        {
            OnSceneReloadJoinPreviousGame();
        }
    }

    /// <summary>
    /// Join Event player will provide room number 
    /// </summary>
    public void JoinTable()
    {
        // Sends the auth token, room code and chosen color, and starts the 15 s JoinTimeOut first
        // so that a missing reply still ends on the failure panel. A status of 1 fills rootObject,
        // seats and colors the board, and opens the waiting screen with its countdown. A status of
        // 0 shows the server message. Any other status changes nothing.
        var jsonData = new Dictionary<string, string>();
        jsonData["token"] = GameDefaults.AUTH_KEY;
        jsonData["room"] = TitleScreen.RoomCode;
        jsonData["color"] = TitleScreen.LocalColor.ToString();

        StartCoroutine(JoinTimeOut());

        socket.Emit("joinTable", new JSONObject(jsonData), (obj) =>
          {
              GameDefaults.MyLog(obj[0].ToString());
              if (int.Parse(obj[0].GetField("status").ToString()) == 1)
              {
                  IsJoinSuccess = true;
                  rootObject = JsonUtility.FromJson<RootObject>(obj[0].ToString());
                  txtroomcode.text = rootObject.table.room;
                  // The amount shown is the fee times the seat count; a fee of 50 at a 4-seat
                  // table shows 200.
                  txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
                  LOCALPLAYERID = rootObject.position;
                  TitleScreen.NoOfPlayer = rootObject.table.no_of_players;
                  // SetColors has to run before SetMySeat: it writes each panel's dice sprites in
                  // the unrotated order, SetMySeat then rotates the panels with the sprites
                  // attached and copies seat 0's faces to the test dice. SetPlayerUI comes last so
                  // that names reach the panels by server index.
                  SetColors();
                  SetMySeat();
                  SetPlayerUI();
                  txtjoincode.text = "Room code : " + rootObject.table.room;
                  txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
                  OBTATIAHud.Instance.HudHide();
                  JoinWaitScreen.SetActive(true);
                  txtWaitJoinTime.text = "";
                  // A start time of 0 from the server falls back to a 120 s, or 02:00, wait.
                  if (rootObject.timerStart == 0)
                  {
                      rootObject.timerStart = 120;
                  }
                  Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
                  ISSeated = true;
              }
              else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
              {
                  OBTATIAHud.Instance.HudHide();
                  JoinfaliedUI.SetActive(true);
                  txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
                  GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
              }

          });
    }

    /// <summary>
    /// Join Table with out any roomCode
    /// </summary>
    public void JoinPublicTabel()
    {
        // Same flow as JoinTable, but the server chooses a table from the requested player count,
        // fee and token count instead of a room code.
        Dictionary<string, string> myobj = new Dictionary<string, string>();
        GameDefaults.MyLog("joinPublicTabel");
        myobj["token"] = GameDefaults.AUTH_KEY;
        myobj["no_of_players"] = TitleScreen.QuickJoinPlayer.ToString();
        myobj["room_fee"] = TitleScreen.QuickJoinAmount.ToString();
        myobj["no_of_tokens"] = TitleScreen.QuickTokens.ToString();
        StartCoroutine(JoinTimeOut());
        socket.Emit("joinPublicTabel", new JSONObject(myobj), (obj) =>
          {
              GameDefaults.MyLog("joinPublicTabel ; " + obj[0].ToString());
              if (int.Parse(obj[0].GetField("status").ToString()) == 1)
              {
                  IsJoinSuccess = true;
                  rootObject = JsonUtility.FromJson<RootObject>(obj[0].ToString());
                  txtroomcode.text = rootObject.table.room;
                  txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
                  LOCALPLAYERID = rootObject.position;
                  TitleScreen.NoOfPlayer = rootObject.table.no_of_players;
                  SetColors();
                  SetMySeat();
                  SetPlayerUI();
                  txtjoincode.text = "Room code : " + rootObject.table.room;
                  txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
                  OBTATIAHud.Instance.HudHide();
                  JoinWaitScreen.SetActive(true);
                  GameDefaults.MyLog("Cal");
                  if (rootObject.timerStart == 0)
                  {
                      rootObject.timerStart = 120;
                  }
                  Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
                  ISSeated = true;
              }
              else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
              {
                  OBTATIAHud.Instance.HudHide();
                  JoinfaliedUI.SetActive(true);
                  txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
                  GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
              }
          });
    }

    /// <summary>
    /// WHen you emit Join previous env this will called
    /// </summary>
    [ContextMenu("JoinPreviousGame")]
    public void JoinPreviousGame()
    {
        // Context-menu rejoin. It restores the last color, seats the board, and places the tokens
        // with InBetWeen. A game that has not started goes back to the waiting countdown; a
        // started one resumes the turn timer, with turn_start_at used as the seconds left.
        Dictionary<string, string> myObj = new Dictionary<string, string>();
        GameDefaults.MyLog("join_previous");
        socket.Emit("join_previous", new JSONObject(myObj), (obj) =>
        {
            GameDefaults.MyLog(obj[0].ToString());
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                rootObject = JsonUtility.FromJson<RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                GameDefaults.MyLog(rootObject.ToString());
                txtroomcode.text = rootObject.table.room;
                txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
                LOCALPLAYERID = rootObject.position;
                CurrentTurn = rootObject.table.current_turn;
                TitleScreen.NoOfPlayer = rootObject.table.no_of_players;
                // The color comes from GameDefaults.LASTCOLOR because a rejoin sends no color.
                TitleScreen.LocalColor = GameDefaults.LASTCOLOR;
                SetColors();
                SetMySeat();
                SetPlayerUI();
                InBetWeen();
                txtjoincode.text = "Room code : " + rootObject.table.room;
                txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
                ISSeated = true;
                if (rootObject.game_started == false)
                {
                    // Unlike JoinTable, this path does not replace a zero timerStart with 120.
                    Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
                    JoinWaitScreen.SetActive(true);
                    OBTATIAHud.Instance.HudHide();
                }
                else
                {
                    StartTimer(CurrentTurn, rootObject.turn_start_at);

                    if (CurrentTurn == LOCALPLAYERID)
                    {
                        // On the local turn the loading overlay stays up until turn_start_at + 5
                        // seconds; for example 12 s left keeps it for 17 s.
                        CallBackDelay.Instace.LateCall(rootObject.turn_start_at + 5, () => { OBTATIAHud.Instance.HudHide(); });
                    }
                    else
                    {
                        OBTATIAHud.Instance.HudHide();
                    }
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                OBTATIAHud.Instance.HudHide();
                JoinfaliedUI.SetActive(true);
                txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
                GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
            }
        });
    }

    /// <summary>
    /// Shows the countdown only on playerIndex's panel and hides it on the other panels.
    /// </summary>
    public void DeactivateOtherPlayerTimerText(int playerIndex)
    {
        for (int i = 0; i < Game.Count; i++)
        {
            if (i == playerIndex)
            {
                UIPlayer[i].showTimer();
            }
            else
            {
                UIPlayer[i].hideTimer();
            }
        }
    }

    /// <summary>
    /// Marks a seat's turn by leaving only its dice visible and only its timer shown.
    /// </summary>
    public void ShowTurn(int playerIndex)
    {
        DeactivateOtherPlayerDice(playerIndex);
        DeactivateOtherPlayerTimerText(playerIndex);
    }

    /// <summary>
    /// Faces 1–6 map to DiceVal[0..5], so a 4 shows DiceVal[3]. With showDefaultSprite set,
    /// diceValue is ignored and callers pass 0.
    /// </summary>
    public void ShowDice(int index, int diceValue, bool showDefaultSprite = false)
    {
        if (showDefaultSprite)
        {
            Game[index].Dice.image.sprite = UIPlayer[index].DefaultDiceSprite;
        }
        else
        {
            Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[diceValue - 1];
        }
    }


    /// <summary>
    ///When player comes in forgound there game call Join
    /// </summary>
    public void BackgroundJoinPreviousGame()
    {
        // Rejoin used after returning from the background or after a socket reconnect through
        // Join. It first closes the value popup and the waiting screen and stops the wait and dice
        // coroutines that would otherwise overwrite the restored state. SetColors and SetMySeat
        // are not called: the lists were already rotated at the first join, and SetMySeat rotates
        // relative to the current order, so a second call would shift the seats again.
        DisableDiceSelectionButton();

        JoinWaitScreen.SetActive(false);
        if (Waiting != null)
        {
            StopCoroutine(Waiting);
            Waiting = null;
        }
        if (localDiceAnimationRoutine != null)
        {
            StopCoroutine(localDiceAnimationRoutine);
            localDiceAnimationRoutine = null;
        }
        Dictionary<string, string> myObj = new Dictionary<string, string>();
        GameDefaults.MyLog("join_previous");
        socket.Emit("join_previous", new JSONObject(myObj), (obj) =>
        {
            GameDefaults.MyLog(obj[0].ToString());
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                rootObject = JsonUtility.FromJson<RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                GameDefaults.MyLog(rootObject.ToString());
                txtroomcode.text = rootObject.table.room;
                txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
                LOCALPLAYERID = rootObject.position;
                CurrentTurn = rootObject.table.current_turn;
                LastTurn = CurrentTurn;
                InBetWeen();
                txtjoincode.text = "Room code : " + rootObject.table.room;
                txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
                ISSeated = true;
                if (rootObject.game_started == false)
                {
                    Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
                    JoinWaitScreen.SetActive(true);
                    OBTATIAHud.Instance.HudHide();
                }
                else
                {
                    // Json Deserialization
                    JSONNode node = JSONNode.Parse(obj[0].ToString());
                    //~Json Deserialization

                    // Dice Setting
                    ReplaceDiceArray(node["dices_rolled"]);
                    // An empty dice list gives DiceValue 0 instead of indexing past the end.
                    DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;
                    //~Dice Setting


                    ShowTurn(CurrentTurn);

                    // if Status is Roll then show previou roll and the -- Long
                    if (node["current_turn_type"] == "roll")
                    {

                        // On reconnect during a roll, the last entry in dices_rolled is the roll
                        // still in progress and is dropped. A single roll that is not a 6 clears
                        // the whole list, which leaves no pending dice; an empty list stays empty.
                        if (!DiceArray.Contains(6) && DiceArray.Count == 1)
                        {
                            DiceArray.Clear();
                        }
                        else if (DiceArray.Count > 0)
                        {
                            DiceArray.RemoveAt(DiceArray.Count - 1);
                        }
                        // After the trim, two or more dice show the second-to-last face: [6,6,3]
                        // becomes [6,6] and shows DiceArray[0], a 6.
                        if (DiceArray.Count > 1)
                        {
                            ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 2]);
                        }
                        else if (DiceArray.Count == 1)
                        {
                            ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1]);
                        }
                    }
                    // Else just simple show dice
                    else
                    {
                        // In the move phase the last rolled face is shown, which needs DiceArray
                        // to hold at least one value.
                        ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1]);
                    }
                    // ~ Show Dice

                    DisableAllPlayerDiceHistory();
                    DeactivateOtherPlayerToken(CurrentTurn);

                    //Dice History
                    ShowCurrentPlayerDiceHistory(CurrentTurn);
                    //~ Dice History

                    //Timer Setting
                    DeactivateOtherPlayerTimerText(CurrentTurn);

                    StartTimer(CurrentTurn, rootObject.turn_start_at);

                    //~Timer Setting

                    if (CurrentTurn == LOCALPLAYERID)
                    {

                        // When the local seat must move, its dice tap is turned off and
                        // LocalMoveProcess either moves a token on its own or lights the tokens
                        // that can move.
                        if (node["current_turn_type"] == "move")
                        {
                            DeactivateCurrentPlayerDice(LOCALPLAYERID);
                            StartCoroutine(LocalMoveProcess());
                        }
                    }
                    else
                    {
                        // While another seat plays, the local dice shows its blank face.
                        ShowDice(LOCALPLAYERID, 0, true);
                    }
                    // The loading overlay stays up for 2 s so that the restored board is in place
                    // before it clears.
                    StartCoroutine(DoActionAfterSomeTime(() => { OBTATIAHud.Instance.HudHide(); }, 2f));
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                OBTATIAHud.Instance.HudHide();
                // A failed background rejoin returns straight to scene 1 instead of showing the
                // failure panel.
                SceneManager.LoadScene(1);
            }
        });
    }
    /// <summary>
    /// Rejoin used by Start when the title screen reports an existing game. It follows the
    /// JoinPreviousGame flow and also rebuilds the pending dice, the history icons and the local
    /// move phase from the reply. A status other than 0 or 1 returns to scene 1.
    /// </summary>
    public void OnSceneReloadJoinPreviousGame()
    {
        Dictionary<string, string> myObj = new Dictionary<string, string>();
        GameDefaults.MyLog("join_previous");
        socket.Emit("join_previous", new JSONObject(myObj), (obj) =>
        {
            GameDefaults.MyLog(obj[0].ToString());
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                rootObject = JsonUtility.FromJson<RootObject>(obj[0].ToString());
                IsJoinSuccess = true;
                GameDefaults.MyLog(rootObject.ToString());
                txtroomcode.text = rootObject.table.room;
                txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
                LOCALPLAYERID = rootObject.position;
                CurrentTurn = rootObject.table.current_turn;
                TitleScreen.NoOfPlayer = rootObject.table.no_of_players;
                TitleScreen.LocalColor = GameDefaults.LASTCOLOR;
                SetColors();
                SetMySeat();
                SetPlayerUI();
                InBetWeen();
                txtjoincode.text = "Room code : " + rootObject.table.room;
                txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
                ISSeated = true;
                if (rootObject.game_started == false)
                {
                    Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
                    JoinWaitScreen.SetActive(true);
                    OBTATIAHud.Instance.HudHide();
                }
                else
                {

                    // Json Deserialization
                    JSONNode node = JSONNode.Parse(obj[0].ToString());
                    //~Json Deserialization

                    // Dice Setting
                    ReplaceDiceArray(node["dices_rolled"]);
                    DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;
                    //~Dice Setting
                    DeactivateOtherPlayerDice(CurrentTurn);

                    // if Status is Roll then show previou roll and the -- Long
                    if (node["current_turn_type"] == "roll")
                    {
                        // The same trimming as in the background rejoin, but no dice face is set
                        // afterwards; the history icons are the only dice shown.
                        if (!DiceArray.Contains(6) && DiceArray.Count == 1)
                        {
                            DiceArray.Clear();
                        }
                        else if (DiceArray.Count > 0)
                        {
                            DiceArray.RemoveAt(DiceArray.Count - 1);
                        }
                    }

                    DisableAllPlayerDiceHistory();
                    DeactivateOtherPlayerToken(CurrentTurn);

                    //Dice History
                    ShowCurrentPlayerDiceHistory(CurrentTurn);
                    //~ Dice History

                    //Timer Setting
                    DeactivateOtherPlayerTimerText(CurrentTurn);
                    StartTimer(CurrentTurn, rootObject.turn_start_at);

                    //~Timer Setting

                    if (CurrentTurn == LOCALPLAYERID)
                    {
                        if (node["current_turn_type"] == "move")
                        {
                            DeactivateCurrentPlayerDice(LOCALPLAYERID);
                            StartCoroutine(LocalMoveProcess());
                        }
                    }
                    OBTATIAHud.Instance.HudHide();
                }
            }
            else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
            {
                OBTATIAHud.Instance.HudHide();
                JoinfaliedUI.SetActive(true);
                txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
                GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
            }
            else
            {
                OBTATIAHud.Instance.HudHide();
                SceneManager.LoadScene(1);
            }
        });
    }

    // This Function will deactivate otherPlayerDice throw button
    public void DeactivateOtherPlayerDice(int currentPlayer)
    {
        // Covers all four seats. Only currentPlayer's dice is active, and raycastTarget ends true
        // on all four dice when currentPlayer is the local seat and false otherwise, so on the
        // local turn the local dice is the only visible one that can be tapped.
        for (int i = 0; i < 4; i++)
        {
            Game[i].Dice.image.raycastTarget = false;
            if (i == currentPlayer)
            {
                Game[i].Dice.gameObject.SetActive(true);
            }
            else
            {
                Game[i].Dice.gameObject.SetActive(false);
            }

            if (currentPlayer == LOCALPLAYERID)
            {
                Game[i].Dice.image.raycastTarget = true;
            }
            else
            {
                Game[i].Dice.image.raycastTarget = false;
            }
        }
    }

    /// <summary>
    /// Stops taps on one seat's dice, for example so the local seat cannot roll again during its
    /// move phase.
    /// </summary>
    public void DeactivateCurrentPlayerDice(int position)
    {
        Game[position].Dice.image.raycastTarget = false;
    }

    // This Function will replace DiceArray with newDiceArray
    public void ReplaceDiceArray(JSONNode rolledDice)
    {
        // Empties DiceArray and refills it in the server's order; an empty JSON array leaves it
        // empty.
        DiceArray.Clear();

        foreach (JSONNode item in rolledDice.AsArray)
        {
            DiceArray.Add(int.Parse(item.ToString()));
            GameDefaults.MyLog(item.ToString());
        }
    }

    //This function will deactivate Token of other player
    public void DeactivateAllPlayerToken()
    {
        // Only seats whose user is active and has not left are touched, and the token count comes
        // from the server's tokens list for that user.
        for (int i = 0; i < 4; i++)
        {
            if (rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left)
            {
                for (int j = 0; j < rootObject.table.users[i].tokens.Count; j++)
                {
                    Game[i].Player[j].DeActiveMe();
                }
            }
        }
    }

    /// <summary>
    /// Like DeactivateAllPlayerToken, but currentPlayer's tokens keep their state.
    /// </summary>
    public void DeactivateOtherPlayerToken(int currentPlayer)
    {
        for (int i = 0; i < 4; i++)
        {
            if (rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left && i != currentPlayer)
            {
                for (int j = 0; j < rootObject.table.users[i].tokens.Count; j++)
                {
                    Game[i].Player[j].DeActiveMe();
                }
            }
        }
    }

    //This function will deactivate local player token
    public void DeactivateCurrentPlayerToken()
    {
        // Uses the server's token count for the local seat to choose how many tokens to reset.
        for (int i = 0; i < rootObject.table.users[LOCALPLAYERID].tokens.Count; i++)
        {
            Game[LOCALPLAYERID].Player[i].DeActiveMe();
        }
    }

    /// <summary>
    /// The active-and-not-left test is per user, so it turns off either all of that seat's tokens
    /// or none of them.
    /// </summary>
    public void DeactiveTokensOfPlayer(int playerId)
    {
        for (int i = 0; i < rootObject.table.users[playerId].tokens.Count; i++)
        {
            if (rootObject.table.users[playerId].is_active && !rootObject.table.users[playerId].is_left)
            {
                Game[playerId].Player[i].DeActiveMe();
            }
        }
    }


    #region Functionality

    /// <summary>
    /// Counts down while the table fills. Each pass waits a second and then shows the value from
    /// before that second, formatted mm:ss, so 75 shows 01:15 and the last shown value is 00:01. If
    /// the loop finishes with IsJoinwait still set, the client leaves the table and goes back to
    /// scene 1 without waiting for the leave reply. OnstartGame stops this coroutine before it
    /// ends.
    /// </summary>
    IEnumerator WaitingTimeOut(int seconds = 120)
    {
        IsJoinwait = true;
        GameDefaults.MyLog(" WaitingTimeOut");
        for (int start = seconds; start > 0; start--)
        {
            yield return new WaitForSeconds(1);
            int sec = start % 60;
            int min = start / 60;
            txtWaitJoinTime.text = min.ToString("00") + ":" + sec.ToString("00");
        }
        if (IsJoinwait)
        {
            GameDefaults.MyLog("Game Can't Start due to no player join");
            Dictionary<string, string> myobj = new Dictionary<string, string>();
            myobj["token"] = GameDefaults.AUTH_KEY;
            myobj["room"] = rootObject.table.room;
            socket.Emit("leaveTable", new JSONObject(myobj), (obj) =>
            {
                GameDefaults.MyLog("Room Quit " + rootObject.table.room + " " + obj[0].ToString());

            });
            OBTATIAHud.Instance.ShowHud("Loading...");
            SceneManager.LoadScene(1);
        }
        else
        {
            yield break;
        }
    }

    /// <summary>
    /// After 15 s without a successful join reply, the failure panel opens with a timeout message;
    /// a late success leaves it closed.
    /// </summary>
    IEnumerator JoinTimeOut()
    {
        yield return new WaitForSeconds(15);
        if (!IsJoinSuccess)
        {
            OBTATIAHud.Instance.HudHide();
            JoinfaliedUI.SetActive(true);
            txtJoinfaliedInfo.text = "Table join time out please try again";
        }
    }

    /// <summary>
    /// This Function will locally disable dice history of all player except one 
    /// </summary>
    public void DisableOtherPlayerDiceHistory(int user_id)
    {
        // Each seat has exactly three history icons, and user_id's icons stay as they are.
        for (int i = 0; i < 4; i++)
        {
            if (i != user_id)
            {
                UIPlayer[i].imgDiceHistory[0].enabled = false;
                UIPlayer[i].imgDiceHistory[1].enabled = false;
                UIPlayer[i].imgDiceHistory[2].enabled = false;
            }
        }
    }

    /// <summary>
    /// This Function will locally disable dice history of all player 
    /// </summary>
    public void DisableAllPlayerDiceHistory()
    {
        // Clears all three history icons on every seat; it runs before
        // ShowCurrentPlayerDiceHistory, which only sets the slots it fills.
        for (int i = 0; i < 4; i++)
        {
            UIPlayer[i].imgDiceHistory[0].enabled = false;
            UIPlayer[i].imgDiceHistory[1].enabled = false;
            UIPlayer[i].imgDiceHistory[2].enabled = false;
        }
    }

    /// <summary>
    /// This Function will locally enable player diceHistory of player(user_id)
    /// </summary>
    /// <param name="user_id"></param>
    public void ShowCurrentPlayerDiceHistory(int user_id)
    {
        // Slot i shows pending die i, so [6,2] shows face 6 (DiceVal[5]) then face 2 (DiceVal[1]).
        // Slots past the count keep their old state.
        for (int i = 0; i < DiceArray.Count; i++)
        {
            UIPlayer[user_id].imgDiceHistory[i].sprite = UIPlayer[user_id].DiceVal[DiceArray[i] - 1];
            UIPlayer[user_id].imgDiceHistory[i].enabled = true;
        }
    }

    #endregion

    #region BuiltInFunction
    /// <summary>
    /// Escape opens the exit dialog only once seated. The M and N keys simulate going to the
    /// background and coming back.
    /// </summary>
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (ISSeated)
            {
                Action_Open_Exit();
            }
        }

        if (Input.GetKeyUp(KeyCode.M))
        {
            GoInBackground();
            GameDefaults.MyLog("GoInBackground");
        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            ComeInForground();
            GameDefaults.MyLog("ComeInForground");
        }
    }
    #endregion

    #region NewFunctionality

    /// <summary>
    /// Resets the value popup to its anchored spot, 28 units above the anchor, then slides it back
    /// inside the screen. With minScreenX -2.8 and the left handle at -3.1, the popup moves 0.3 to
    /// the right; a right handle past maxScreenX gives a negative distance and moves it left.
    /// Action_MovePlayer calls this one frame after placing the popup so that the handle positions
    /// reflect the new layout.
    /// </summary>
    [ContextMenu("AdjustValueContainerPopup")]
    public void AdjustValueContainerPopup()
    {
        valueSelectionContainer.anchoredPosition = new Vector2(0, 28);

        if (leftHandle.position.x < minScreenX)
        {
            //If out of screen then change the value
            float distance = minScreenX - leftHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + distance, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }

        if (rightHandle.position.x > maxScreenX)
        {
            //If out of screen then change the value
            float distance = maxScreenX - rightHandle.position.x;
            valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + distance, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
        }
    }

    /// <summary>
    /// Fills the in-game panel and the waiting-screen profile for each server user by index, so it
    /// must run after SetMySeat has aligned the lists with server seats.
    /// </summary>
    public void SetPlayerUI()
    {
        for (int i = 0; i < rootObject.table.users.Count; i++)
        {
            UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
            joinProfiles[i].txtname.text = rootObject.table.users[i].name;
            StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, UIPlayer[i].ProfilePic));
            StartCoroutine(LoadProfilePic(rootObject.table.users[i].profile_pic, joinProfiles[i].profilepic));
        }
    }

    /// <summary>
    /// Dice buttons pass a 1-based seat number that is turned back into a list index here. The
    /// raycast flag works as a one-shot lock: it is cleared before the roll request, so a second
    /// tap before the server replies does nothing.
    /// </summary>
    public void DiceThrow(int index)
    {
        GameDefaults.MyLog("DiceThrow");
        index--;
        if (Game[index].Dice.image.raycastTarget)
        {
            Game[index].Dice.image.raycastTarget = false;
            StartCoroutine(OnLineDice(index));
        }
    }

    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so this returns 1–6, or ExpactedDice
    /// while TestingDice is set.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt GiveDiceVal()
    {
        if (TestingDice)
        {
            return ExpactedDice;
        }
        else
        {
            return Random.Range(1, 7);
        }
    }

    /// <summary>
    /// Safe cells are given as indices along a seat's own path; a token that stops on one gets the
    /// happy gesture in the move animations.
    /// </summary>
    public bool ISSafe(int id)
    {
        switch (id)
        {
            case 0:
            case 8:
            case 13:
            case 21:
            case 26:
            case 34:
            case 39:
            case 47:
            case 51:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Same cell set as ISSafe.
    /// </summary>
    public bool ISAtCheckPoint(int id)
    {
        switch (id)
        {
            case 0:
            case 8:
            case 13:
            case 21:
            case 26:
            case 34:
            case 39:
            case 47:
            case 51:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// Stops the turn timer and sends the room and the serialized pending dice; the server picks
    /// the value. The reply's dices_rolled replaces DiceArray, so the local list follows the
    /// server, and the face animation uses the reply's dice field. The testing flag is cleared only
    /// once the reply arrives.
    /// </summary>
    IEnumerator OnLineDice(int index)
    {
        Game[index].Dice.image.raycastTarget = false;
        StopTimer();
        GameDefaults.MyLog("OnLineDice Dice Value : " + DiceValue);

        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["room"] = rootObject.table.room;
        obj["pending_dices"] = Json.Serialize(DiceArray);
        socket.Emit("dice_rolled", new JSONObject(obj), (e) =>
       {
           GameDefaults.MyLog("dice_rolled callback " + e[0].ToString());
           int value = int.Parse(e[0].GetField("dice").ToString());
           JSONNode node = JSONNode.Parse(e[0].ToString());
           ReplaceDiceArray(node["dices_rolled"]);
           DiceValue = value;
           Game[index].Dice.transform.localScale = Vector3.one;
           Game[index].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1f);
           SoundManager.Instance.PlayDiceSound();
           localDiceAnimationRoutine = StartCoroutine(LocalDiceAnimation(index, value));
           TestingDice = false;
       });
        yield return null;
    }

    /// <summary>
    /// Shows 15 random faces about 0.033 s apart, then the real face; diceValue has to be 1–6 to
    /// index DiceVal.
    /// </summary>
    IEnumerator LocalDiceAnimation(int index, int diceValue)
    {
        for (int i = 0; i < 15; i++)
        {
            yield return new WaitForSeconds(yieldDelay);
            Game[index].Dice.image.sprite = UIPlayer[index].DiceAni[Random.Range(0, 6)];
        }
        Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[diceValue - 1];
    }


    /// <summary>
    /// A seat wins when both its tokens sit on cell 56, and it gets the sprite for the number of
    /// earlier winners. In a four-seat game the match ends with three winners, with one winner and
    /// two leavers, or with three leavers, in which case the remaining available seats are added as
    /// winners. With other seat counts it ends at the first winner or when LeftCount reports a
    /// leaver. The end checks run inside the seat loop, so the method can return before later seats
    /// are examined.
    /// </summary>
    public bool WinCheck()
    {
        for (int i = 0; i < 4; i++)
        {
            if (Game[i].Way[56].Players.Count == 2)
            {
                if (!Game[i].ISWin)
                {
                    Debug.Log("Winner " + i);
                    Game[i].ISWin = true;
                    UIPlayer[i].LeftImage.sprite = WinnerSprite[Winner.Count];
                    UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                    UIPlayer[i].LeftImage.gameObject.SetActive(true);

                    Winner.Add(i);

                    SpecialMove = 0;

                    // A six that finished the game is cancelled so that it gives no extra roll.
                    if (DiceValue == 6)
                    {
                        DiceValue = 0;
                    }
                }
            }

            if (TitleScreen.NoOfPlayer == 4)
            {
                if (Winner.Count == 3)
                {
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
                if (Winner.Count == 1 && LeftCount() == 2)
                {
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
                if (LeftCount() == 3)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (Game[j].ISAvailable)
                        {
                            Winner.Add(j);
                        }
                    }
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
            }
            else
            {
                if (Winner.Count == 1)
                {
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
                if (LeftCount() == 1)
                {
                    if (Game[0].ISAvailable)
                    {
                        Winner.Add(0);
                    }
                    if (Game[2].ISAvailable)
                    {
                        Winner.Add(2);
                    }
                    WinLossScreen.Instance.ShowLocalWinnerLosser(Winner, LOCALPLAYERID, UIPlayer, 2);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// In a four-seat game, counts seats that are no longer available and did not win; seats 1 and
    /// 2 gone without winning gives 2. In other games, seats 0 and 2 are the ones checked, and the
    /// result is 1 if either is unavailable, otherwise 0.
    /// </summary>
    public int LeftCount()
    {
        int count = 0;
        if (TitleScreen.NoOfPlayer == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                if (!Game[i].ISAvailable)
                {
                    if (!Game[i].ISWin)
                    {
                        count++;
                    }
                }
            }
        }
        else
        {

            if (Game[0].ISAvailable == false || Game[2].ISAvailable == false)
            {
                count = 1;
            }
        }
        return count;
    }

    /// <summary>
    /// Handles a tap on a local token. With several pending dice, a token still at home moves at
    /// once if exactly one of 6 and 1 is pending; otherwise a popup above the token offers a button
    /// per die, enabled only where IsWalk allows that value. With one die the tokens are locked and
    /// the move is sent directly; with no dice the tap does nothing.
    /// </summary>
    public void Action_MovePlayer(int index)
    {
        UIActivatedPlayer = index;
        GameDefaults.MyLog("Current Turn" + LOCALPLAYERID + " Player " + index);

        if (DiceArray.Count > 1)
        {
            // GetSixOrOne gives -1 when both or neither of 6 and 1 are pending, so [6,3] moves
            // with the 6, while [6,1] opens the popup.
            if (!Game[LOCALPLAYERID].Player[index].IsActive && GetSixOrOne() != -1)
            {
                Action_DButton_Move(GetSixOrOne());
                return;
            }
            Vector3 PopPos = Game[LOCALPLAYERID].Player[index].transform.position;
            // Raises the popup 0.3 world units above the tapped token.
            PopPos.y += 0.3f;
            ValueSelectionPanel.transform.position = PopPos;


            for (int i = 0; i < DiceArray.Count; i++)
            {
                dbuttons[i].gameObject.SetActive(true);

                if (Game[LOCALPLAYERID].Player[index].IsWalk(DiceArray[i]))
                {
                    dbuttons[i].interactable = true;
                }
                else
                {
                    dbuttons[i].interactable = false;
                }
                dbuttons[i].onClick.RemoveAllListeners();
                // The value is copied in the loop so each listener keeps its own die instead of
                // the loop's last one.
                int buttonValue = DiceArray[i];

                dbuttons[i].GetComponentInChildren<Text>().text = buttonValue.ToString();
                dbuttons[i].onClick.AddListener(() =>
                {
                    Action_DButton_Move(buttonValue);
                });
            }

            // Buttons past the dice count are hidden; the popup holds at most three.
            for (int i = DiceArray.Count; i < 3; i++)
            {
                dbuttons[i].gameObject.SetActive(false);
            }


            StartCoroutine(WaitForOnFrame(() =>
            {
                AdjustValueContainerPopup();
            }));
            ValueSelectionPanel.SetActive(true);
        }
        else if (DiceArray.Count == 1)
        {
            int Dvalues = DiceArray[0];

            DeactivateTokensOfPlayer(LOCALPLAYERID);

            // The six callbacks run in order once the server acknowledges the move: close that
            // die's history icon, hide the popup, drop the die, hide Skip, animate the token, and
            // clear the remaining history icons.
            DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(),
                index.ToString(), Dvalues.ToString(), Json.Serialize(DiceArray),
                () =>
                {
                    CloseReminingDice(Dvalues, LOCALPLAYERID);
                },
                () =>
                {
                    DisableDiceSelectionButton();
                },
                () =>
                {
                    RemoveDice(Dvalues);
                },
                () =>
                {
                    SkipButton.gameObject.SetActive(false);
                },
                () =>
                {
                    StartCoroutine(MovePlayerAuto(index, Dvalues, LOCALPLAYERID));
                },
                () =>
                {
                    DisableDiceHistory();
                });
        }
    }

    /// <summary>
    /// Draws and removes a random entry, so repeated calls never return the same slot twice;
    /// RandomNum must not be empty.
    /// </summary>
    private int PickOneRandomNum()
    {
        int randomIndex = Random.Range(0, RandomNum.Count);
        int num = RandomNum[randomIndex];
        RandomNum.RemoveAt(randomIndex);
        return num;
    }

    /// <summary>
    /// Runs action on the next frame, after the current frame's layout changes have taken effect.
    /// </summary>
    public IEnumerator WaitForOnFrame(System.Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// Hides the local seat's three history icons.
    /// </summary>
    public void DisableDiceHistory()
    {
        for (int i = 0; i < 3; i++)
        {
            UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
        }

    }

    /// <summary>
    /// This function will locally close reminig two dice
    /// </summary>
    /// <param name="values">This Will exluded one dice</param>
    void CloseReminingDice(int values, int playerid)
    {
        // Hides the first visible history icon whose sprite name parses to the value; the sprites
        // must be named with their face number. Only one icon closes per call, so using one 6 from
        // [6,6] leaves the other 6 visible.
        for (int i = 0; i < 3; i++)
        {
            if (UIPlayer[playerid].imgDiceHistory[i].enabled && int.Parse(UIPlayer[playerid].imgDiceHistory[i].sprite.name) == values)
            {
                UIPlayer[playerid].imgDiceHistory[i].enabled = false;
                return;
            }
        }

    }

    /// <summary>
    /// Same search for the local seat, reporting whether an icon was closed. Callers stop the move
    /// when this returns false, so once the icon for a die is closed, a repeated request with that
    /// die is ignored.
    /// </summary>
    bool CloseForMe(int values)
    {
        for (int i = 0; i < 3; i++)
        {
            if (UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled && int.Parse(UIPlayer[LOCALPLAYERID].imgDiceHistory[i].sprite.name) == values)
            {
                UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// to close the popup in which we have three value for move such like 2 3 and 4
    /// </summary>
    public void DisableDiceSelectionButton()
    {
        // Hides the buttons up to the current dice count, then the whole popup.
        for (int k = 0; k < DiceArray.Count; k++)
        {
            dbuttons[k].gameObject.SetActive(false);
        }
        ValueSelectionPanel.SetActive(false);
    }

    /// <summary>
    /// Runs when a value button is pressed. The value must still be pending and its history icon
    /// must still be open; both checks stop double use of a die. The tokens are locked before the
    /// move is sent, and on acknowledgement the chosen token moves, the die is removed, and 1.5 s
    /// later SkipCheck lights the tokens that can use what remains.
    /// </summary>
    public void Action_DButton_Move(CodeStage.AntiCheat.ObscuredTypes.ObscuredInt values)
    {

        if (!DiceArray.Contains(values))
        {
            return;
        }

        if (!CloseForMe(values))
        {
            return;
        }

        // To remove Ability of strike two times, it will lock the tokens
        DeactivateTokensOfPlayer(LOCALPLAYERID);
        // ~Lock

        DisableDiceSelectionButton();
        DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(),
            UIActivatedPlayer.ToString(), values.ToString(), Json.Serialize(DiceArray),
            () =>
            {
                StartCoroutine(MovePlayerAuto(UIActivatedPlayer, values, LOCALPLAYERID));
            },
            () =>
            {
                RemoveDice(values);
            },
            () =>
            {
                StartCoroutine(DoActionAfterSomeTime(() => { SkipCheck(); }, 1.5f));
            }
            );
    }

    /// <summary>
    /// Runs action after time seconds of scaled game time.
    /// </summary>
    public IEnumerator DoActionAfterSomeTime(System.Action action, float time)
    {
        yield return new WaitForSeconds(time);
        action();
    }

    /// <summary>
    /// Context-menu socket test that logs the echoed test field when the status is 1.
    /// </summary>
    [ContextMenu("knock_knock")]
    public void knock_knock()
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["test"] = "Hello";
        socket.Emit("knock_knock", new JSONObject(obj), (e) =>
           {
               if (int.Parse(e[0].GetField("status").ToString()) == 1)
               {
                   Debug.Log(e[0].GetField("test").ToString());
               }
           });
    }

    /// <summary>
    /// Ignored while a token is walking. The seat in turn spends a life if it has one, with Life
    /// starting at 3 in Start. With no lives left, the seat becomes unavailable and its tokens are
    /// pulled off their cells and parented to TopUI. In both cases the pending dice, SpecialMove
    /// and DiceValue are cleared.
    /// </summary>
    public void Action_Skip()
    {
        SoundManager.Instance.PlayTapSound();
        if (MoveInProgress)
        {
            return;
        }
        for (int i = 0; i < 2; i++)
        {
            Game[CurrentTurn].Player[i].DeActiveMe();
        }

        if (Game[CurrentTurn].Life > 0)
        {
            Game[CurrentTurn].Life--;
            UIPlayer[CurrentTurn].SetLife(Game[CurrentTurn].Life);
            DiceArray.Clear();
            GameDefaults.MyLog("Action_Skip Clear 0");
            SpecialMove = 0;
            DiceValue = 0;
            // StopAllCoroutines also stops the ping and internet monitors, as well as the turn
            // timer; the monitors are started again below.
            StopAllCoroutines();
        }
        else
        {
            Game[CurrentTurn].ISAvailable = false;
            for (int i = 0; i < 2; i++)
            {
                Game[CurrentTurn].Player[i].gameObject.SetActive(false);
                int index = Game[CurrentTurn].Player[i].Index;
                // Index -1 marks a token at home, which is in no cell list.
                if (index >= 0)
                {
                    Game[CurrentTurn].Way[index].Players.Remove(Game[CurrentTurn].Player[i]);
                    Game[CurrentTurn].Player[i].transform.SetParent(TopUI.transform);
                    SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[index]);
                }
            }
            UIPlayer[CurrentTurn].LeftImage.gameObject.SetActive(true);
            DiceArray.Clear();
            GameDefaults.MyLog("Action_Skip Clear 1");
            SpecialMove = 0;
            DiceValue = 0;
            StopAllCoroutines();
        }
        // The connection monitors have to be started again because StopAllCoroutines ended them.
        pingRoutine = StartCoroutine(PingRoutine());
        internetRoutine = StartCoroutine(CheckInternetRoutine());
    }

    /// <summary>
    /// With index of player this function will move Player
    /// </summary>
    /// <param name="index">index of player 0 or 1</param>
    /// <param name="playerpos">which player it is 0 or 1 or 2 or 3</param>
    /// <returns></returns>
    IEnumerator MovePlayerAuto(int index, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt dvalue, int playerpos)
    {
        // Values above 6 are refused. A home token that IsWalk allows enters cell 0 with a 0.3 s
        // tween. A token already on the board has Index advanced before MovePlayer walks it, so
        // from Index 10 with a 4 it becomes 14 and walks cells 10 to 14. A home token that cannot
        // walk does not move, and the method always ends with a 1 s pause.
        if (dvalue > 6)
        {
            yield break;
        }
        GameDefaults.MyLog("Call Here");
        if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
        {
            // The token is added to cell 0's list before the tween, so cell lookups see it right
            // away.
            Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);
            Vector3 Endpoint = Game[playerpos].Way[0].transform.position;
            Game[playerpos].Player[index].transform.DOMove(Endpoint, 0.3f);
            yield return new WaitForSeconds(0.3f);

            Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);
            Game[playerpos].Player[index].IsActive = true;
            Game[playerpos].Player[index].Index = 0;
            yield return new WaitForSeconds(0.1f);
        }
        else if (Game[playerpos].Player[index].IsActive)
        {
            int previd = Game[playerpos].Player[index].Index;
            Game[playerpos].Player[index].Index += dvalue;
            yield return StartCoroutine(MovePlayer(Game[playerpos].Player[index], playerpos, previd, dvalue, playerpos));
        }

        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// This function is to move palyer 
    /// </summary>
    /// <param name="obj">Player</param>
    /// <param name="Pos">Player Index</param>
    /// <param name="Startid">startid if it is on zero then it is first move</param>
    /// <param name="Value">Value</param>
    /// <param name="playerpos">player</param>
    /// <returns></returns>
    IEnumerator MovePlayer(Player obj, int Pos, int Startid, CodeStage.AntiCheat.ObscuredTypes.ObscuredInt Value, int playerpos)
    {
        // Removes the token from its start cell, parents it to TopUI at scale 0.79 for the trip,
        // and steps through every cell from Startid to Endid inclusive: 0.08 s tweens with 0.09 s
        // waits and a step sound on all but the last cell. Startid 10 with Value 4 gives five
        // steps and four sounds. The caller must already have set obj.Index to the end cell,
        // because the safe-cell and home checks read it.
        if (Value > 6)
        {
            yield break;
        }
        List<GridElement> Ways = Game[Pos].Way;
        MoveInProgress = true;
        int Endid = Startid + Value;
        Game[playerpos].Way[Startid].Players.Remove(obj);
        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Startid]);
        obj.transform.localScale = new Vector3(0.79f, 0.79f, 0.79f);


        for (int i = Startid; i <= Endid; i++)
        {
            Vector3 Endpoint = Ways[i].transform.localPosition;
            // Each step aims 18 local units above the cell's centre.
            Endpoint.y += 18;
            obj.transform.DOLocalMove(Endpoint, 0.08f);

            if (i != Endid)
            {
                SoundManager.Instance.PlayPlayerMove();
            }
            yield return new WaitForSeconds(0.09f);
        }

        yield return null;
        // The token joins the end cell's list and hierarchy, and SetGridChild lays out the tokens
        // sharing it.
        Game[playerpos].Way[Endid].Players.Add(obj);
        obj.transform.SetParent(Game[playerpos].Way[Endid].transform);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Endid]);
        if (ISSafe(obj.Index))
        {
            obj.Gesture.Change_Gesture(GestureType.Happy, 7f);
        }


        // Cell 56 is the end of the path: the token is marked finished, home effects play and
        // SpecialMove rises.
        if (obj.Index == 56)
        {
            UIPlayer[Pos].HomeParticle.Play();
            obj.IsFinished = true;
            SpecialMove++;
            obj.Gesture.Change_Gesture(GestureType.VeryHappy, 6f);

            WinAnim(obj);
            SoundManager.Instance.PlayHome();

            yield return new WaitForSeconds(0.5f);
        }

        MoveInProgress = false;
    }

    /// <summary>
    /// Remove the index of the Path And Then Send Player with ID
    /// </summary>
    /// <param name="Path">gamePath</param>
    /// <param name="expact_player">expected player</param>
    /// <returns></returns>
    public int RemoveIndex(GridElement Path, int expact_player)
    {
        // Counts the tokens of each seat on this cell, leaving out expact_player. A seat with
        // exactly one token there is the one picked. If several seats qualify, the highest index
        // wins.
        int[] tokensPerSeat = new int[4];
        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID != expact_player)
            {
                tokensPerSeat[Path.Players[i].PlayerID]++;
            }
        }
        int id = -1;
        for (int i = 0; i < tokensPerSeat.Length; i++)
        {
            if (tokensPerSeat[i] == 1)
            {
                id = i;
            }
        }
        // Example: the cell holds tokens of seats 2, 2 and 3 and expact_player is 0, so the counts
        // are [0,0,2,1], id is 3, and the result is 2, the list index of seat 3's token. PlayerID
        // values must be 0–3 to index the count array.
        for (int i = 0; i < Path.Players.Count; i++)
        {
            if (Path.Players[i].PlayerID == id)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// this checkes if the player is in the homes
    /// </summary>
    public void SkipCheck()
    {
        // Lights every local token that can use at least one pending die; a token that fits
        // several dice is added and activated once per die. When no token fits, the pending dice,
        // the popup and the local history icons are cleared.
        List<int> Selectionable = new List<int>();
        for (int i = 0; i < 2; i++)
        {
            for (int j = 0; j < DiceArray.Count; j++)
            {
                if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[j]))
                {
                    Selectionable.Add(i);
                    Game[LOCALPLAYERID].Player[i].ActiveMe();
                }
            }
        }

        if (Selectionable.Count == 0)
        {
            DiceArray.Clear();
            GameDefaults.MyLog("SkipCheck Clear");
            ValueSelectionPanel.SetActive(false);
            for (int k = 0; k < DiceArray.Count; k++)
            {
                dbuttons[k].gameObject.SetActive(false);
                dbuttons[k].interactable = false;
                dbuttons[k].onClick.RemoveAllListeners();
            }
            for (int i = 0; i < 3; i++)
            {
                if (UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled)
                {
                    UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
                }
            }

        }
    }

    /// <summary>
    /// Starts the board animation and counts down duration seconds. The loop runs duration + 1
    /// times, so a 30 s turn lasts 31 s and shows 30, 30, 29 … 00. On the local turn a warning
    /// sounds at i = 20 (10 shown) and the ticking sound starts at i = 24 (06 shown). At the end
    /// the local seat loses its dice, tokens and pending dice, then "00" blinks red ten times over
    /// 10 s before the timer hides and that seat's tokens are turned off.
    /// </summary>
    IEnumerator Timer(int id, int duration = 30)
    {
        UIPlayer[id].Timertext.color = TimerColor;
        turnTimer.StartAnimation(UIPlayer[id].profileboard);
        UIPlayer[id].Timertext.text = duration.ToString();
        for (int i = 0; i <= duration; i++)
        {
            yield return new WaitForSeconds(1);
            UIPlayer[id].Timertext.text = (duration - i).ToString("00");
            if (CurrentTurn == LOCALPLAYERID)
            {
                if (i == 20)
                {
                    SoundManager.Instance.PlayBeQuick();
                }
                if (i == 24)
                {
                    SoundManager.Instance.TimerSoundOn();
                }
            }
        }
        if (CurrentTurn == LOCALPLAYERID)
        {
            Game[LOCALPLAYERID].Dice.image.raycastTarget = false;
            Game[LOCALPLAYERID].Dice.gameObject.SetActive(false);

            DeactivateTokensOfPlayer(LOCALPLAYERID);
            DisableAllPlayerDiceHistory();
            DiceArray.Clear();
        }

        for (int i = 0; i < 10; i++)
        {
            UIPlayer[id].Timertext.text = "00";
            UIPlayer[id].Timertext.color = Color.red;
            yield return new WaitForSeconds(0.5f);
            UIPlayer[id].Timertext.text = "";
            yield return new WaitForSeconds(0.5f);
        }
        UIPlayer[id].hideTimer();

        for (int i = 0; i < 2; i++)
        {
            Game[id].Player[i].DeActiveMe();
        }
        yield return null;
    }

    /// <summary>
    /// Outside four-seat games, hides the tokens of seats 1 and 3.
    /// </summary>
    void SetPlayer()
    {
        if (TitleScreen.NoOfPlayer != 4)
        {
            for (int i = 0; i < 2; i++)
            {
                Game[1].Player[i].gameObject.SetActive(false);
                Game[3].Player[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Rotates the color list left MYCOLORID times so that data[0] holds the local color; for 2,
    /// [c0,c1,c2,c3] becomes [c2,c3,c0,c1]. data is the same list object as playerscolors, so the
    /// rotation stays in the field and a later call rotates it further. The board then turns 90
    /// degrees per color id; ids outside 0–3 leave its angle as it was.
    /// </summary>
    void SetColors()
    {
        MYCOLORID = TitleScreen.LocalColor;
        List<PlayerColor> data = playerscolors;
        for (int i = 0; i < MYCOLORID; i++)
        {
            PlayerColor obj = data[0];
            data.RemoveAt(0);
            data.Add(obj);
        }
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // Each seat's two token images take the color set at its index.
                playerImages[i].image[j].sprite = data[i].PlayerCoucki;
            }
            UIPlayer[i].profileboard.sprite = data[i].PlayerBoard;
            UIPlayer[i].DiceAni = data[i].DiceAni;
            UIPlayer[i].DiceVal = data[i].DiceVal;
            UIPlayer[i].DiceImage.sprite = data[i].DiceDefault;
            UIPlayer[i].DefaultDiceSprite = data[i].DiceDefault;
            UIPlayer[i].txtPlayerName.color = data[i].Playernamecolor;
        }

        UIPlayer[0].DiceImage.sprite = data[0].DiceDefault;
        UIPlayer[0].DefaultDiceSprite = data[0].DiceDefault;
        //This is for showcase Player
        for (int j = 0; j < 4; j++)
        {
            Dice[j].image.sprite = data[j].DiceDefault;
        }

        //This function is to rotate Gameboard as per color id
        if (MYCOLORID == 0)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 0);
        }
        else if (MYCOLORID == 1)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 90);
        }
        else if (MYCOLORID == 2)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 180);
        }
        else if (MYCOLORID == 3)
        {
            GameBoard.transform.eulerAngles = new Vector3(0, 0, 270);
        }
        //~
    }

    /// <summary>
    /// This Function will Rotate GameElement and Dice as per local player
    /// </summary>
    public void SetMySeat()
    {
        // Rotates Game, UIPlayer and joinProfiles right LOCALPLAYERID times, moving the last item
        // to the front each time, so the element that was at index 0 ends up at the local seat's
        // index. For seat 2, [A,B,C,D] becomes [C,D,A,B]. It then numbers the tokens by seat,
        // wires the dice buttons, marks the seats in use for the player count, and places the
        // tokens from the server's tiles, where -1 stays at home and 56 counts as finished. Unlike
        // InBetWeen, tokens placed here are not added to their cells' player lists.
        GameDefaults.MyLog("Seat call");
        for (int i = 0; i < LOCALPLAYERID; i++)
        {
            GameElements ge = Game[Game.Count - 1];
            Game.RemoveAt(Game.Count - 1);
            Game.Insert(0, ge);

            PlayerUI u = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, u);

            JoinProfile j = joinProfiles[joinProfiles.Count - 1];
            joinProfiles.RemoveAt(joinProfiles.Count - 1);
            joinProfiles.Insert(0, j);
        }

        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                Game[i].Player[j].PlayerID = i;
            }
        }

        for (int i = 0; i < UIPlayer.Count; i++)
        {
            // The timer text starts as the seat number until a Timer coroutine overwrites it.
            UIPlayer[i].Timertext.text = i.ToString();

            Game[i].Dice.onClick.RemoveAllListeners();

            int diceNumber = i + 1;

            // diceNumber is copied inside the loop so each listener keeps its own seat number.
            // DiceThrow subtracts one again, so button i throws for Game[i].
            Game[i].Dice.onClick.AddListener(() => { DiceThrow(diceNumber); });
        }


        if (TitleScreen.NoOfPlayer == 4)
        {
            for (int i = 0; i < 4; i++)
            {
                // Availability decides which seats WinCheck and LeftCount treat as still playing.
                Game[i].ISAvailable = true;
            }
        }
        else if (TitleScreen.NoOfPlayer == 3)
        {
            Game[0].ISAvailable = true;
            Game[1].ISAvailable = true;
            Game[2].ISAvailable = true;
            UIPlayer[3].Parent.SetActive(false);
            for (int k = 0; k < 2; k++)
            {
                Game[3].Player[k].gameObject.SetActive(false);
            }
            // In a three-seat game the first three join profiles are shown and the fourth is
            // hidden.
            for (int k = 0; k < joinProfiles.Count - 1; k++)
            {
                joinProfiles[k].Parent.SetActive(true);
            }
            joinProfiles[3].Parent.SetActive(false);
        }
        else
        {
            // Two-seat games use seats 0 and 2, which face each other; seats 1 and 3 are hidden.
            Game[0].ISAvailable = true;
            Game[2].ISAvailable = true;
            UIPlayer[1].Parent.SetActive(false);
            UIPlayer[3].Parent.SetActive(false);

            for (int k = 0; k < 2; k++)
            {
                Game[1].Player[k].gameObject.SetActive(false);
                Game[3].Player[k].gameObject.SetActive(false);
            }

            joinProfiles[0].Parent.SetActive(true);
            joinProfiles[2].Parent.SetActive(true);
            joinProfiles[1].Parent.SetActive(false);
            joinProfiles[3].Parent.SetActive(false);

        }

        // The testing dice show seat 0's faces, indexed 0–5 for values 1–6.
        for (int i = 0; i < dicebuttons.Count; i++)
        {
            dicebuttons[i].image.sprite = UIPlayer[0].DiceVal[i];
        }
        //Player > token index = user token value

        for (int i = 0; i < 4; i++)
        {
            if (rootObject.table.users[i].is_active)
            {
                for (int j = 0; j < rootObject.table.users[i].tokens.Count; j++)
                {
                    int tile = rootObject.table.users[i].tokens[j];
                    if (tile != -1 && tile != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                    }
                    else if (tile == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                        Game[i].Player[j].IsFinished = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// This Will you when you join game with existing game
    /// </summary>
    void InBetWeen()
    {
        // Rebuilds the board from rootObject for a game in progress. Each active seat that has not
        // left gets its tokens on their server tiles (-1 home, 56 finished) and its life count;
        // every other seat is hidden. A second pass marks users who left while still short of 56
        // on their last token as gone, and users ranked 1–3 as winners with WinnerSprite[rank -
        // 1].
        for (int i = 0; i < 4; i++)
        {
            if (rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left)
            {
                for (int j = 0; j < rootObject.table.users[i].tokens.Count; j++)
                {
                    int tile = rootObject.table.users[i].tokens[j];
                    // A token leaves the cell list it stood on, and joins the list of the cell it
                    // is put on, so cell lookups see the rejoined board.
                    if (Game[i].Player[j].Index >= 0)
                    {
                        Game[i].Way[Game[i].Player[j].Index].Players.Remove(Game[i].Player[j]);
                    }
                    if (tile != -1 && tile != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Way[tile].Players.Add(Game[i].Player[j]);
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                        // Put On Current Path
                    }
                    else if (tile == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Way[tile].Players.Add(Game[i].Player[j]);
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                        Game[i].Player[j].IsFinished = true;
                    }
                    else if (tile == -1)
                    {
                        Game[i].Player[j].transform.SetParent(TopUI);
                        Game[i].Player[j].SetMeAsStart();
                        // Home tokens are resized to 100×100 after SetMeAsStart.
                        Game[i].Player[j].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    }
                }

                UIPlayer[i].SetLife(rootObject.table.users[i].life);
            }
            else
            {
                for (int j = 0; j < 2; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(false);
                }

                Game[i].Dice.gameObject.SetActive(false);
                UIPlayer[i].Parent.SetActive(false);
            }
        }

        for (int i = 0; i < rootObject.table.users.Count; i++)
        {
            // The last token is read here; a two-token user has two token entries.
            if (rootObject.table.users[i].is_left && rootObject.table.users[i].is_done && rootObject.table.users[i].tokens[rootObject.table.users[i].tokens.Count - 1] < 56)
            {
                UIPlayer[i].LeftImage.gameObject.SetActive(true);
                Game[i].ISAvailable = false;
                UIPlayer[i].Timertext.text = "";
                Game[i].Dice.gameObject.SetActive(false);

            }
            else if (rootObject.table.users[i].rank > 0 && rootObject.table.users[i].rank < 4)
            {
                Game[i].ISWin = true;
                UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
                UIPlayer[i].LeftImage.gameObject.SetActive(true);
                UIPlayer[i].Timertext.text = "";
                Game[i].Dice.gameObject.SetActive(false);
                if (rootObject.table.users[i].rank < 4)
                {
                    UIPlayer[i].LeftImage.sprite = WinnerSprite[rootObject.table.users[i].rank - 1];
                }
            }
        }
    }

    /// <summary>
    /// to list the blockes and kills other elements from the way
    /// </summary>
    /// <param name="playerid">The expected player not to be supplied</param>
    /// <param name="Way"></param>
    /// <returns></returns>
    public bool IsCanKill(int playerid, GridElement Way)
    {
        // Returns false on checkpoint cells and empty cells. Otherwise it counts the tokens per
        // seat, leaving out playerid, and returns true if some seat has exactly one token there;
        // two tokens of one seat form a block that cannot be hit. Example: two seat-1 tokens and
        // one seat-3 token with playerid 0 gives true because of seat 3.
        if (Way.CheckPoint)
        {
            return false;
        }
        if (Way.Players.Count == 0)
        {
            return false;
        }
        int[] tokensPerSeat = new int[4];
        for (int i = 0; i < Way.Players.Count; i++)
        {
            if (Way.Players[i].PlayerID != playerid)
            {
                tokensPerSeat[Way.Players[i].PlayerID]++;
            }
        }

        for (int i = 0; i < tokensPerSeat.Length; i++)
        {
            if (tokensPerSeat[i] == 1)
            {
                GameDefaults.MyLog("Found " + i);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Waits until totalsec seconds of frame time have passed, one frame per step.
    /// </summary>
    IEnumerator MovePlayerOnPath(GameObject gob, List<Transform> paths, float totalsec)
    {
        float elaspsedtime = 0;
        while (elaspsedtime < totalsec)
        {
            elaspsedtime += Time.deltaTime;
            yield return null;
        }
    }

    /// <summary>
    /// Downloads an image with WWW and sets it as the texture only if the request reported no
    /// error; exceptions while reading it are swallowed, and the request is disposed either way.
    /// </summary>
    IEnumerator LoadProfilePic(string url, RawImage rawImage)
    {
        WWW www = new WWW(url);
        yield return www;
        try
        {
            if (www.error == null)
            {
                rawImage.texture = www.texture;
            }
        }
        catch (System.Exception)
        {

        }
        www.Dispose();
        yield return null;
    }
    #endregion

    #region UIButtons

    /// <summary>
    /// Leaves the table, which already starts loading scene 1, then loads scene 1 again.
    /// </summary>
    public void Action_Back()
    {
        Action_Exit_Yes();
        SoundManager.Instance.PlayTapSound();
        SceneManager.LoadScene(1);
    }
    #endregion

    #region Communication






    /// <summary>
    /// Registers this component as the active game and hooks up the socket handlers; OnDisable
    /// undoes both, so each enable is paired with one subscription.
    /// </summary>
    private void OnEnable()
    {
        Instance = this;
        SubscribeEvent();
        Debug.Log("OnEnable");
    }

    private void OnDisable()
    {
        Instance = null;
        UnSubscribeEvent();
        Debug.Log("OnDisable");
    }

    /// <summary>
    /// Returns the text between the first and second separator, so "\"abc\"" gives abc; input
    /// without the separator throws because the split has only one part.
    /// </summary>
    string JsonToString(string target, string s = "\"")
    {
        return Regex.Split(target, s)[1];
    }

    /// <summary>
    /// After every socket (re)connection the client authenticates again through Join, which then
    /// rejoins the running game.
    /// </summary>
    public void connect(SocketIOEvent e)
    {
        GameDefaults.MyLog("connect " + e.name + " " + e.data);
        GameDefaults.MyLog(socket.sid);
        Join();
    }

    /// <summary>
    /// Only logs and shows a toast; recovery happens through connect and Join.
    /// </summary>
    public void disconnect(SocketIOEvent e)
    {
        GameDefaults.MyLog("disconnect" + e.name + " " + e.data);
        GameDefaults.MyLog(socket.sid);

        ToastMessage.Instance.showToastOnUiThread("Something went wrong please check your internet");
    }

    public void connect_error(SocketIOEvent e)
    {
        GameDefaults.MyLog("connect_error " + e.data.ToString());
    }

    /// <summary>
    /// Events for another room are ignored. The seat that left becomes unavailable, its tokens
    /// leave their cells and are parented to TopUI, and its panel and profile name are cleared. If
    /// it was the local seat, the client returns to scene 1; otherwise a toast names the player.
    /// </summary>
    void OnplayerLeft(SocketIOEvent e)
    {
        GameDefaults.MyLog("OnplayerLeft " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }

        LogInfo.text += "\nOnplayerLeft " + e.data.ToString();
        int leftPalyerPos = int.Parse(e.data.GetField("position").ToString());
        GameDefaults.MyLog("leftPalyerPos : " + leftPalyerPos);
        Game[leftPalyerPos].ISAvailable = false;
        for (int i = 0; i < 2; i++)
        {
            Game[leftPalyerPos].Player[i].gameObject.SetActive(false);
            int index = Game[leftPalyerPos].Player[i].Index;
            if (index >= 0)
            {


                Game[leftPalyerPos].Way[index].Players.Remove(Game[leftPalyerPos].Player[i]);
                Game[leftPalyerPos].Player[i].transform.SetParent(TopUI.transform);
                SetChild.Instance.SetGridChild(Game[leftPalyerPos].Way[index]);
            }
        }
        rootObject.table.users[leftPalyerPos].is_left = true;
        UIPlayer[leftPalyerPos].LeftImage.gameObject.SetActive(true);
        Game[leftPalyerPos].Dice.gameObject.SetActive(false);
        UIPlayer[leftPalyerPos].Parent.SetActive(false);
        joinProfiles[leftPalyerPos].txtname.text = "";
        if (leftPalyerPos == LOCALPLAYERID)
        {
            ToastMessage.Instance.showToastOnUiThread("You loss your all life");
            OBTATIAHud.Instance.ShowHud("Loading...");
            SceneManager.LoadScene(1);
        }
        else
        {
            ToastMessage.Instance.showToastOnUiThread(rootObject.table.users[leftPalyerPos].name + " Left the game");
        }
    }

    /// <summary>
    /// Fills a newly seated player's panel, profile and cached user data and shows their tokens.
    /// The profile picture is optional, and the name arrives as a quoted string that JsonToString
    /// unwraps.
    /// </summary>
    void OnplayerJoin(SocketIOEvent e)
    {
        GameDefaults.MyLog("OnplayerJoin " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }

        LogInfo.text += "\nOnplayerJoin " + e.data.ToString();
        int playerindex = int.Parse(e.data.GetField("position").ToString());
        UIPlayer[playerindex].Parent.SetActive(true);
        UIPlayer[playerindex].txtPlayerName.text = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());

        if (e.data.HasField("profile"))
        {
            StartCoroutine(LoadProfilePic(ExtensionMethods.JsonToString(e.data.GetField("profile").ToString()), UIPlayer[playerindex].ProfilePic));
            StartCoroutine(LoadProfilePic(ExtensionMethods.JsonToString(e.data.GetField("profile").ToString()), joinProfiles[playerindex].profilepic));
            rootObject.table.users[playerindex].profile_pic = ExtensionMethods.JsonToString(e.data.GetField("profile").ToString());
        }

        joinProfiles[playerindex].txtname.text = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());
        rootObject.table.users[playerindex].name = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());
        rootObject.table.users[playerindex].is_active = true;
        for (int i = 0; i < 2; i++)
        {
            if (!Game[playerindex].Player[i].gameObject.activeSelf)
            {
                Game[playerindex].Player[i].gameObject.SetActive(true);
            }
        }

        ToastMessage.Instance.showToastOnUiThread(rootObject.table.users[playerindex].name + " Join the game");
    }

    /// <summary>
    /// Ignores other rooms. It stops the waiting countdown, replaces rootObject with the event
    /// payload, takes CurrentTurn from its position field, and rebuilds the board with InBetWeen
    /// before showing the first turn and a 30 s timer. On the local turn the device vibrates if
    /// enabled.
    /// </summary>
    void OnstartGame(SocketIOEvent e)
    {
        GameDefaults.MyLog("OnstartGame " + e.data.ToString());
        string room = ExtensionMethods.JsonToString(e.data.GetField("room").ToString());
        GameDefaults.MyLog(room);
        if (room != rootObject.table.room)
        {
            return;
        }
        if (Waiting != null)
        {
            StopCoroutine(Waiting);
        }
        JoinWaitScreen.SetActive(false);
        LogInfo.text += "\nOnstartGame " + e.data.ToString();
        ToastMessage.Instance.showToastOnUiThread("Start the game");
        rootObject = JsonUtility.FromJson<RootObject>(e.data.ToString());
        CurrentTurn = rootObject.position;
        InBetWeen();
        OBTATIAHud.Instance.HudHide();
        ShowTurn(CurrentTurn);
        ISGameStarted = true;
        if (CurrentTurn == LOCALPLAYERID)
        {
            DiceValue = rootObject.dice;
            if (GameDefaults.VIBRATION)
            {
                Handheld.Vibrate();
            }
        }

        StartTimer(CurrentTurn, 30);
    }

    /// <summary>
    ///  Whe you call Restart Timer first then again call timer again
    /// </summary>
    public void StopTimer()
    {
        // Stops the running turn countdown, but leaves its text and board animation where they
        // were.
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
    }

    /// <summary>
    /// Context-menu test that reads a token snapshot from a JSON file under the project's Assets
    /// folder and applies it through SetTokens.
    /// </summary>
    [ContextMenu("RunTest")]
    public void TestingTokenMech()
    {
        JSONNode node = JSONNode.Parse(System.IO.File.ReadAllText("Assets/Temp.json"));
        SetTokens(node);
    }

    /// <summary>
    /// Rebuilds tokensData from the token list, with each user's tiles in order in Two_tokenTiles.
    /// It then places each active, present seat's tokens by looking the seat's user id up in that
    /// list, and hides the other seats. Every active seat's id must be in the list, because Find
    /// returns null otherwise. As in SetMySeat, cell player lists are not updated here.
    /// </summary>
    public void SetTokens(JSONNode node)
    {
        tokensData.Clear();
        foreach (JSONNode item in node["tokens"].AsArray)
        {
            TokenData tokenData = new TokenData();
            tokenData.userId = (string)item["user_id"];
            int j = 0;
            foreach (JSONNode tileNode in item["tokens"].AsArray)
            {
                tokenData.Two_tokenTiles[j] = int.Parse(tileNode.ToString());
                j++;
            }
            tokensData.Add(tokenData);
        }


        //Json Token Replace
        for (int i = 0; i < rootObject.table.users.Count; i++)
        {
            // Player and Name
            UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
        }

        for (int i = 0; i < 4; i++)
        {
            if (rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left)
            {
                // The seat's tiles are found by its user id, whatever the order of tokensData.
                TokenData foundTokenData = tokensData.Find(x => x.userId.Equals(rootObject.table.users[i].id));
                for (int j = 0; j < foundTokenData.Two_tokenTiles.Length; j++)
                {
                    int tile = foundTokenData.Two_tokenTiles[j];
                    if (tile != -1 && tile != 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                    }
                    else if (tile == 56)
                    {
                        Game[i].Player[j].IsActive = true;
                        Game[i].Player[j].Index = tile;
                        Game[i].Player[j].transform.SetParent(Game[i].Way[tile].transform);
                        SetChild.Instance.SetGridChild(Game[i].Way[tile]);
                        Game[i].Player[j].IsFinished = true;
                    }
                    else if (tile == -1)
                    {
                        Game[i].Player[j].transform.SetParent(TopUI);
                        Game[i].Player[j].SetMeAsStart();
                        Game[i].Player[j].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(100, 100);
                    }
                }
                UIPlayer[i].SetLife(rootObject.table.users[i].life);

                for (int j = 0; j < 2; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(true);
                }

                Game[i].Dice.gameObject.SetActive(true);
                UIPlayer[i].Parent.SetActive(true);
            }
            else
            {
                for (int j = 0; j < 2; j++)
                {
                    Game[i].Player[j].gameObject.SetActive(false);
                }

                Game[i].Dice.gameObject.SetActive(false);
                UIPlayer[i].Parent.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Handles the server's call for a roll. It syncs the tokens, sets the turn, replaces the
    /// pending dice and takes out the value in the dice field; with dices_rolled [6,3] and dice 3
    /// the list becomes [6]. That value must be in the list, because IndexOf returns -1 otherwise.
    /// It then plays the turn sound, restarts the 30 s timer, and shows the new seat's history and
    /// dice.
    /// </summary>
    void NewOnMakeDiceRoll(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        string room = (string)node["room"];
        if (room != rootObject.table.room)
        {
            return;
        }
        SetTokens(node);

        int playerIndex = int.Parse((string)node["position"]);
        CurrentTurn = playerIndex;

        ReplaceDiceArray(node["dices_rolled"]);

        DiceValue = int.Parse((string)node["dice"]);
        DiceArray.RemoveAt(DiceArray.IndexOf(DiceValue));

        LastTurn = CurrentTurn;
        if (playerIndex == LOCALPLAYERID)
        {
            SoundManager.Instance.PlayYourTurn();
            if (GameDefaults.VIBRATION)
            {
                Handheld.Vibrate();
            }
        }
        else
        {
            SoundManager.Instance.PlayOtherTurn();
        }

        StartTimer(playerIndex, 30);

        DeactivateAllPlayerToken();
        DisableAllPlayerDiceHistory();
        ShowCurrentPlayerDiceHistory(CurrentTurn);

        ShowTurn(CurrentTurn);
    }

    /// <summary>
    /// Ignores other rooms and plays the roll animation for the seat and value given in the event.
    /// </summary>
    void NewOnDiceRolled(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());

        GameDefaults.MyLog("NewOnDiceRolled " + e.data.ToString());
        string room = (string)node["room"];
        if (room != rootObject.table.room)
        {
            return;
        }
        Debug.Log("NewOnDiceRolled :  " + e.data.ToString());
        int playerIndex = int.Parse((string)node["position"]);
        int value = int.Parse((string)node["dice_value"]);
        StartCoroutine(DiceAnimation(playerIndex, value));
    }

    /// <summary>
    /// Shows the seat's dice, punches its scale, and flips through 15 random faces before settling
    /// on value, which must be 1–6.
    /// </summary>
    IEnumerator DiceAnimation(int position, int value)
    {
        Game[position].Dice.gameObject.SetActive(true);
        Game[position].Dice.transform.localScale = Vector3.one;
        yield return null;
        Game[position].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1, 1f);
        SoundManager.Instance.PlayDiceSound();
        for (int i = 0; i < 15; i++)
        {
            Game[position].Dice.image.sprite = UIPlayer[position].DiceAni[Random.Range(0, 6)];
            yield return new WaitForSeconds(yieldDelay);
        }
        Game[position].Dice.image.sprite = UIPlayer[position].DiceVal[value - 1];
        Game[position].Dice.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Ignores other rooms. The local seat runs LocalMoveProcess; for another seat, each of its
    /// tokens that fits a pending die is highlighted, then that seat's timer restarts with the
    /// default 30 s.
    /// </summary>
    void Onmake_move(SocketIOEvent e)
    {
        GameDefaults.MyLog("Onmake_move " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }

        LogInfo.text += "\nOnmake_move " + e.data.ToString();

        int currentplayerId = int.Parse(e.data.GetField("position").ToString());
        if (currentplayerId == LOCALPLAYERID)
        {
            StartCoroutine(LocalMoveProcess());
        }
        else
        {
            List<int> Selectionable = new List<int>();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[currentplayerId].Player[i].IsWalk(DiceArray[j]))
                    {
                        Selectionable.Add(i);
                        Game[currentplayerId].Player[i].ActivetOfOther();
                    }
                }
            }
        }
        StartTimer(currentplayerId);
    }

    /// <summary>
    /// Handles the server's call for a move. It replaces the pending dice and sets the turn; the
    /// local seat runs LocalMoveProcess, while another seat's movable tokens are highlighted. The
    /// timer text, history icons and countdown then follow the new turn.
    /// </summary>
    void NewOnMakeMove(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        string room = (string)node["room"];
        if (room != rootObject.table.room)
        {
            return;
        }
        ReplaceDiceArray(node["dices_rolled"]);
        LogInfo.text += "\nOnmake_move " + e.data.ToString();

        int currentplayerId = int.Parse((string)node["position"]);
        CurrentTurn = currentplayerId;
        if (currentplayerId == LOCALPLAYERID)
        {
            StartCoroutine(LocalMoveProcess());
        }
        else
        {
            List<int> Selectionable = new List<int>();
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[currentplayerId].Player[i].IsWalk(DiceArray[j]))
                    {
                        Selectionable.Add(i);
                        Game[currentplayerId].Player[i].ActivetOfOther();
                    }
                }
            }
        }

        DeactivateOtherPlayerTimerText(CurrentTurn);
        DisableAllPlayerDiceHistory();
        ShowCurrentPlayerDiceHistory(CurrentTurn);
        StartTimer(currentplayerId);
    }

    /// <summary>
    ///  Whe you call Restart Timer first then again call timer again
    /// </summary>
    public void StartTimer(int id, int duration = 30)
    {
        // The ticking sound is switched off and any running countdown stopped before a new one
        // starts, so only one Timer runs at a time.
        SoundManager.Instance.TimerSoundoff();
        StopTimer();
        coroutine = StartCoroutine(Timer(id, duration));
    }

    /// <summary>
    /// Ignores other rooms. It animates the reported move, un-highlights the mover's tokens, closes
    /// the used die's history icon, and removes the first matching die from DiceArray; once no dice
    /// remain, the mover's history icons are cleared.
    /// </summary>
    void Onmove_made(SocketIOEvent e)
    {
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }

        LogInfo.text += "\nmove_made " + e.data.ToString();
        int playerindex = int.Parse(e.data.GetField("player_index").ToString());

        GameDefaults.MyLog("player_index " + playerindex);
        GameDefaults.MyLog("DiceArray Count " + DiceArray.Count);
        int tokenId = int.Parse(e.data.GetField("token_index").ToString());
        int dice_value = int.Parse(e.data.GetField("dice_value").ToString());
        GameDefaults.MyLog("## token_index " + tokenId + " dice_value " + dice_value);
        StartCoroutine(OtherMovePlayerAuto(tokenId, dice_value, playerindex));

        for (int i = 0; i < 2; i++)
        {
            Game[playerindex].Player[i].DeActivetOfOther();
        }

        CloseReminingDice(dice_value, playerindex);
        if (DiceArray.Count > 0)
        {
            GameDefaults.MyLog("Dice Removed : " + DiceArray.Count);
            DiceArray.Remove(dice_value);
            GameDefaults.MyLog("Remaining Dice Array Count : " + DiceArray.Count);
        }


        if (DiceArray.Count == 0)
        {
            for (int i = 0; i < 3; i++)
            {
                UIPlayer[playerindex].imgDiceHistory[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// Ignores other rooms and animates the token and value reported by the server for the moving
    /// seat, then un-highlights that seat's tokens. Unlike Onmove_made it leaves DiceArray and the
    /// history icons alone, since the next make_move or make_diceroll event replaces them.
    /// </summary>
    void NewOnMoveMade(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        GameDefaults.MyLog("move_made " + e.data.ToString());
        if ((string)node["room"] != rootObject.table.room)
        {
            return;
        }

        LogInfo.text += "\nmove_made " + e.data.ToString();
        int playerindex = int.Parse((string)node["player_index"]);
        Debug.Log(" e.data.ToString() : " + e.data.ToString());

        GameDefaults.MyLog("player_index " + playerindex);
        GameDefaults.MyLog("DiceArray Count " + DiceArray.Count);
        int tokenId = int.Parse((string)node["token_index"]);
        int dice_value = int.Parse((string)node["dice_value"]);
        GameDefaults.MyLog("## token_index " + tokenId + " dice_value " + dice_value);
        StartCoroutine(OtherMovePlayerAuto(tokenId, dice_value, playerindex));

        DeactivateTokenForOtherPlayer(playerindex);

        Debug.Log("token_index : " + tokenId + "player_index : " + playerindex);
    }

    /// <summary>
    /// Removes the highlight from both tokens of a seat.
    /// </summary>
    public void DeactivateTokenForOtherPlayer(int player_index)
    {
        for (int i = 0; i < 2; i++)
        {
            Game[player_index].Player[i].DeActivetOfOther();
        }
    }

    /// <summary>
    /// Mirrors MovePlayerAuto for a move reported by the server, and also keeps rootObject's token
    /// tiles in step. A home token enters cell 0 with a 0.2 s tween and its tile becomes 0. A token
    /// on the board waits 0.3 s, advances Index and the stored tile by dvalue (10 + 4 gives 14),
    /// and walks the path.
    /// </summary>
    IEnumerator OtherMovePlayerAuto(int index, int dvalue, int playerpos)
    {
        GameDefaults.MyLog("############Call Here");
        if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
        {
            GameDefaults.MyLog("auto Player Move 1 ");
            Game[playerpos].Player[index].IsActive = true;
            Game[playerpos].Player[index].Index = 0;
            Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);
            Vector3 Endpoint = Game[playerpos].Way[0].transform.position;
            Game[playerpos].Player[index].transform.DOMove(Endpoint, 0.2f);
            yield return new WaitForSeconds(0.2f);
            Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);
            SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);

            rootObject.table.users[playerpos].tokens[index] = 0;
        }
        else if (Game[playerpos].Player[index].IsActive)
        {
            GameDefaults.MyLog("auto Player Move 2 ");
            yield return new WaitForSeconds(0.3f);
            int previd = Game[playerpos].Player[index].Index;
            Game[playerpos].Player[index].Index += dvalue;
            rootObject.table.users[playerpos].tokens[index] += dvalue;
            yield return StartCoroutine(OtherMovePlayer(Game[playerpos].Player[index], playerpos, previd, dvalue, playerpos));
        }
    }

    /// <summary>
    /// Stores the end cell in rootObject under the token's own id, then walks the path like
    /// MovePlayer with 0.1 s tweens and 0.11 s steps. The happy gesture is skipped on cell 0, which
    /// a token reaches just by entering the board. Afterwards, if the token's cell list for its
    /// Index does not contain it, the token is re-parented to that cell and resized, which realigns
    /// a token whose Index and end cell disagree.
    /// </summary>
    IEnumerator OtherMovePlayer(Player obj, int Pos, int Startid, int Value, int playerpos)
    {
        List<GridElement> Ways = Game[Pos].Way;
        MoveInProgress = true;
        int Endid = Startid + Value;
        rootObject.table.users[playerpos].tokens[obj.MyOwnID] = Endid;
        Game[playerpos].Way[Startid].Players.Remove(obj);
        obj.transform.SetParent(TopUI);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Startid]);
        obj.transform.localScale = new Vector3(0.79f, 0.79f, 0.79f);

        for (int i = Startid; i <= Endid; i++)
        {
            Vector3 Endpoint = Ways[i].transform.localPosition;
            Endpoint.y += 18;

            obj.transform.DOLocalMove(Endpoint, 0.1f);


            if (i != Endid)
            {
                SoundManager.Instance.PlayPlayerMove();
            }
            yield return new WaitForSeconds(0.11f);
        }

        Game[playerpos].Way[Endid].Players.Add(obj);
        obj.transform.SetParent(Game[playerpos].Way[Endid].transform);
        SetChild.Instance.SetGridChild(Game[playerpos].Way[Endid]);
        MoveInProgress = false;
        if (ISSafe(obj.Index) && obj.Index != 0)
        {
            obj.Gesture.Change_Gesture(GestureType.Happy, 7f);
        }


        if (obj.Index == 56)
        {
            UIPlayer[Pos].HomeParticle.Play();
            obj.IsFinished = true;
            SpecialMove++;
            obj.Gesture.Change_Gesture(GestureType.VeryHappy, 6f);

            WinAnim(obj);
            SoundManager.Instance.PlayHome();
            yield return new WaitForSeconds(1f);
        }

        if (!Game[playerpos].Way[obj.Index].Players.Contains(obj))
        {
            obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
            obj.transform.SetParent(TopUI);
            obj.transform.SetParent(Game[playerpos].Way[obj.Index].transform);
            SetChild.Instance.SetGridChild(Game[playerpos].Way[obj.Index]);
            GameDefaults.MyLog("Detect Glitch");
        }
        else
        {
            GameDefaults.MyLog("No Glitch");
        }
    }

    /// <summary>
    /// Ignores other rooms, stores the dead-token list from the payload, and starts KillToken.
    /// </summary>
    void Ontoken_killed(SocketIOEvent e)
    {
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }
        GameDefaults.MyLog("token_killed  ...... " + e.data.ToString());

        kills = JsonUtility.FromJson<KillElements>(e.data.ToString());

        GameDefaults.MyLog("dead_tokens" + kills.dead_tokens.Count);
        StartCoroutine(KillToken(kills));
    }

    /// <summary>
    /// Ignores other rooms. A seat that finished both tokens is marked as a winner and gets the
    /// sprite for its rank, so rank 1 uses WinnerSprite[0]; its timer text and dice are hidden and
    /// the local value popup closes.
    /// </summary>
    void Oncomplete_turn(SocketIOEvent e)
    {
        GameDefaults.MyLog("Oncomplete_turn " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }

        int position = int.Parse(e.data.GetField("player_position").ToString());
        int rank = int.Parse(e.data.GetField("rank").ToString());
        Game[position].ISWin = true;
        UIPlayer[position].LeftImage.sprite = WinnerSprite[rank - 1];
        UIPlayer[position].LeftImage.transform.localScale = Vector3.one;
        UIPlayer[position].LeftImage.gameObject.SetActive(true);
        UIPlayer[position].Timertext.text = "";
        Game[position].Dice.gameObject.SetActive(false);
        DisableDiceSelectionButton();
    }
    /// <summary>
    /// Parses an embedded sample result and shows the two-token result screen for seat 0 with 2 as
    /// the player count.
    /// </summary>
    void EndGameTest()
    {
        string data = "{\n  \"room\": \"812\",\n  \"game_data\": [\n    {\n      \"player_index\": 0,\n      \"name\": \"sampleplayer\",\n      \"numeric_id\": 11112,\n      \"rank\": 0,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 1,\n      \"name\": \"Rock\",\n      \"numeric_id\": 11111,\n      \"rank\": 1,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 2,\n      \"name\": \"test1\",\n      \"numeric_id\": 11117,\n      \"rank\": 2,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 3,\n      \"name\": \"\",\n      \"numeric_id\": \"\",\n      \"rank\": 0,\n      \"amount\": 100\n    }\n  ]\n}";
        gameRanks = JsonUtility.FromJson<GameRanks>(data);
        WinLossScreen.Instance.ShowTwoTokenWinnerLosserOnline(gameRanks.game_data, 0, UIPlayer, 2);
    }
    /// <summary>
    /// The ticking sound stops before the room check, so an end event for any room silences it. For
    /// this room the countdown is stopped and the results appear 0.5 s later with the table's
    /// player count.
    /// </summary>
    void Onend_game(SocketIOEvent e)
    {
        SoundManager.Instance.TimerSoundoff();
        GameDefaults.MyLog("Onend_game " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }
        gameRanks = JsonUtility.FromJson<GameRanks>(e.data.ToString());
        if (coroutine != null)
        {
            StopCoroutine(coroutine);
        }
        CallBackDelay.Instace.LateCall(0.5f, () =>
        {
            Debug.Log("rootObject.table.no_of_players : " + rootObject.table.no_of_players);
            WinLossScreen.Instance.ShowTwoTokenWinnerLosserOnline(gameRanks.game_data, LOCALPLAYERID, UIPlayer, rootObject.table.no_of_players);
        });
    }

    /// <summary>
    /// Ignores other rooms. Position and emoji index arrive as quoted strings, so JsonToString
    /// unwraps them before parsing; the chosen emoji then plays at that seat's emoji anchor.
    /// </summary>
    void Onreceived_emoji(SocketIOEvent e)
    {
        GameDefaults.MyLog("Onreceived_emoji " + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }
        int position = int.Parse(ExtensionMethods.JsonToString(e.data.GetField("position").ToString()));
        int emojiid = int.Parse(ExtensionMethods.JsonToString(e.data.GetField("emoji_index").ToString()));

        GameDefaults.MyLog("position " + position + "emojiid " + emojiid);
        GameObject emoji = Instantiate(EmojiPrefab);
        emoji.GetComponent<EmojiAnimation>().sprites = Emojis[emojiid].sprites;
        emoji.transform.SetParent(EmojiParent);
        emoji.transform.position = Game[position].EmojiPos.position;
        emoji.transform.localScale = Vector3.one;
        emoji.SetActive(true);
    }

    /// <summary>
    /// The value popup closes before the room check. For this room the seat loses a life in the
    /// cached table and on its panel, and its pending dice, history icons and highlights are
    /// cleared.
    /// </summary>
    void Onlife_deduct(SocketIOEvent e)
    {
        DisableDiceSelectionButton();
        GameDefaults.MyLog("Onlife_deduct" + e.data.ToString());
        if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) != rootObject.table.room)
        {
            return;
        }
        int position = int.Parse(e.data.GetField("position").ToString());
        rootObject.table.users[position].life--;
        UIPlayer[position].SetLife(rootObject.table.users[position].life);
        DiceArray.Clear();
        GameDefaults.MyLog("Onlife_deduct DiceArray Clear");
        for (int i = 0; i < 3; i++)
        {
            UIPlayer[position].imgDiceHistory[i].enabled = false;
        }
        for (int i = 0; i < 2; i++)
        {
            Game[position].Player[i].DeActivetOfOther();
        }
    }

    /// <summary>
    /// Returns the list index of the first token of userid on the cell, or -1 when there is none.
    /// </summary>
    int RemoveIndexOnline(int userid, GridElement way)
    {
        for (int i = 0; i < way.Players.Count; i++)
        {
            if (way.Players[i].PlayerID == userid)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// For each dead token, finds the cell from that token's Index and removes the first token of
    /// the same seat found there, which with two stacked tokens need not be the named one. The
    /// token then steps back one cell every 0.03 s to cell 0 (13 steps from Index 12), is resized
    /// to 110×110 and sent home, and shows the sad gesture a second later. If no such token is on
    /// the cell, the named token is sent home at once without the walk.
    /// </summary>
    IEnumerator KillToken(KillElements kill)
    {
        GameDefaults.MyLog("Kill");
        for (int i = 0; i < kill.dead_tokens.Count; i++)
        {
            int dead_token_userid = kill.dead_tokens[i].user;
            int dead_token_tokenindex = kill.dead_tokens[i].token;

            int Endid = Game[dead_token_userid].Player[dead_token_tokenindex].Index;
            SoundManager.Instance.PlayPlayerKill();

            GameDefaults.MyLog("Endid " + Endid);

            GameDefaults.MyLog("Player Count " + Game[dead_token_userid].Way[Endid].Players.Count);
            int index = RemoveIndexOnline(dead_token_userid, Game[dead_token_userid].Way[Endid]);
            if (index != -1)
            {
                SoundManager.Instance.PlayOhNo();

                SoundManager.Instance.PlayPlayerKill();

                GameDefaults.MyLog("Remove ID" + index);
                Player P = Game[dead_token_userid].Way[Endid].Players[index];
                Game[dead_token_userid].Way[Endid].Players.RemoveAt(index);
                P.transform.SetParent(TopUI);
                SetChild.Instance.SetGridChild(Game[dead_token_userid].Way[Endid]);
                P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
                P.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);


                for (int j = P.Index; j >= 0; j--)
                {
                    P.transform.position = Game[P.PlayerID].Way[j].transform.position;
                    yield return new WaitForSeconds(0.03f);
                }
                yield return new WaitForSeconds(0.1f);
                P.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 110);
                P.SetMeAsStart();
                yield return new WaitForSeconds(1f);
                P.Gesture.Change_Gesture(GestureType.Sad, 8f);

            }
            else
            {
                GameDefaults.MyLog("Kill Not Found");
                Game[dead_token_userid].Player[dead_token_tokenindex].transform.SetParent(TopUI);
                Game[dead_token_userid].Player[dead_token_tokenindex].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110, 110);
                Game[dead_token_userid].Player[dead_token_tokenindex].SetMeAsStart();
            }
        }

    }

    /// <summary>
    /// Decides the local move phase. With one pending die, a single token that can use it and would
    /// not pass cell 56 moves automatically after 0.5 s, while several movable tokens are lit for a
    /// tap, unless both are at home and the die is a 6 or a 1, in which case the first one enters.
    /// With several dice, any token that fits any die is lit, with the same rule for both tokens at
    /// home. When nothing can move, nothing is lit.
    /// </summary>
    IEnumerator LocalMoveProcess()
    {
        DeactivateTokensOfPlayer(LOCALPLAYERID);
        yield return new WaitForSeconds(0.05f);
        DiceValue = 0;
        if (DiceArray.Count == 1)
        {
            //Check for if move possible
            List<int> CanMoveCounter = new List<int>();
            int ActivePlayerID = 0;
            for (int i = 0; i < Game[LOCALPLAYERID].Player.Count; i++)
            {
                if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[0]))
                {
                    CanMoveCounter.Add(i);
                    ActivePlayerID = i;
                }
            }
            GameDefaults.MyLog("CanMoveCounter: " + CanMoveCounter.Count);
            if (CanMoveCounter.Count == 1)
            {
                GameDefaults.MyLog("ActivePlayerID:- " + ActivePlayerID);
                // The 56 limit decides the automatic move: from home (-1) a 6 gives 5 and passes,
                // from 52 a 6 gives 58 and does not.
                if (Game[LOCALPLAYERID].Player[ActivePlayerID].Index + DiceArray[0] <= 56)
                {
                    GameDefaults.MyLog("Dice Array Count " + DiceArray.Count);
                    yield return new WaitForSeconds(0.5f);
                    int DValue = DiceArray[0];
                    GameDefaults.MyLog("Dice Array Count " + DiceArray.Count);

                    if (Game[LOCALPLAYERID].Player[ActivePlayerID].Index == -1)
                    {
                        //Automove
                        if (!CloseForMe(DValue))
                        {
                            yield break;
                        }
                        // To remove Ability of strike two times, it will lock the tokens
                        DeactivateTokensOfPlayer(LOCALPLAYERID);
                        // ~Lock

                        DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(),
                                ActivePlayerID.ToString(), DValue.ToString(), Json.Serialize(DiceArray),
                                () =>
                                {
                                    RemoveDice(DValue);
                                },
                                () =>
                                {
                                    StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, LOCALPLAYERID));
                                });
                    }
                    else
                    {
                        // To remove Ability of strike two times, it will lock the tokens
                        DeactivateTokensOfPlayer(LOCALPLAYERID);
                        // ~Lock
                        DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(),
                            ActivePlayerID.ToString(), DValue.ToString(), Json.Serialize(DiceArray),
                            () =>
                            {
                                RemoveDice(DValue);
                            },
                            () =>
                            {
                                StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, LOCALPLAYERID));
                            });
                    }
                }
            }
            else if (CanMoveCounter.Count > 1)
            {
                int PredefineMove = 0;
                for (int i = 0; i < CanMoveCounter.Count; i++)
                {
                    // Counts the movable tokens on the same board cell as the first one, home
                    // tokens excluded; the count is only logged.
                    if (Game[LOCALPLAYERID].Player[CanMoveCounter[0]].Index ==
                        Game[LOCALPLAYERID].Player[CanMoveCounter[i]].Index &&
                        Game[LOCALPLAYERID].Player[CanMoveCounter[i]].Index != -1)
                    {
                        PredefineMove++;
                    }
                }
                GameDefaults.MyLog("PredefineMove " + PredefineMove + " Canmove " + CanMoveCounter.Count);
                int EmptyCounter = 0;
                for (int i = 0; i < 2; i++)
                {
                    //check is All Ball is on ground
                    if (Game[LOCALPLAYERID].Player[i].Index == -1)
                    {
                        EmptyCounter++;
                    }
                }
                if (CanMoveCounter.Count == 2 && EmptyCounter == 2)
                {
                    // With one pending die this is true exactly when the die is a 6 or a 1.
                    if (GetSixOrOne() == 1 || GetSixOrOne() == 6)
                    {
                        GameDefaults.MyLog("Token Force both case occur");
                        CodeStage.AntiCheat.ObscuredTypes.ObscuredInt values = GetSixOrOne();

                        if (!CloseForMe(values))
                        {
                            yield break;
                        }


                        // To remove Ability of strike two times, it will lock the tokens
                        DeactivateTokensOfPlayer(LOCALPLAYERID);
                        // ~Lock

                        DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), CanMoveCounter[0].ToString(),
                            values.ToString(), Json.Serialize(DiceArray),
                            () =>
                            {
                                StartCoroutine(MovePlayerAuto(CanMoveCounter[0], values, LOCALPLAYERID));
                            },
                            () =>
                            {
                                RemoveDice(values);
                            });

                        yield break;
                    }
                }
                ActivateTokensOfPlayer(LOCALPLAYERID, CanMoveCounter);
            }
        }
        else
        {
            List<int> CanMoveCounter = new List<int>();
            for (int i = 0; i < Game[LOCALPLAYERID].Player.Count; i++)
            {
                for (int j = 0; j < DiceArray.Count; j++)
                {
                    if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[j]))
                    {
                        CanMoveCounter.Add(i);
                    }
                }
            }

            int EmptyCounter = 0;
            for (int i = 0; i < 2; i++)
            {
                if (Game[LOCALPLAYERID].Player[i].Index == -1)
                {
                    EmptyCounter++;
                }
            }
            // A token that fits several dice is listed once, so two tokens give a count of at most
            // 2.
            CanMoveCounter = CanMoveCounter.Distinct().ToList();
            GameDefaults.MyLog("CanMoveCounter: " + CanMoveCounter.Count);
            if (CanMoveCounter.Count > 0)
            {
                if (CanMoveCounter.Count == 2 && EmptyCounter == 2)
                {
                    if (GetSixOrOne() == 1 || GetSixOrOne() == 6)
                    {
                        int values = GetSixOrOne();
                        if (!CloseForMe(values))
                        {
                            yield break;
                        }


                        // To remove Ability of strike two times, it will lock the tokens
                        DeactivateTokensOfPlayer(LOCALPLAYERID);
                        // ~Lock
                        DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), CanMoveCounter[0].ToString(),
                           values.ToString(), Json.Serialize(DiceArray),
                           () =>
                           {
                               StartCoroutine(MovePlayerAuto(CanMoveCounter[0], values, LOCALPLAYERID));
                           },
                           () =>
                           {
                               RemoveDice(values);
                           });
                        yield break;
                    }
                }
                ActivateTokensOfPlayer(LOCALPLAYERID, CanMoveCounter);

            }
        }

    }

    /// <summary>
    /// This function will Deactivate Token Of that Player
    /// </summary>
    /// <param name="indexOfPlayer">UserID</param>
    public void DeactivateTokensOfPlayer(int indexOfPlayer)
    {
        // Turns off both tokens of the seat with no check on whether the user is still active,
        // unlike DeactiveTokensOfPlayer.
        for (int i = 0; i < 2; i++)
        {
            Game[indexOfPlayer].Player[i].DeActiveMe();
        }
    }

    /// <summary>
    /// This Function will Disable Token of players
    /// </summary>
    /// <param name="indexOfPlayer"></param>
    public void DisableTokensOfPlayer(int indexOfPlayer)
    {
        // Calls DisableToken on both of the seat's tokens.
        for (int i = 0; i < 2; i++)
        {
            Game[indexOfPlayer].Player[i].DisableToken();
        }
    }

    /// <summary>
    /// This Function will ACtivate Token of players
    /// </summary>
    /// <param name="indexOfPlayer"></param>
    public void ActivateTokensOfPlayer(int indexOfPlayer, List<int> tokenIndexes)
    {
        // Lights the listed tokens only; a token listed twice is activated twice.
        for (int i = 0; i < tokenIndexes.Count; i++)
        {
            Game[indexOfPlayer].Player[tokenIndexes[i]].ActiveMe();
        }
    }
    /// <summary>
    /// This will emitted to tell playerposition and dice value
    /// </summary>
    /// <param name="playerIndex">ex. 1,2,3,4</param>
    /// <param name="tokenIndex">ex. 0 or 1</param>
    /// <param name="diceValue">ex. 1 to 6 </param>
    /// <param name="doActionOnSuccess">On sucess of socket message </param>
    public void DoAutoMoveAfterCallback(string roomNo, string playerIndex, string tokenIndex, string diceValue, string serializedDiceArray, params System.Action[] doActionOnSuccess)
    {
        // Sends a move to the server with the pending dice. Callers pass LOCALPLAYERID, the
        // zero-based seat, as playerIndex. The callbacks run in the order given, and only when the
        // server acknowledges; without an acknowledgement none of them runs. The turn timer stops
        // as soon as the move is sent.
        var jsonData = new Dictionary<string, string>();
        jsonData["room"] = roomNo;
        jsonData["player_index"] = playerIndex;
        jsonData["token_index"] = tokenIndex;
        jsonData["dice_value"] = diceValue;
        jsonData["pending_dices"] = serializedDiceArray;
        socket.Emit("move_made", new JSONObject(jsonData), (obj) =>
        {
            for (int i = 0; i < doActionOnSuccess.Length; i++)
            {
                doActionOnSuccess[i]();
            }
        });

        StopTimer();
    }

    /// <summary>
    /// THis Function Is called WHen you want to move from ExitUI Popup
    /// </summary>
    public void Action_Open_Exit()
    {
        // Opens the leave-game confirmation; Escape also opens it once the player is seated.
        SoundManager.Instance.PlayTapSound();
        ExitUI.SetActive(true);
    }

    public void Action_Close_Exit()
    {
        SoundManager.Instance.PlayTapSound();
        ExitUI.SetActive(false);
    }

    /// <summary>
    /// This is call when Clicked on Leave and this function Quit room and changed Scene
    /// </summary>
    public void Action_Exit_Yes()
    {
        // Sends leaveTable and loads scene 1 straight away without waiting for the reply; the
        // reply is only logged.
        SoundManager.Instance.PlayTapSound();
        //Quit Room
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["token"] = GameDefaults.AUTH_KEY;
        obj["room"] = rootObject.table.room;
        socket.Emit("leaveTable", new JSONObject(obj), (e) =>
        {
            GameDefaults.MyLog("Room Quit " + rootObject.table.room + " " + e[0].ToString());

        });

        OBTATIAHud.Instance.ShowHud("Loading...");
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// return 6 if available or 1 if available or return -1
    /// </summary>
    /// <returns></returns>
    private int GetSixOrOne()
    {
        // Returns 6 or 1 only when exactly one of them is pending: [6,4] gives 6, [1,3] gives 1,
        // while [6,1] and [2,5] give -1.
        if (DiceArray.Contains(6) && DiceArray.Contains(1))
        {
            return -1;
        }
        if (DiceArray.Contains(6))
        {
            return 6;
        }
        if (DiceArray.Contains(1))
        {
            return 1;
        }

        return -1;
    }
    #region Testing Function

    /// <summary>
    /// Makes GiveDiceVal return val; OnLineDice clears the flag once the server's roll reply
    /// arrives.
    /// </summary>
    public void Action_TestingDice(int val)
    {
        TestingDice = true;
        ExpactedDice = val;
    }

    #endregion

    #region Emoji functionality

    /// <summary>
    ///  This Function Open Emoji Screen
    /// </summary>
    public void Action_Emoji_Open()
    {
        // Opens the emoji picker; the delayed call scheduled here runs an empty action.
        SoundManager.Instance.PlayTapSound();
        EmojiUI.SetActive(true);

        CallBackDelay.Instace.LateCall(3, () => { });
    }

    /// <summary>
    /// Removes the first occurrence of the value; with dice pending, the value has to be among
    /// them, because IndexOf returns -1 otherwise.
    /// </summary>
    public void RemoveDice(int diceValue)
    {
        if (DiceArray.Count > 0)
        {
            DiceArray.RemoveAt(DiceArray.IndexOf(diceValue));
        }
    }

    /// <summary>
    /// THis Function will Close Emoji Screen
    /// </summary>
    public void Action_Emoji_Close()
    {
        SoundManager.Instance.PlayTapSound();
        EmojiUI.SetActive(false);
    }

    /// <summary>
    /// THis function will send emoji to server
    /// </summary>
    /// <param name="index"></param>
    public void Action_Emoji_Send(int index)
    {
        // Sends the emoji and plays it at the local seat right away, without waiting for the
        // server's reply.
        SoundManager.Instance.PlayTapSound();
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["room"] = rootObject.table.room;
        obj["position"] = LOCALPLAYERID.ToString();
        obj["emoji_index"] = index.ToString();
        socket.Emit("send_emoji", new JSONObject(obj), (e) =>
        {
            GameDefaults.MyLog("send_emoji " + e.ToString());
        });
        EmojiUI.SetActive(false);
        GameObject emoji = Instantiate(EmojiPrefab);
        emoji.GetComponent<EmojiAnimation>().sprites = Emojis[index].sprites;
        emoji.transform.SetParent(EmojiParent);
        emoji.transform.position = Game[LOCALPLAYERID].EmojiPos.position;
        emoji.transform.localScale = Vector3.one;
        emoji.SetActive(true);

    }

    #endregion

    /// <summary>
    /// Ignored before the game starts. Losing focus records the time; regaining it after more than
    /// 90 s returns to scene 1 (100 s reloads, 60 s carries on), and the stored time is then reset.
    /// </summary>
    void OnApplicationFocus(bool hasFocus)
    {
        if (!ISGameStarted)
        {
            return;
        }
        if (!hasFocus)
        {
            ExitTime = Time.realtimeSinceStartup;
        }
        else
        {
            float diff = Time.realtimeSinceStartup - ExitTime;
            GameDefaults.MyLog("diff " + diff);
            if (diff > 90)
            {
                OBTATIAHud.Instance.ShowHud("Loading...");
                SceneManager.LoadScene(1);
            }
            ExitTime = 0;
        }
        GameDefaults.MyLog("Connect " + socket.socket.IsAlive);
    }

    /// <summary>
    /// Context-menu request for the server's token list; the data arrives through the tokenList
    /// event, not in this reply.
    /// </summary>
    [ContextMenu("RequestForTokenList")]
    public void RequestForTokenList()
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        obj["room"] = rootObject.table.room;
        GameDefaults.MyLog("requestTokens ");
        socket.Emit("requestTokens", new JSONObject(obj), (e) =>
        {
            GameDefaults.MyLog("requestTokens Response ");
        });
    }

    /// <summary>
    /// Applies a token list pushed by the server through SetTokens.
    /// </summary>
    public void OnTokenListReceived(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        SetTokens(node);
        GameDefaults.MyLog(node.ToString());
    }

    public void OnKnock_Knock_Room(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        GameDefaults.MyLog("OnKnock_Knock_Room :" + node.ToString());
    }

    public void OnKnock_Knock_Global(SocketIOEvent e)
    {
        JSONNode node = JSONNode.Parse(e.data.ToString());
        GameDefaults.MyLog("OnKnock_Knock_Global :" + node.ToString());
    }

    #region SubscribeEvent

    /// <summary>
    /// Not call More than once in a Scene else it will reply whats called
    /// </summary>
    public void SubscribeEvent()
    {
        // Each On call adds one more handler, so subscribing twice would run every handler twice;
        // OnEnable and OnDisable pair this with UnSubscribeEvent.
        socket.On("connect", connect);
        socket.On("connect_error", connect_error);
        socket.On("disconnect", disconnect);
        socket.On("playerJoin", OnplayerJoin);
        socket.On("playerLeft", OnplayerLeft);
        socket.On("startGame", OnstartGame);
        socket.On("make_diceroll", NewOnMakeDiceRoll);
        socket.On("dice_rolled", NewOnDiceRolled);
        socket.On("make_move", NewOnMakeMove);
        socket.On("move_made", NewOnMoveMade);
        socket.On("token_killed", Ontoken_killed);
        socket.On("complete_turn", Oncomplete_turn);
        socket.On("end_game", Onend_game);
        socket.On("received_emoji", Onreceived_emoji);
        socket.On("life_deduct", Onlife_deduct);
        socket.On("tokenList", OnTokenListReceived);
        socket.On("pong", OnPongReceived);

        socket.On("knock_knock_Room", OnKnock_Knock_Room);
        socket.On("knock_knock_Global", OnKnock_Knock_Global);
    }
    public void UnSubscribeEvent()
    {
        // Removes exactly the handlers SubscribeEvent registered.
        socket.Off("connect", connect);
        socket.Off("connect_error", connect_error);
        socket.Off("disconnect", disconnect);
        socket.Off("playerJoin", OnplayerJoin);
        socket.Off("playerLeft", OnplayerLeft);
        socket.Off("startGame", OnstartGame);
        socket.Off("make_diceroll", NewOnMakeDiceRoll);
        socket.Off("dice_rolled", NewOnDiceRolled);
        socket.Off("make_move", NewOnMakeMove);
        socket.Off("move_made", NewOnMoveMade);
        socket.Off("token_killed", Ontoken_killed);
        socket.Off("complete_turn", Oncomplete_turn);
        socket.Off("end_game", Onend_game);
        socket.Off("received_emoji", Onreceived_emoji);
        socket.Off("life_deduct", Onlife_deduct);
        socket.Off("tokenList", OnTokenListReceived);
        socket.Off("pong", OnPongReceived);
        socket.Off("knock_knock_Room", OnKnock_Knock_Room);
        socket.Off("knock_knock_Global", OnKnock_Knock_Global);
    }
    #endregion

    /// <summary>
    /// Tells the server the client is going to the background; the reply is ignored.
    /// </summary>
    [ContextMenu("SendGameInBackgroundEmit")]
    void SendGameInBackgroundEmit()
    {
        Dictionary<string, string> obj = new Dictionary<string, string>();
        socket.Emit("go_in_background", new JSONObject(obj), (e) =>
        {
        });
    }

    /// <summary>
    /// Simulates a resume for testing.
    /// </summary>
    [ContextMenu("ComeInForground")]
    void ComeInForground()
    {
        OnApplicationPause(false);
    }

    /// <summary>
    /// Simulates a pause for testing.
    /// </summary>
    [ContextMenu("GoInBackground")]
    void GoInBackground()
    {
        OnApplicationPause(true);
    }

    /// <summary>
    /// On resume, the ping count is reset, the monitors start again (they wait for IsJoinSuccess),
    /// and the game is rejoined behind a loading overlay. On pause, the server is told,
    /// IsJoinSuccess is cleared so that the restarted monitors wait for the rejoin, and both
    /// monitors stop.
    /// </summary>
    void OnApplicationPause(bool isApplicationPause)
    {
        Debug.Log("OnApplicationPause : " + isApplicationPause);
        if (!isApplicationPause)
        {
            pingCount = 0;
            Debug.Log("Forgound called");
            pingRoutine = StartCoroutine(PingRoutine());
            internetRoutine = StartCoroutine(CheckInternetRoutine());
            OBTATIAHud.Instance.ShowHud("Loading");
            BackgroundJoinPreviousGame();
        }
        else
        {
            SendGameInBackgroundEmit();
            IsJoinSuccess = false;
            StopCoroutine(pingRoutine);
            StopCoroutine(internetRoutine);
        }
    }


    #region PingPong
    /// <summary>
    /// Any pong counts as an answer, so the count of missed pings goes back to 0.
    /// </summary>
    public void OnPongReceived(SocketIOEvent e)
    {
        JSONNode node = JSON.Parse(e.data.ToString());
        pingCount = 0;
        Debug.Log("OnPongReceived");
    }

    /// <summary>
    /// Authenticates after a (re)connection. Status 1 with joined 1 rejoins the running game in
    /// place; status 1 with another joined value returns to scene 1; any other status does nothing.
    /// </summary>
    public void Join()
    {
        var jsonData = new Dictionary<string, string>();
        jsonData["token"] = GameDefaults.AUTH_KEY;
        socket.Emit("join", new JSONObject(jsonData), (obj) =>
        {
            if (int.Parse(obj[0].GetField("status").ToString()) == 1)
            {
                if (int.Parse(obj[0].GetField("joined").ToString()) == 1)
                {
                    pingCount = 0;
                    BackgroundJoinPreviousGame();
                }
                else
                {
                    SceneManager.LoadScene(1);
                }
            }
        });
    }

    /// <summary>
    /// Fires an event only on a real change: On to Off raises onInternetDisconnected, Off to On
    /// raises onInternetConnected, and a change from any other status raises neither. The new
    /// status is stored in every case.
    /// </summary>
    public void ChangeCurrentInternetStatus(InternetStatus targetStatus)
    {
        if (currentInternetStatus != targetStatus)
        {
            if (currentInternetStatus == InternetStatus.On)
            {
                onInternetDisconnected.Invoke();
            }
            else if (currentInternetStatus == InternetStatus.Off)
            {
                onInternetConnected.Invoke();
            }
        }

        currentInternetStatus = targetStatus;
    }

    public void TurnOffTimerSound()
    {
        SoundManager.Instance.TimerSoundoff();
    }

    /// <summary>
    /// After a join, each cycle first updates the status: more than pingDropCount missed pings
    /// means Off, fewer while Off means On, and exactly pingDropCount keeps the current status. It
    /// then waits waitTime, sends a ping whose acknowledgement resets the count, and counts the
    /// ping. With pingDropCount 3, the fourth unanswered ping turns the status Off on the next
    /// cycle.
    /// </summary>
    public IEnumerator PingRoutine()
    {
        while (!IsJoinSuccess)
        {
            yield return null;
        }
        while (true)
        {
            if (pingCount > pingDropCount)
            {
                ChangeCurrentInternetStatus(InternetStatus.Off);
            }

            if (pingCount < pingDropCount && currentInternetStatus == InternetStatus.Off)
            {
                ChangeCurrentInternetStatus(InternetStatus.On);
            }

            yield return new WaitForSeconds(waitTime);
            var jsonData = new Dictionary<string, string>();
            // The value sent wraps at 1000000007 so it stays within range for any count.
            jsonData["pingCount"] = (pingCount % 1000000007).ToString();
            socket.Emit("ping", new JSONObject(jsonData), (obj) =>
            {
                JSONNode node = JSON.Parse(obj[0].ToString());
                pingCount = 0;
            });
            pingCount++;
            yield return null;
        }
    }

    /// <summary>
    /// Until a join succeeds this only records the current IPv6 address. After that, every frame a
    /// lost network or an address change sets the status Off and the ping count to 1000, which
    /// keeps PingRoutine reporting Off, unless pingDropCount is 1000 or more, until an answer
    /// resets the count.
    /// </summary>
    public IEnumerator CheckInternetRoutine()
    {
        while (!IsJoinSuccess)
        {
            lastIP = IPManager.GetIP(ADDRESSFAM.IPv6);
            yield return null;
        }
        while (true)
        {
            string ip = IPManager.GetIP(ADDRESSFAM.IPv6);
            if (Application.internetReachability == NetworkReachability.NotReachable || lastIP != ip)
            {
                ChangeCurrentInternetStatus(InternetStatus.Off);
                lastIP = ip;
                pingCount = 1000;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Mutes all audio and shows the reconnect overlay with its explanation.
    /// </summary>
    public void ShowLoadingScreen()
    {
        AudioListener.volume = 0;
        OBTATIAHud.Instance.ShowHud("Reconnecting...", true, "Your internet connection is not stable, please make sure that your internet is working while we are trying to reconnect you to the game.");
    }

    /// <summary>
    /// Restores full volume and hides the overlay.
    /// </summary>
    public void HideLoadingScreen()
    {
        AudioListener.volume = 1;
        OBTATIAHud.Instance.HudHide();
    }

    /// <summary>
    /// Stops both connection monitors when the component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        StopCoroutine(pingRoutine);
        StopCoroutine(internetRoutine);
    }
    #endregion

    #endregion
    #endregion
}
