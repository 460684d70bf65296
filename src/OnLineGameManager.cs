/*
 * Runs the client side of an online four-seat token race game over a Socket.IO connection. It
 * joins a new or previous table, copies the server's table snapshot onto the board, animates dice
 * and token moves, and sends the local player's rolls and moves. Start clears the board and picks
 * a join path. Each join callback fills rootObject and then calls SetColors, SetMySeat,
 * SetPlayerUI and, on rejoin, InBetWeen in that order. After that, server events registered in
 * SubscribeEvent drive each turn through the shared DiceArray, CurrentTurn and the single turn
 * Timer coroutine. Ping and internet coroutines watch the connection once a join has succeeded.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using OneSignalPush.MiniJSON;
using SimpleJSON;
using SocketIO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Scene controller for the online board; it is reachable through the static Instance while
/// enabled, and most of its methods read and change the shared Game, UIPlayer, DiceArray and
/// rootObject state rather than passing values between each other.
/// </summary>
public class OnLineGameManager : MonoBehaviour
{
	/// <summary>
	/// Label that each room-matched event handler appends a line to, so it grows for the whole
	/// match.
	/// </summary>
	public TextMeshProUGUI LogInfo;

	[HideInInspector]
	public List<Transform> P1Green;

	[HideInInspector]
	public List<Transform> P2Yellow;

	[HideInInspector]
	public List<Transform> P3Blue;

	[HideInInspector]
	public List<Transform> P4Red;

	public List<Transform> P1;

	public List<Transform> P2;

	public List<Transform> P3;

	public List<Transform> P4;

	public GameObject PX;

	/// <summary>
	/// Per-seat board state. After SetMySeat, index i is server seat i; each entry holds four
	/// tokens in Player, the seat's path cells in Way, its dice button, its life count and its win
	/// and availability flags.
	/// </summary>
	public List<GameElements> Game;

	[HideInInspector]
	public bool ShowPathGreen;

	[HideInInspector]
	public bool ShowPathYellow;

	[HideInInspector]
	public bool MoveOnPathGreen;

	[HideInInspector]
	public float val;

	/// <summary>
	/// Four dice buttons whose sprites SetColors sets to the default face of each rotated color.
	/// </summary>
	public List<Button> Dice;

	public List<Sprite> Dicemat;

	/// <summary>
	/// Set while a token walk animation runs; Action_Skip returns early while it is true.
	/// </summary>
	public bool MoveInProgress;

	/// <summary>
	/// Raised by one each time a token reaches tile 56, and reset to zero by Action_Skip and
	/// WinCheck.
	/// </summary>
	public int SpecialMove;

	public Transform TopUI;

	public GameObject GameBoard;

	/// <summary>
	/// Per-seat HUD entries, rotated together with Game in SetMySeat so that UIPlayer[i] and
	/// Game[i] describe the same seat.
	/// </summary>
	public List<PlayerUI> UIPlayer;

	/// <summary>
	/// Color sets in seat order; SetColors rotates this list in place, so each call rotates it
	/// further.
	/// </summary>
	public List<PlayerColor> playerscolors;

	public List<PlayerImage> playerImages;

	public List<Sprite> WinnerSprite;

	/// <summary>
	/// The local player's seat, taken from the server's position field on every join response.
	/// </summary>
	public int LOCALPLAYERID;

	/// <summary>
	/// Static copy of TitleScreen.LocalColor that chooses the color rotation and the board angle in
	/// SetColors.
	/// </summary>
	public static int MYCOLORID;

	[Header("New Moves")]
	public GameObject ValueSelectionPanel;

	public RectTransform valueSelectionContainer;

	/// <summary>
	/// Edge markers of the popup that AdjustValueContainerPopup compares with the screen bounds.
	/// </summary>
	public Transform leftHandle;

	public Transform rightHandle;

	/// <summary>
	/// Up to three value buttons; Action_MovePlayer fills one per pending die and hides the rest.
	/// </summary>
	public List<Button> dbuttons;

	/// <summary>
	/// Pending dice of the current turn in the order they were rolled, usually replaced wholesale
	/// from the server's dices_rolled. Values must be 1 to 6, because they index DiceVal with value
	/// minus one.
	/// </summary>
	public List<int> DiceArray;

	/// <summary>
	/// Token index picked by the last Action_MovePlayer, read later by Action_DButton_Move.
	/// </summary>
	public int UIActivatedPlayer;

	public SocketIOComponent socket;

	public Text txtroomcode;

	public Text txtRoomAmount;

	[Header("Join UI")]
	public GameObject JoinWaitScreen;

	/// <summary>
	/// Set when the lobby countdown starts; if it is still true when the countdown ends, the table
	/// is left.
	/// </summary>
	public bool IsJoinwait;

	public List<JoinProfile> joinProfiles;

	public Text txtjoincode;

	public Text txtjoinamount;

	public Text txtWaitJoinTime;

	/// <summary>
	/// Once true, the Escape key opens the exit popup.
	/// </summary>
	public bool ISSeated;

	/// <summary>
	/// Left screen edge in world units, computed in Awake.
	/// </summary>
	private float minScreenX;

	/// <summary>
	/// Right screen edge, taken as the mirror of minScreenX.
	/// </summary>
	private float maxScreenX;

	/// <summary>
	/// Set by a successful join or rejoin. The ping and internet routines wait for it, JoinTimeOut
	/// checks it, and going into the background clears it.
	/// </summary>
	public bool IsJoinSuccess;

	/// <summary>
	/// Set in OnEnable and cleared in OnDisable.
	/// </summary>
	public static OnLineGameManager Instance;

	[Header("Root Object")]
	public OnlinePlayClasses.RootObject rootObject;

	[Header("Join falied")]
	public GameObject JoinfaliedUI;

	public Text txtJoinfaliedInfo;

	/// <summary>
	/// Last rolled value, kept obscured in memory; zero means no die is being decided.
	/// </summary>
	private ObscuredInt DiceValue;

	/// <summary>
	/// When true, GiveDiceVal returns ExpactedDice instead of a random face; OnLineDice turns it
	/// off after each roll.
	/// </summary>
	private ObscuredBool TestingDice;

	private Coroutine localDiceAnimationRoutine;

	/// <summary>
	/// Seats in the order they finished; the count so far picks the next WinnerSprite.
	/// </summary>
	public List<int> Winner;

	[HideInInspector]
	public List<Players> GamePlayer;

	[Header("Skip")]
	public GameObject SkipButton;

	/// <summary>
	/// The running turn Timer coroutine, if any; StartTimer replaces it and StopTimer stops it.
	/// </summary>
	private Coroutine coroutine;

	/// <summary>
	/// The running lobby countdown, if any.
	/// </summary>
	private Coroutine Waiting;

	public TurnTimer turnTimer;

	public Color TimerColor;

	/// <summary>
	/// Seat whose turn it is, as last reported by the server.
	/// </summary>
	public int CurrentTurn;

	public int LastTurn;

	[Header("TokensData")]
	public List<TokenData> tokensData;

	[Header("Kill Araay")]
	public OnlinePlayClasses.KillElements kills;

	public OnlinePlayClasses.GameRanks gameRanks;

	[Header("Exit UI")]
	public GameObject ExitUI;

	[Header("Testing Dices")]
	public GameObject TestingDices;

	public List<Button> dicebuttons;

	[Header("Emoji mange")]
	public GameObject EmojiUI;

	public GameObject EmojiPrefab;

	public List<OnlinePlayClasses.Emoji> Emojis;

	public Transform EmojiParent;

	/// <summary>
	/// realtimeSinceStartup value recorded when the app lost focus during a game.
	/// </summary>
	public float ExitTime;

	public bool ISGameStarted;

	[Header("PingPong")]
	public float waitTime;

	/// <summary>
	/// Number of unanswered pings above which the connection counts as lost.
	/// </summary>
	public int pingDropCount;

	/// <summary>
	/// Pings sent since the last reply. Replies reset it to zero, and CheckInternetRoutine sets it
	/// to 1000 to force the lost state.
	/// </summary>
	public int pingCount;

	private Coroutine pingRoutine;

	private Coroutine internetRoutine;

	public InternetStatus currentInternetStatus;

	public UnityEvent onInternetConnected;

	public UnityEvent onInternetDisconnected;

	/// <summary>
	/// Last IPv6 address seen, compared with the current one each frame.
	/// </summary>
	public string lastIP;

	/// <summary>
	/// Delay between dice animation frames; 15 frames of 0.033 s take about 0.5 s.
	/// </summary>
	private float yieldDelay = 0.033f;

	/// <summary>
	/// Face returned by GiveDiceVal while TestingDice is set.
	/// </summary>
	private int ExpactedDice = 1;

	/// <summary>
	/// Lives each seat starts with; Action_Skip takes one per call while lives remain.
	/// </summary>
	public static int MAXLIFE = 3;

	/// <summary>
	/// Awake runs before OnEnable, so the socket is found here before OnEnable subscribes to its
	/// events.
	/// </summary>
	private void Awake()
	{
		socket = FindObjectOfType<SocketIOComponent>();
		// Both routines start at once but only idle until IsJoinSuccess becomes true.
		pingRoutine = StartCoroutine(PingRoutine());
		internetRoutine = StartCoroutine(CheckInternetRoutine());
		// The screen origin maps to the bottom-left corner, so its x is the left edge. The right
		// edge is its mirror, which holds when the camera is centered on x 0; for example, a left
		// edge of -2.8 gives bounds -2.8 and 2.8.
		minScreenX = Camera.main.ScreenToWorldPoint(Vector2.zero).x;
		maxScreenX = Mathf.Abs(minScreenX);
	}

	/// <summary>
	/// Clears the board and then picks one join path: a previous game on reload, a room code, or a
	/// random public table.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.2f);
		// Hides the highlight on all sixteen tokens, gives every seat MAXLIFE lives and makes
		// every dice button ignore clicks until a turn enables it.
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < 4; j++)
			{
				Game[i].Player[j].DeActiveMe();
				Game[i].Life = MAXLIFE;
				Game[i].Dice.image.raycastTarget = false;
			}
		}
		yield return new WaitForSeconds(2f);
		// AlreadyJoined leads to a rejoin of the running game; otherwise ISRandomJoin chooses
		// between a public table and the room code.
		if (!TitleScreen.AlreadyJoined)
		{
			if (!TitleScreen.ISRandomJoin)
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
	/// Asks the server for a seat at the table named by TitleScreen.RoomCode with the chosen color.
	/// JoinTimeOut shows a failure after 15 s unless this response sets IsJoinSuccess first.
	/// </summary>
	public void JoinTable()
	{
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"token",
				GameDefaults.AUTH_KEY
			},
			{
				"room",
				TitleScreen.RoomCode
			},
			{
				"color",
				TitleScreen.LocalColor.ToString()
			}
		};
		StartCoroutine(JoinTimeOut());
		socket.Emit("joinTable", new JSONObject(data), delegate(JSONObject obj)
		{
			GameDefaults.MyLog(obj[0].ToString());
			// Status 1 seats the player and status 0 shows the server message; any other status
			// leaves the screen unchanged.
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				IsJoinSuccess = true;
				rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
				txtroomcode.text = rootObject.table.room;
				// The shown amount is the entry fee times the seat count, for example 50 × 4 =
				// 200.
				txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
				LOCALPLAYERID = rootObject.position;
				TitleScreen.NoOfPlayer = rootObject.table.no_of_players;
				// SetMySeat reads rootObject to place tokens, so rootObject must be filled first.
				// SetPlayerUI must come after SetMySeat so names go to the rotated UI entries.
				SetColors();
				SetMySeat();
				SetPlayerUI();
				txtjoincode.text = "Room code : " + rootObject.table.room;
				txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
				OBTATIAHud.Instance.HudHide();
				JoinWaitScreen.SetActive(value: true);
				txtWaitJoinTime.text = "";
				// A timerStart of zero from the server falls back to a 120 second lobby wait.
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
				JoinfaliedUI.SetActive(value: true);
				txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
				GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
			}
		});
	}

	/// <summary>
	/// Same flow as JoinTable, but it asks for any public table matching the seat count, entry fee
	/// and token count, and it sends no color.
	/// </summary>
	public void JoinPublicTabel()
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		GameDefaults.MyLog("joinPublicTabel");
		data["token"] = GameDefaults.AUTH_KEY;
		data["no_of_players"] = TitleScreen.RandomJoinPlayer.ToString();
		data["room_fee"] = TitleScreen.RandomJoinAmount.ToString();
		data["no_of_tokens"] = TitleScreen.QuickTokens.ToString();
		Debug.Log("no_of_tokens : " + TitleScreen.QuickTokens);
		StartCoroutine(JoinTimeOut());
		socket.Emit("joinPublicTabel", new JSONObject(data), delegate(JSONObject obj)
		{
			GameDefaults.MyLog(obj[0].ToString());
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				IsJoinSuccess = true;
				rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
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
				JoinWaitScreen.SetActive(value: true);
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
				JoinfaliedUI.SetActive(value: true);
				txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
				GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
			}
		});
	}

	/// <summary>
	/// Rejoins the player's running game. It uses the last stored color and, after seating, calls
	/// InBetWeen so the board matches the server's token tiles.
	/// </summary>
	[ContextMenu("JoinPreviousGame")]
	public void JoinPreviousGame()
	{
		GameDefaults.MyLog("join_previous");
		socket.Emit("join_previous", new JSONObject(new Dictionary<string, string>()), delegate(JSONObject obj)
		{
			GameDefaults.MyLog(obj[0].ToString());
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
				IsJoinSuccess = true;
				GameDefaults.MyLog(rootObject.ToString());
				txtroomcode.text = rootObject.table.room;
				txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
				LOCALPLAYERID = rootObject.position;
				// The server's current turn is stored before seating so the later timer and HUD
				// steps use it.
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
				// If the game has not started, the lobby countdown resumes from the server's
				// timerStart; otherwise the current seat's timer starts with turn_start_at as its
				// duration.
				if (!rootObject.game_started)
				{
					Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
					JoinWaitScreen.SetActive(value: true);
					OBTATIAHud.Instance.HudHide();
				}
				else
				{
					StartTimer(CurrentTurn, rootObject.turn_start_at);
					if (CurrentTurn == LOCALPLAYERID)
					{
						// On the local player's own turn the HUD stays up for turn_start_at + 5
						// through CallBackDelay before it is hidden.
						CallBackDelay.Instace.LateCall(rootObject.turn_start_at + 5, delegate
						{
							OBTATIAHud.Instance.HudHide();
						});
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
				JoinfaliedUI.SetActive(value: true);
				txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
				GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
			}
		});
	}

	/// <summary>
	/// Shows the timer text for one seat and hides it on the other three; it expects four UIPlayer
	/// entries.
	/// </summary>
	public void DeactivateOtherPlayerTimerText(int playerIndex)
	{
		for (int i = 0; i < 4; i++)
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

	public void ShowTurn(int playerIndex)
	{
		Debug.Log("ShowTurn : Turn Come");
		DeactivateOtherPlayerDice(playerIndex);
		DeactivateOtherPlayerTimerText(playerIndex);
	}

	/// <summary>
	/// Maps face 1 to 6 onto DiceVal[face - 1], so a 4 shows DiceVal[3]. A value of 0 is valid only
	/// together with showDefaultSprite.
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
	/// Rejoin used on returning to the foreground and after a reconnect. It skips SetColors and
	/// SetMySeat because both rotate their lists again on every call, and the lists were already
	/// rotated at the first join.
	/// </summary>
	public void BackgroundJoinPreviousGame()
	{
		// Clears the value popup, the lobby countdown and any local dice animation first, so none
		// of them acts on the state the server is about to send.
		DisableDiceSelectionButton();
		JoinWaitScreen.SetActive(value: false);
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
		GameDefaults.MyLog("join_previous");
		socket.Emit("join_previous", new JSONObject(new Dictionary<string, string>()), delegate(JSONObject obj)
		{
			GameDefaults.MyLog(obj[0].ToString());
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
				IsJoinSuccess = true;
				GameDefaults.MyLog(rootObject.ToString());
				txtroomcode.text = rootObject.table.room;
				txtRoomAmount.text = (rootObject.table.room_fee * rootObject.table.no_of_players).ToString();
				LOCALPLAYERID = rootObject.position;
				CurrentTurn = rootObject.table.current_turn;
				// LastTurn is set to the restored turn.
				LastTurn = CurrentTurn;
				InBetWeen();
				txtjoincode.text = "Room code : " + rootObject.table.room;
				txtjoinamount.text = "Entry Amount : " + rootObject.table.room_fee;
				ISSeated = true;
				if (!rootObject.game_started)
				{
					Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
					JoinWaitScreen.SetActive(value: true);
					OBTATIAHud.Instance.HudHide();
				}
				else
				{
					// The response is parsed again with SimpleJSON to read dices_rolled and
					// current_turn_type as nodes.
					JSONNode node = JSON.Parse(obj[0].ToString());
					ReplaceDiceArray(node["dices_rolled"]);
					// DiceValue becomes the last rolled value, or 0 when nothing has been rolled.
					DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;
					ShowTurn(CurrentTurn);
					if (node["current_turn_type"] == "roll")
					{
						// On a "roll" turn the last entry of dices_rolled is the roll still being
						// decided. A single non-six roll is dropped entirely, and otherwise only
						// the last entry is removed. For example, [6,6,3] becomes [6,6], [4]
						// becomes [], and [] stays empty when nothing has been rolled yet.
						if (!DiceArray.Contains(6) && DiceArray.Count == 1)
						{
							DiceArray.Clear();
						}
						else if (DiceArray.Count > 0)
						{
							DiceArray.RemoveAt(DiceArray.Count - 1);
						}
						// With two or more dice left the second-to-last is shown, otherwise the
						// single one. For example, [6,6,3] trimmed to [6,6] shows 6, and [6] shows
						// 6.
						if (DiceArray.Count > 1)
						{
							ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 2]);
						}
						else if (DiceArray.Count == 1)
						{
							ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1]);
						}
					}
					else
					{
						ShowDice(CurrentTurn, DiceArray[DiceArray.Count - 1]);
					}
					// Clears every seat's dice history, then shows only the current seat's pending
					// dice, its tokens and its timer.
					DisableAllPlayerDiceHistory();
					DeactivateOtherPlayerToken(CurrentTurn);
					ShowCurrentPlayerDiceHistory(CurrentTurn);
					DeactivateOtherPlayerTimerText(CurrentTurn);
					StartTimer(CurrentTurn, rootObject.turn_start_at);
					// On the local player's move turn the dice is made unclickable and
					// LocalMoveProcess either moves a token itself or highlights the tokens that
					// can move.
					if (CurrentTurn == LOCALPLAYERID)
					{
						if (node["current_turn_type"] == "move")
						{
							DeactivateCurrentPlayerDice(LOCALPLAYERID);
							StartCoroutine(LocalMoveProcess());
						}
					}
					else
					{
						// While another seat plays, the local dice shows its default face.
						ShowDice(LOCALPLAYERID, 0, showDefaultSprite: true);
					}
					// The HUD is hidden after a 2 s delay.
					StartCoroutine(DoActionAfterSomeTime(delegate
					{
						OBTATIAHud.Instance.HudHide();
					}, 2f));
				}
			}
			else if (int.Parse(obj[0].GetField("status").ToString()) == 0)
			{
				OBTATIAHud.Instance.HudHide();
				SceneManager.LoadScene(1);
			}
		});
	}

	/// <summary>
	/// Rejoin used when the scene reloads into a running game. It does the full seating, because
	/// the lists in a new scene are unrotated, and then applies the same dice trimming as
	/// BackgroundJoinPreviousGame without changing the dice face.
	/// </summary>
	public void OnSceneReloadJoinPreviousGame()
	{
		GameDefaults.MyLog("join_previous");
		socket.Emit("join_previous", new JSONObject(new Dictionary<string, string>()), delegate(JSONObject obj)
		{
			GameDefaults.MyLog(obj[0].ToString());
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(obj[0].ToString());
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
				if (!rootObject.game_started)
				{
					Waiting = StartCoroutine(WaitingTimeOut(rootObject.timerStart));
					JoinWaitScreen.SetActive(value: true);
					OBTATIAHud.Instance.HudHide();
				}
				else
				{
					JSONNode node = JSON.Parse(obj[0].ToString());
					ReplaceDiceArray(node["dices_rolled"]);
					DiceValue = DiceArray.Count > 0 ? DiceArray[DiceArray.Count - 1] : 0;
					DeactivateOtherPlayerDice(CurrentTurn);
					if (node["current_turn_type"] == "roll")
					{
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
					ShowCurrentPlayerDiceHistory(CurrentTurn);
					DeactivateOtherPlayerTimerText(CurrentTurn);
					StartTimer(CurrentTurn, rootObject.turn_start_at);
					if (CurrentTurn == LOCALPLAYERID && node["current_turn_type"] == "move")
					{
						DeactivateCurrentPlayerDice(LOCALPLAYERID);
						StartCoroutine(LocalMoveProcess());
					}
					OBTATIAHud.Instance.HudHide();
				}
			}
			else
			{
				// Status 0 shows the server message. Any other status that is not 1 returns to
				// scene 1.
				if (int.Parse(obj[0].GetField("status").ToString()) == 0)
				{
					OBTATIAHud.Instance.HudHide();
					JoinfaliedUI.SetActive(value: true);
					txtJoinfaliedInfo.text = ExtensionMethods.JsonToString(obj[0].GetField("message").ToString());
					GameDefaults.MyLog(ExtensionMethods.JsonToString(obj[0].GetField("message").ToString()));
					return;
				}
				OBTATIAHud.Instance.HudHide();
				SceneManager.LoadScene(1);
			}
		});
	}

	/// <summary>
	/// Shows only the current seat's dice. All four raycast targets are enabled when that seat is
	/// the local player, but only the visible one can be clicked.
	/// </summary>
	public void DeactivateOtherPlayerDice(int currentPlayer)
	{
		for (int i = 0; i < 4; i++)
		{
			Game[i].Dice.image.raycastTarget = false;
			if (i == currentPlayer)
			{
				Game[i].Dice.gameObject.SetActive(value: true);
			}
			else
			{
				Game[i].Dice.gameObject.SetActive(value: false);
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

	public void DeactivateCurrentPlayerDice(int position)
	{
		Game[position].Dice.image.raycastTarget = false;
	}

	/// <summary>
	/// Replaces DiceArray with the server's list and keeps its order. Each node's text is parsed as
	/// an integer, so the entries must be plain numbers.
	/// </summary>
	public void ReplaceDiceArray(JSONNode rolledDice)
	{
		DiceArray.Clear();
		foreach (JSONNode diceNode in rolledDice as JSONArray)
		{
			DiceArray.Add(int.Parse(diceNode.ToString()));
			GameDefaults.MyLog(diceNode.ToString());
		}
	}

	/// <summary>
	/// Hides token highlights for every active seat that has not left, except the local one. The
	/// loop runs over the token count in the snapshot, not a fixed four.
	/// </summary>
	public void DeactivateOtherPlayerToken()
	{
		for (int i = 0; i < 4; i++)
		{
			if (rootObject.table.users[i].is_active && !rootObject.table.users[i].is_left && i != LOCALPLAYERID)
			{
				for (int j = 0; j < rootObject.table.users[i].tokens.Count; j++)
				{
					Game[i].Player[j].DeActiveMe();
				}
			}
		}
	}

	public void DeactivateAllPlayerToken()
	{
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
	/// Same as the parameterless form, but it spares the given seat instead of the local one.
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

	/// <summary>
	/// Hides the highlight on each of the local seat's tokens, counted from the snapshot.
	/// </summary>
	public void DeactivateCurrentPlayerToken()
	{
		for (int i = 0; i < rootObject.table.users[LOCALPLAYERID].tokens.Count; i++)
		{
			Game[LOCALPLAYERID].Player[i].DeActiveMe();
		}
	}

	/// <summary>
	/// Lobby countdown that shows mm:ss after each second. With 120 seconds the first display is
	/// 02:00 and the last is 00:01, after which the loop ends. OnstartGame stops this coroutine
	/// before that point when the game starts.
	/// </summary>
	private IEnumerator WaitingTimeOut(int seconds = 120)
	{
		IsJoinwait = true;
		GameDefaults.MyLog(" WaitingTimeOut");
		for (int i = seconds; i > 0; i--)
		{
			yield return new WaitForSeconds(1f);
			// Splits the remaining seconds, for example 125 gives minutes 2 and seconds 5, so the
			// text is 02:05.
			int remainingSeconds = i % 60;
			int minutes = i / 60;
			txtWaitJoinTime.text = minutes.ToString("00") + ":" + remainingSeconds.ToString("00");
		}
		if (IsJoinwait)
		{
			GameDefaults.MyLog("Game Can't Start due to no player join");
			Dictionary<string, string> data = new Dictionary<string, string>
			{
				{
					"token",
					GameDefaults.AUTH_KEY
				},
				{
					"room",
					rootObject.table.room
				}
			};
			// Tells the server this player leaves the table. The scene is loaded at once without
			// waiting for the reply.
			socket.Emit("leaveTable", new JSONObject(data), delegate(JSONObject obj)
			{
				GameDefaults.MyLog("Room Quit " + rootObject.table.room + " " + obj[0].ToString());
			});
			OBTATIAHud.Instance.ShowHud("Loading...");
			SceneManager.LoadScene(1);
		}
	}

	/// <summary>
	/// Shows a join failure if no join response has set IsJoinSuccess within 15 s.
	/// </summary>
	private IEnumerator JoinTimeOut()
	{
		yield return new WaitForSeconds(15f);
		if (!IsJoinSuccess)
		{
			OBTATIAHud.Instance.HudHide();
			JoinfaliedUI.SetActive(value: true);
			txtJoinfaliedInfo.text = "Table join time out please try again";
		}
	}

	/// <summary>
	/// Hides the three dice history images of every seat except user_id.
	/// </summary>
	public void DisableOtherPlayerDiceHistory(int user_id)
	{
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

	public void DisableAllPlayerDiceHistory()
	{
		for (int i = 0; i < 4; i++)
		{
			UIPlayer[i].imgDiceHistory[0].enabled = false;
			UIPlayer[i].imgDiceHistory[1].enabled = false;
			UIPlayer[i].imgDiceHistory[2].enabled = false;
		}
	}

	/// <summary>
	/// Shows one history image per pending die in order, for example [6,3] fills slots 0 and 1. It
	/// expects at most three pending dice, matching the three history images.
	/// </summary>
	public void ShowCurrentPlayerDiceHistory(int user_id)
	{
		for (int i = 0; i < DiceArray.Count; i++)
		{
			UIPlayer[user_id].imgDiceHistory[i].sprite = UIPlayer[user_id].DiceVal[DiceArray[i] - 1];
			UIPlayer[user_id].imgDiceHistory[i].enabled = true;
		}
	}

	/// <summary>
	/// Escape opens the exit popup once seated. The M and N keys simulate the app going to the
	/// background and coming back.
	/// </summary>
	private void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape) && ISSeated)
		{
			Action_Open_Exit();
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

	/// <summary>
	/// Centers the value popup, then shifts it sideways by however far a handle sticks past a
	/// screen edge. For example, a left edge at -2.8 and a left handle at -3.1 shift the popup 0.3
	/// to the right.
	/// </summary>
	[ContextMenu("AdjustValueContainerPopup")]
	public void AdjustValueContainerPopup()
	{
		valueSelectionContainer.anchoredPosition = Vector2.zero;
		if (leftHandle.position.x < minScreenX)
		{
			float offset = minScreenX - leftHandle.position.x;
			valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + offset, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
		}
		if (rightHandle.position.x > maxScreenX)
		{
			float offset = maxScreenX - rightHandle.position.x;
			valueSelectionContainer.position = new Vector3(valueSelectionContainer.position.x + offset, valueSelectionContainer.position.y, valueSelectionContainer.position.z);
		}
	}

	/// <summary>
	/// Copies each user's name to both the HUD and the lobby profile and starts two picture
	/// downloads per user. It follows the user count in the snapshot.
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
	/// Receives a 1-based dice number from the listener SetMySeat adds and converts it to a seat
	/// index. The raycast flag acts as a one-shot guard, so a second tap before the next enable
	/// does nothing.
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
	/// Random.Range with ints excludes the upper bound, so a normal roll is 1 to 6.
	/// </summary>
	public ObscuredInt GiveDiceVal()
	{
		if (TestingDice)
		{
			return ExpactedDice;
		}
		return UnityEngine.Random.Range(1, 7);
	}

	/// <summary>
	/// Fixed checkpoint tiles and every tile from 51 upward count as safe. Any other tile is safe
	/// when it is empty or its first token belongs to another seat; for example, tile 10 with the
	/// current seat's token listed first is not safe.
	/// </summary>
	public bool ISSafe(int id)
	{
		switch (id)
		{
		case 8:
		case 13:
		case 21:
		case 26:
		case 34:
		case 39:
		case 47:
			return true;
		default:
			if (id >= 51)
			{
				return true;
			}
			break;
		}
		if (Game[CurrentTurn].Way[id].Players.Count == 0 || Game[CurrentTurn].Way[id].Players[0].PlayerID != CurrentTurn)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Same checkpoint list as ISSafe plus tile 0, with every tile from 51 upward also counting; it
	/// does not look at the tokens on the tile.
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
			return true;
		default:
			return id >= 51;
		}
	}

	/// <summary>
	/// Sends the roll request with the pending dice as a JSON array; the face used comes from the
	/// server's reply, not from GiveDiceVal. The coroutine ends after one frame, and the callback
	/// does the rest when the reply arrives.
	/// </summary>
	private IEnumerator OnLineDice(int index)
	{
		Game[index].Dice.image.raycastTarget = false;
		StopTimer();
		GameDefaults.MyLog("OnLineDice Dice Value : " + DiceValue);
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"room",
				rootObject.table.room
			},
			{
				"pending_dices",
				Json.Serialize(DiceArray)
			}
		};
		socket.Emit("dice_rolled", new JSONObject(data), delegate(JSONObject obj)
		{
			GameDefaults.MyLog("dice_rolled callback " + obj[0].ToString());
			int rolledValue = int.Parse(obj[0].GetField("dice").ToString());
			JSONNode node = JSON.Parse(obj[0].ToString());
			// The server's full dices_rolled list replaces the local one, so the new roll is
			// already included.
			ReplaceDiceArray(node["dices_rolled"]);
			DiceValue = rolledValue;
			Game[index].Dice.transform.localScale = Vector3.one;
			Game[index].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1);
			SoundManager.Instance.PlayDiceSound();
			// The routine is kept so BackgroundJoinPreviousGame can stop it.
			localDiceAnimationRoutine = StartCoroutine(LocalDiceAnimation(index, rolledValue));
			TestingDice = false;
		});
		yield return null;
	}

	/// <summary>
	/// Shows 15 random faces about 0.033 s apart, then the real face; diceValue must be 1 to 6.
	/// </summary>
	private IEnumerator LocalDiceAnimation(int index, int diceValue)
	{
		for (int i = 0; i < 15; i++)
		{
			yield return new WaitForSeconds(yieldDelay);
			Game[index].Dice.image.sprite = UIPlayer[index].DiceAni[UnityEngine.Random.Range(0, 6)];
		}
		Game[index].Dice.image.sprite = UIPlayer[index].DiceVal[diceValue - 1];
	}

	/// <summary>
	/// Marks any seat whose last path cell holds four tokens as a winner, with a sprite chosen by
	/// finish order. The end conditions are checked inside the seat loop, so a match can end on the
	/// first seat's pass.
	/// </summary>
	public bool WinCheck()
	{
		for (int i = 0; i < 4; i++)
		{
			if (Game[i].Way[56].Players.Count == 4 && !Game[i].ISWin)
			{
				Debug.Log("Winner " + i);
				Game[i].ISWin = true;
				UIPlayer[i].LeftImage.sprite = WinnerSprite[Winner.Count];
				UIPlayer[i].LeftImage.transform.localScale = Vector3.one;
				UIPlayer[i].LeftImage.gameObject.SetActive(value: true);
				Winner.Add(i);
				SpecialMove = 0;
				// A pending six is cleared to zero when a seat wins.
				if (DiceValue == 6)
				{
					DiceValue = 0;
				}
			}
			// In a four-seat game, play ends when three have won, when one has won and two have
			// left, or when three have left, in which case the remaining available seats are added
			// to Winner.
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
				// In a two-seat game only seats 0 and 2 play. One winner ends it, and so does one
				// departure, in which case the available seats are added in seat order.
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
	/// In a four-seat game this counts seats that are neither available nor winners. Otherwise the
	/// count is 1 when seat 0 or seat 2 is unavailable, and 0 otherwise.
	/// </summary>
	public int LeftCount()
	{
		int count = 0;
		if (TitleScreen.NoOfPlayer == 4)
		{
			for (int i = 0; i < 4; i++)
			{
				if (!Game[i].ISAvailable && !Game[i].ISWin)
				{
					count++;
				}
			}
		}
		else if (!Game[0].ISAvailable || !Game[2].ISAvailable)
		{
			count++;
		}
		return count;
	}

	/// <summary>
	/// Handles a tap on a local token. With several pending dice it either spends the only 6 or 1
	/// on a token still at home, or opens the value popup above the token. With exactly one die it
	/// sends that move straight away.
	/// </summary>
	public void Action_MovePlayer(int index)
	{
		UIActivatedPlayer = index;
		GameDefaults.MyLog("Current Turn" + LOCALPLAYERID + " Player " + index);
		if (DiceArray.Count > 1)
		{
			// A home token can only be brought out by a 6 or a 1, so when exactly one of those
			// values is pending it is used without asking.
			if (!Game[LOCALPLAYERID].Player[index].IsActive && GetSixOrOne() != -1)
			{
				Action_DButton_Move(GetSixOrOne());
				return;
			}
			Vector3 position = Game[LOCALPLAYERID].Player[index].transform.position;
			position.y += 0.3f;
			ValueSelectionPanel.transform.position = position;
			int i;
			for (i = 0; i < DiceArray.Count; i++)
			{
				dbuttons[i].gameObject.SetActive(value: true);
				// Each button stays visible but can be pressed only when that die's value is a
				// legal walk for this token.
				if (Game[LOCALPLAYERID].Player[index].IsWalk(DiceArray[i]))
				{
					dbuttons[i].interactable = true;
				}
				else
				{
					dbuttons[i].interactable = false;
				}
				dbuttons[i].onClick.RemoveAllListeners();
				// Copies the die into a per-iteration local, so each listener moves by its own
				// value instead of the last one.
				ObscuredInt buttonValue = DiceArray[i];
				dbuttons[i].GetComponentInChildren<Text>().text = buttonValue.ToString();
				dbuttons[i].onClick.AddListener(delegate
				{
					Action_DButton_Move(buttonValue);
				});
			}
			for (; i < 3; i++)
			{
				dbuttons[i].gameObject.SetActive(value: false);
			}
			// The adjustment runs one frame later, after SetActive below, so the popup is active
			// when its handles are measured.
			StartCoroutine(WaitForOnFrame(delegate
			{
				AdjustValueContainerPopup();
			}));
			ValueSelectionPanel.SetActive(value: true);
		}
		else
		{
			if (DiceArray.Count != 1)
			{
				return;
			}
			ObscuredInt Dvalues = DiceArray[0];
			DeactivateTokensOfPlayer(LOCALPLAYERID);
			// All six callbacks run in this order when the server acknowledges the move: hide the
			// matching history image, hide the buttons, remove the die, hide Skip, animate the
			// token, then hide the rest of the history.
			DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), index.ToString(), Dvalues.ToString(), Json.Serialize(DiceArray), delegate
			{
				CloseReminingDice(Dvalues, LOCALPLAYERID);
			}, delegate
			{
				DisableDiceSelectionButton();
			}, delegate
			{
				RemoveDice(Dvalues);
			}, delegate
			{
				SkipButton.gameObject.SetActive(value: false);
			}, delegate
			{
				StartCoroutine(MovePlayerAuto(index, Dvalues, LOCALPLAYERID));
			}, delegate
			{
				DisableDiceHistory();
			});
		}
	}

	/// <summary>
	/// Runs the action one frame after the coroutine starts.
	/// </summary>
	public IEnumerator WaitForOnFrame(Action action)
	{
		yield return null;
		action();
	}

	public void DisableDiceHistory()
	{
		for (int i = 0; i < 3; i++)
		{
			UIPlayer[LOCALPLAYERID].imgDiceHistory[i].enabled = false;
		}
	}

	/// <summary>
	/// Hides the first visible history image whose sprite name, parsed as an integer, equals the
	/// value. For example, history 6 and 3 with value 3 hides the 3 only. The sprite names must be
	/// plain numbers.
	/// </summary>
	private void CloseReminingDice(int values, int playerid)
	{
		for (int i = 0; i < 3; i++)
		{
			if (UIPlayer[playerid].imgDiceHistory[i].enabled && int.Parse(UIPlayer[playerid].imgDiceHistory[i].sprite.name) == values)
			{
				UIPlayer[playerid].imgDiceHistory[i].enabled = false;
				break;
			}
		}
	}

	/// <summary>
	/// Same match for the local seat, but it reports whether an image was hidden. Callers use it as
	/// a guard so each die is spent once.
	/// </summary>
	private bool CloseForMe(int values)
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
	/// Hides the popup and the first DiceArray.Count value buttons.
	/// </summary>
	public void DisableDiceSelectionButton()
	{
		ValueSelectionPanel.SetActive(value: false);
		for (int i = 0; i < DiceArray.Count; i++)
		{
			dbuttons[i].gameObject.SetActive(value: false);
		}
	}

	/// <summary>
	/// Spends one pending die on the token chosen in Action_MovePlayer. The die must be in
	/// DiceArray and still shown in the history, otherwise nothing happens.
	/// </summary>
	public void Action_DButton_Move(ObscuredInt values)
	{
		if (DiceArray.Contains(values) && CloseForMe(values))
		{
			DeactivateTokensOfPlayer(LOCALPLAYERID);
			DisableDiceSelectionButton();
			// On the server's acknowledgement the token walks, the die is removed, and 1.5 s later
			// SkipCheck highlights tokens for the dice still left.
			DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), UIActivatedPlayer.ToString(), values.ToString(), Json.Serialize(DiceArray), delegate
			{
				StartCoroutine(MovePlayerAuto(UIActivatedPlayer, values, LOCALPLAYERID));
			}, delegate
			{
				RemoveDice(values);
			}, delegate
			{
				StartCoroutine(DoActionAfterSomeTime(delegate
				{
					SkipCheck();
				}, 1.5f));
			});
		}
	}

	public IEnumerator DoActionAfterSomeTime(Action action, float time)
	{
		yield return new WaitForSeconds(time);
		action();
	}

	/// <summary>
	/// Test emit whose reply is logged when its status is 1.
	/// </summary>
	[ContextMenu("knock_knock")]
	public void knock_knock()
	{
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"test",
				"Hello"
			}
		};
		socket.Emit("knock_knock", new JSONObject(data), delegate(JSONObject obj)
		{
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				Debug.Log(obj[0].GetField("test").ToString());
			}
		});
	}

	/// <summary>
	/// With lives left, one life is taken. At zero lives the seat is removed from the board.
	/// StopAllCoroutines stops every coroutine on this behaviour, including the timer, ping and
	/// internet checks; the ping and internet checks are then started again.
	/// </summary>
	public void Action_Skip()
	{
		SoundManager.Instance.PlayTapSound();
		// A skip is ignored while a token walk is animating.
		if (MoveInProgress)
		{
			return;
		}
		// Removes the highlight from every token of the seat whose turn it is.
		for (int i = 0; i < 4; i++)
		{
			Game[CurrentTurn].Player[i].DeActiveMe();
		}
		// Starting from MAXLIFE 3, three skips take a life each (3 to 2 to 1 to 0) and the fourth
		// removes the seat.
		if (Game[CurrentTurn].Life > 0)
		{
			Game[CurrentTurn].Life--;
			UIPlayer[CurrentTurn].SetLife(Game[CurrentTurn].Life);
			DiceArray.Clear();
			GameDefaults.MyLog("Action_Skip Clear 0");
			SpecialMove = 0;
			DiceValue = 0;
			StopAllCoroutines();
		}
		else
		{
			// Each token is hidden and, if it stood on a cell, removed from that cell's list and
			// parked under TopUI so the cell's layout no longer counts it.
			Game[CurrentTurn].ISAvailable = false;
			for (int j = 0; j < 4; j++)
			{
				Game[CurrentTurn].Player[j].gameObject.SetActive(value: false);
				int index = Game[CurrentTurn].Player[j].Index;
				if (index >= 0)
				{
					Game[CurrentTurn].Way[index].Players.Remove(Game[CurrentTurn].Player[j]);
					Game[CurrentTurn].Player[j].transform.SetParent(TopUI);
					SetChild.Instance.SetGridChild(Game[CurrentTurn].Way[index]);
				}
			}
			UIPlayer[CurrentTurn].LeftImage.gameObject.SetActive(value: true);
			DiceArray.Clear();
			GameDefaults.MyLog("Action_Skip Clear 1");
			SpecialMove = 0;
			DiceValue = 0;
			StopAllCoroutines();
		}
		// Both routines are restarted because StopAllCoroutines above ended them.
		pingRoutine = StartCoroutine(PingRoutine());
		internetRoutine = StartCoroutine(CheckInternetRoutine());
	}

	/// <summary>
	/// Values above 6 are ignored. A home token that may walk is only placed on tile 0. An active
	/// token has its Index advanced first and then walks from its old tile, so Index 10 with a 4
	/// becomes 14 and the walk covers tiles 10 to 14.
	/// </summary>
	private IEnumerator MovePlayerAuto(int index, ObscuredInt dvalue, int playerpos)
	{
		if (dvalue > 6)
		{
			yield break;
		}
		GameDefaults.MyLog("Call Here");
		if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
		{
			Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);
			Vector3 position = Game[playerpos].Way[0].transform.position;
			Game[playerpos].Player[index].transform.DOMove(position, 0.3f);
			yield return new WaitForSeconds(0.3f);
			Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);
			SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);
			Game[playerpos].Player[index].IsActive = true;
			Game[playerpos].Player[index].Index = 0;
			yield return new WaitForSeconds(0.1f);
		}
		else if (Game[playerpos].Player[index].IsActive)
		{
			int startid = Game[playerpos].Player[index].Index;
			Game[playerpos].Player[index].Index += dvalue;
			yield return StartCoroutine(MovePlayer(Game[playerpos].Player[index], playerpos, startid, dvalue, playerpos));
		}
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Walks a token one cell at a time from Startid to Startid + Value. It takes the token out of
	/// its start cell and lifts it to TopUI so it moves freely, then adds it to the end cell. A 4
	/// visits five positions in about 0.45 s.
	/// </summary>
	private IEnumerator MovePlayer(Player obj, int Pos, int Startid, ObscuredInt Value, int playerpos)
	{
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
		obj.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		for (int i = Startid; i <= Endid; i++)
		{
			Vector3 localPosition = Ways[i].transform.localPosition;
			localPosition.y += 18f;
			obj.transform.DOLocalMove(localPosition, 0.08f);
			if (i != Endid)
			{
				SoundManager.Instance.PlayPlayerMove();
			}
			yield return new WaitForSeconds(0.09f);
		}
		yield return null;
		Game[playerpos].Way[Endid].Players.Add(obj);
		obj.transform.SetParent(Game[playerpos].Way[Endid].transform);
		SetChild.Instance.SetGridChild(Game[playerpos].Way[Endid]);
		// Tile 56 is the end of the path; reaching it marks the token finished, plays the home
		// effect and raises SpecialMove.
		if (obj.Index == 56)
		{
			UIPlayer[Pos].HomeParticle.Play();
			obj.IsFinished = true;
			SpecialMove++;
			SoundManager.Instance.PlayHome();
			yield return new WaitForSeconds(1f);
		}
		MoveInProgress = false;
	}

	/// <summary>
	/// Counts the tokens of each seat other than expact_player on the cell. The last seat with
	/// exactly one token there is the target, and the list index of its first token is returned.
	/// For example, one token of seat 1 and two of seat 3 with expact_player 0 give seat 1. It
	/// returns -1 when no seat has a lone token.
	/// </summary>
	public int RemoveIndex(GridElement Path, int expact_player)
	{
		int[] tokensPerSeat = new int[4];
		for (int i = 0; i < Path.Players.Count; i++)
		{
			if (Path.Players[i].PlayerID != expact_player)
			{
				tokensPerSeat[Path.Players[i].PlayerID]++;
			}
		}
		int targetPlayer = -1;
		for (int j = 0; j < tokensPerSeat.Length; j++)
		{
			if (tokensPerSeat[j] == 1)
			{
				targetPlayer = j;
			}
		}
		for (int k = 0; k < Path.Players.Count; k++)
		{
			if (Path.Players[k].PlayerID == targetPlayer)
			{
				return k;
			}
		}
		return -1;
	}

	/// <summary>
	/// Highlights every local token that can walk with any pending die. When none can, the pending
	/// dice, the value popup and the local history are cleared.
	/// </summary>
	public void SkipCheck()
	{
		List<int> list = new List<int>();
		for (int i = 0; i < 4; i++)
		{
			for (int j = 0; j < DiceArray.Count; j++)
			{
				if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[j]))
				{
					list.Add(i);
					Game[LOCALPLAYERID].Player[i].ActiveMe();
				}
			}
		}
		if (list.Count == 0)
		{
			DiceArray.Clear();
			GameDefaults.MyLog("SkipCheck Clear");
			ValueSelectionPanel.SetActive(value: false);
			for (int k = 0; k < DiceArray.Count; k++)
			{
				dbuttons[k].gameObject.SetActive(value: false);
				dbuttons[k].interactable = false;
				dbuttons[k].onClick.RemoveAllListeners();
			}
			for (int l = 0; l < 3; l++)
			{
				if (UIPlayer[LOCALPLAYERID].imgDiceHistory[l].enabled)
				{
					UIPlayer[LOCALPLAYERID].imgDiceHistory[l].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Turn countdown. After each second the text shows duration minus the seconds passed, so with
	/// 30 it goes from 30 down to 00 after 31 s. On the local turn, cues play at i 20 and 24, when
	/// 10 and 6 are shown.
	/// </summary>
	private IEnumerator Timer(int id, int duration = 30)
	{
		UIPlayer[id].Timertext.color = TimerColor;
		turnTimer.StartAnimation(UIPlayer[id].profileboard);
		UIPlayer[id].Timertext.text = duration.ToString();
		int i = 0;
		while (i <= duration)
		{
			yield return new WaitForSeconds(1f);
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
			i++;
		}
		// When time runs out on the local turn, the dice, the token highlights, the history and
		// the pending dice are all cleared.
		if (CurrentTurn == LOCALPLAYERID)
		{
			Game[LOCALPLAYERID].Dice.image.raycastTarget = false;
			Game[LOCALPLAYERID].Dice.gameObject.SetActive(value: false);
			DeactivateTokensOfPlayer(LOCALPLAYERID);
			DisableAllPlayerDiceHistory();
			DiceArray.Clear();
		}
		i = 0;
		// Blinks a red 00 ten times at one per second, then hides the timer and the seat's token
		// highlights, about 41 s after the start for a 30 s turn.
		while (i < 10)
		{
			UIPlayer[id].Timertext.text = "00";
			UIPlayer[id].Timertext.color = Color.red;
			yield return new WaitForSeconds(0.5f);
			UIPlayer[id].Timertext.text = "";
			yield return new WaitForSeconds(0.5f);
			i++;
		}
		UIPlayer[id].hideTimer();
		for (int k = 0; k < 4; k++)
		{
			Game[id].Player[k].DeActiveMe();
		}
		yield return null;
	}

	private void SetPlayer()
	{
		if (TitleScreen.NoOfPlayer != 4)
		{
			for (int i = 0; i < 4; i++)
			{
				Game[1].Player[i].gameObject.SetActive(value: false);
				Game[3].Player[i].gameObject.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Rotates the color list left by MYCOLORID, so 2 turns [c0,c1,c2,c3] into [c2,c3,c0,c1] and UI
	/// entry 0 gets c2. It then turns the board 90 degrees per color id.
	/// </summary>
	private void SetColors()
	{
		MYCOLORID = TitleScreen.LocalColor;
		// This is the same list object as playerscolors, so the rotation is permanent and repeats
		// on every call.
		List<PlayerColor> list = playerscolors;
		for (int i = 0; i < MYCOLORID; i++)
		{
			PlayerColor item = list[0];
			list.RemoveAt(0);
			list.Add(item);
		}
		for (int j = 0; j < 4; j++)
		{
			for (int k = 0; k < 4; k++)
			{
				playerImages[j].image[k].sprite = list[j].PlayerCoucki;
			}
			UIPlayer[j].profilebg.sprite = list[j].PlayerBG;
			UIPlayer[j].Scorebg.sprite = list[j].PlayerTimerBg;
			UIPlayer[j].profilering.sprite = list[j].PlayerRing;
			UIPlayer[j].profileboard.sprite = list[j].PlayerBoard;
			UIPlayer[j].DiceAni = list[j].DiceAni;
			UIPlayer[j].DiceVal = list[j].DiceVal;
			UIPlayer[j].DiceImage.sprite = list[j].DiceDefault;
			UIPlayer[j].DefaultDiceSprite = list[j].DiceDefault;
			UIPlayer[j].txtPlayerName.color = list[j].Playernamecolor;
		}
		UIPlayer[0].DiceImage.sprite = list[0].DiceDefault;
		UIPlayer[0].DefaultDiceSprite = list[0].DiceDefault;
		for (int l = 0; l < 4; l++)
		{
			Dice[l].image.sprite = list[l].DiceDefault;
		}
		if (MYCOLORID == 0)
		{
			GameBoard.transform.eulerAngles = new Vector3(0f, 0f, 0f);
		}
		else if (MYCOLORID == 1)
		{
			GameBoard.transform.eulerAngles = new Vector3(0f, 0f, 90f);
		}
		else if (MYCOLORID == 2)
		{
			GameBoard.transform.eulerAngles = new Vector3(0f, 0f, 180f);
		}
		else if (MYCOLORID == 3)
		{
			GameBoard.transform.eulerAngles = new Vector3(0f, 0f, 270f);
		}
	}

	/// <summary>
	/// Rotates Game, UIPlayer and joinProfiles right by LOCALPLAYERID, so the element first at
	/// index 0 ends up at LOCALPLAYERID; with 1, [A,B,C,D] becomes [D,A,B,C]. It then numbers
	/// tokens by seat, rebinds the dice buttons, applies the seat count and places tokens from the
	/// snapshot.
	/// </summary>
	public void SetMySeat()
	{
		GameDefaults.MyLog("Seat call");
		for (int i = 0; i < LOCALPLAYERID; i++)
		{
			GameElements lastGame = Game[Game.Count - 1];
			Game.RemoveAt(Game.Count - 1);
			Game.Insert(0, lastGame);
			PlayerUI lastUI = UIPlayer[UIPlayer.Count - 1];
			UIPlayer.RemoveAt(UIPlayer.Count - 1);
			UIPlayer.Insert(0, lastUI);
			JoinProfile lastProfile = joinProfiles[joinProfiles.Count - 1];
			joinProfiles.RemoveAt(joinProfiles.Count - 1);
			joinProfiles.Insert(0, lastProfile);
		}
		for (int j = 0; j < 4; j++)
		{
			for (int k = 0; k < 4; k++)
			{
				Game[j].Player[k].PlayerID = j;
			}
		}
		// The timer text briefly shows the seat number until a Timer overwrites it. Each dice
		// button is rebound with its 1-based seat number, as DiceThrow expects.
		for (int l = 0; l < UIPlayer.Count; l++)
		{
			UIPlayer[l].Timertext.text = l.ToString();
			Game[l].Dice.onClick.RemoveAllListeners();
			int diceNumber = l + 1;
			Game[l].Dice.onClick.AddListener(delegate
			{
				DiceThrow(diceNumber);
			});
		}
		// Four seats are all available; three use seats 0 to 2; any other count uses only seats 0
		// and 2.
		if (TitleScreen.NoOfPlayer == 4)
		{
			for (int m = 0; m < 4; m++)
			{
				Game[m].ISAvailable = true;
			}
		}
		else if (TitleScreen.NoOfPlayer == 3)
		{
			Game[0].ISAvailable = true;
			Game[1].ISAvailable = true;
			Game[2].ISAvailable = true;
			UIPlayer[3].Parent.SetActive(value: false);
			for (int n = 0; n < 4; n++)
			{
				Game[3].Player[n].gameObject.SetActive(value: false);
			}
			// Shows the lobby profiles of the first three seats.
			for (int p = 0; p < joinProfiles.Count - 1; p++)
			{
				joinProfiles[p].Parent.SetActive(value: true);
			}
			joinProfiles[3].Parent.SetActive(value: false);
		}
		else
		{
			Game[0].ISAvailable = true;
			Game[2].ISAvailable = true;
			UIPlayer[1].Parent.SetActive(value: false);
			UIPlayer[3].Parent.SetActive(value: false);
			for (int q = 0; q < 4; q++)
			{
				Game[1].Player[q].gameObject.SetActive(value: false);
				Game[3].Player[q].gameObject.SetActive(value: false);
			}
			joinProfiles[0].Parent.SetActive(value: true);
			joinProfiles[2].Parent.SetActive(value: true);
			joinProfiles[1].Parent.SetActive(value: false);
			joinProfiles[3].Parent.SetActive(value: false);
		}
		// The testing dice buttons take the faces of UI entry 0.
		for (int d = 0; d < dicebuttons.Count; d++)
		{
			dicebuttons[d].image.sprite = UIPlayer[0].DiceVal[d];
		}
		for (int user = 0; user < 4; user++)
		{
			if (!rootObject.table.users[user].is_active)
			{
				continue;
			}
			for (int token = 0; token < rootObject.table.users[user].tokens.Count; token++)
			{
				// Tile -1 means at home and 56 means finished. Tokens are parented to their cell
				// here but not added to its Players list; InBetWeen does that.
				int tile = rootObject.table.users[user].tokens[token];
				if (tile != -1 && tile != 56)
				{
					Game[user].Player[token].IsActive = true;
					Game[user].Player[token].Index = tile;
					Game[user].Player[token].transform.SetParent(Game[user].Way[tile].transform);
					SetChild.Instance.SetGridChild(Game[user].Way[tile]);
				}
				else if (tile == 56)
				{
					Game[user].Player[token].IsActive = true;
					Game[user].Player[token].Index = tile;
					Game[user].Player[token].transform.SetParent(Game[user].Way[tile].transform);
					SetChild.Instance.SetGridChild(Game[user].Way[tile]);
					Game[user].Player[token].IsFinished = true;
				}
			}
		}
	}

	/// <summary>
	/// Makes the board match the snapshot. For each active seat that has not left, every token
	/// leaves its old cell list, joins the list of its new tile or goes home, and the seat's life
	/// count is shown. Every other seat has its tokens, dice and HUD hidden.
	/// </summary>
	private void InBetWeen()
	{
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
						Game[i].Player[j].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 138f);
					}
				}
				UIPlayer[i].SetLife(rootObject.table.users[i].life);
				continue;
			}
			for (int k = 0; k < 4; k++)
			{
				Game[i].Player[k].gameObject.SetActive(value: false);
			}
			Game[i].Dice.gameObject.SetActive(value: false);
			UIPlayer[i].Parent.SetActive(value: false);
		}
		for (int l = 0; l < rootObject.table.users.Count; l++)
		{
			// A seat that left, is done and has not finished its fourth token is shown as out and
			// made unavailable.
			if (rootObject.table.users[l].is_left && rootObject.table.users[l].is_done && rootObject.table.users[l].tokens[3] < 56)
			{
				UIPlayer[l].LeftImage.gameObject.SetActive(value: true);
				Game[l].ISAvailable = false;
				UIPlayer[l].Timertext.text = "";
				Game[l].Dice.gameObject.SetActive(value: false);
			}
			else if (rootObject.table.users[l].rank > 0 && rootObject.table.users[l].rank < 4)
			{
				Game[l].ISWin = true;
				UIPlayer[l].LeftImage.transform.localScale = Vector3.one;
				UIPlayer[l].LeftImage.gameObject.SetActive(value: true);
				UIPlayer[l].Timertext.text = "";
				Game[l].Dice.gameObject.SetActive(value: false);
				if (rootObject.table.users[l].rank < 4)
				{
					UIPlayer[l].LeftImage.sprite = WinnerSprite[rootObject.table.users[l].rank - 1];
				}
			}
		}
	}

	/// <summary>
	/// A checkpoint or empty cell never allows a capture. Otherwise a capture is possible when some
	/// other seat has exactly one token there, so a pair of one seat's tokens is safe.
	/// </summary>
	public bool IsCanKill(int playerid, GridElement Way)
	{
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
		for (int j = 0; j < tokensPerSeat.Length; j++)
		{
			if (tokensPerSeat[j] == 1)
			{
				GameDefaults.MyLog("Found " + j);
				return true;
			}
		}
		return false;
	}

	private IEnumerator MovePlayerOnPath(GameObject gob, List<Transform> paths, float totalsec)
	{
		float elaspsedtime = 0f;
		while (elaspsedtime < totalsec)
		{
			elaspsedtime += Time.deltaTime;
			yield return null;
		}
	}

	/// <summary>
	/// Downloads a picture and sets it only when no error was reported. Any exception while reading
	/// the texture is ignored, and the request is disposed in every case.
	/// </summary>
	private IEnumerator LoadProfilePic(string url, RawImage rawImage)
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
		catch (Exception)
		{
		}
		www.Dispose();
		yield return null;
	}

	/// <summary>
	/// Leaves the table through Action_Exit_Yes and loads scene 1.
	/// </summary>
	public void Action_Back()
	{
		Action_Exit_Yes();
		SoundManager.Instance.PlayTapSound();
		SceneManager.LoadScene(1);
	}

	/// <summary>
	/// Subscribing here and unsubscribing in OnDisable keeps the socket handlers bound only while
	/// this component is enabled.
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
	/// Returns the text between the first pair of separators, so with the default quote character a
	/// quoted JSON value such as "abc" gives abc.
	/// </summary>
	private string JsonToString(string target, string s = "\"")
	{
		return Regex.Split(target, s)[1];
	}

	/// <summary>
	/// On every socket connect the player's session is re-announced through Join.
	/// </summary>
	public void connect(SocketIOEvent e)
	{
		GameDefaults.MyLog("connect " + e.name + " " + e.data);
		GameDefaults.MyLog(socket.sid);
		Join();
	}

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
	/// Handles a departure for this room: the seat becomes unavailable, its tokens leave their
	/// cells and the HUD marks it as out. When the departed seat is the local player, the client
	/// goes back to scene 1.
	/// </summary>
	private void OnplayerLeft(SocketIOEvent e)
	{
		GameDefaults.MyLog("OnplayerLeft " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			LogInfo.text = LogInfo.text + "\nOnplayerLeft " + e.data.ToString();
			int position = int.Parse(e.data.GetField("position").ToString());
			GameDefaults.MyLog("leftPalyerPos : " + position);
			Game[position].ISAvailable = false;
			for (int i = 0; i < 4; i++)
			{
				Game[position].Player[i].gameObject.SetActive(value: false);
				int index = Game[position].Player[i].Index;
				if (index >= 0)
				{
					Game[position].Way[index].Players.Remove(Game[position].Player[i]);
					Game[position].Player[i].transform.SetParent(TopUI);
					SetChild.Instance.SetGridChild(Game[position].Way[index]);
				}
			}
			rootObject.table.users[position].is_left = true;
			UIPlayer[position].LeftImage.gameObject.SetActive(value: true);
			Game[position].Dice.gameObject.SetActive(value: false);
			UIPlayer[position].Parent.SetActive(value: false);
			joinProfiles[position].txtname.text = "";
			if (position == LOCALPLAYERID)
			{
				ToastMessage.Instance.showToastOnUiThread("You loss your all life");
				OBTATIAHud.Instance.ShowHud("Loading...");
				SceneManager.LoadScene(1);
			}
			else
			{
				ToastMessage.Instance.showToastOnUiThread(rootObject.table.users[position].name + " Left the game");
			}
		}
	}

	/// <summary>
	/// Fills a lobby seat when someone joins: it records the name and picture in the snapshot and
	/// the UI, marks the seat active and shows its tokens.
	/// </summary>
	private void OnplayerJoin(SocketIOEvent e)
	{
		GameDefaults.MyLog("OnplayerJoin " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			LogInfo.text = LogInfo.text + "\nOnplayerJoin " + e.data.ToString();
			int position = int.Parse(e.data.GetField("position").ToString());
			UIPlayer[position].Parent.SetActive(value: true);
			UIPlayer[position].txtPlayerName.text = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());
			if (e.data.HasField("profile"))
			{
				StartCoroutine(LoadProfilePic(ExtensionMethods.JsonToString(e.data.GetField("profile").ToString()), UIPlayer[position].ProfilePic));
				StartCoroutine(LoadProfilePic(ExtensionMethods.JsonToString(e.data.GetField("profile").ToString()), joinProfiles[position].profilepic));
				rootObject.table.users[position].profile_pic = ExtensionMethods.JsonToString(e.data.GetField("profile").ToString());
			}
			joinProfiles[position].txtname.text = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());
			rootObject.table.users[position].name = ExtensionMethods.JsonToString(e.data.GetField("name").ToString());
			rootObject.table.users[position].is_active = true;
			for (int i = 0; i < 4; i++)
			{
				if (!Game[position].Player[i].gameObject.activeSelf)
				{
					Game[position].Player[i].gameObject.SetActive(value: true);
				}
			}
			ToastMessage.Instance.showToastOnUiThread(rootObject.table.users[position].name + " Join the game");
		}
	}

	/// <summary>
	/// Starts the match: it stops the lobby countdown, replaces the snapshot with the event data
	/// and syncs the board. The event's position is the first turn, and that seat's 30 s timer
	/// starts.
	/// </summary>
	private void OnstartGame(SocketIOEvent e)
	{
		GameDefaults.MyLog("OnstartGame " + e.data.ToString());
		string room = ExtensionMethods.JsonToString(e.data.GetField("room").ToString());
		GameDefaults.MyLog(room);
		if (room == rootObject.table.room)
		{
			if (Waiting != null)
			{
				StopCoroutine(Waiting);
			}
			JoinWaitScreen.SetActive(value: false);
			LogInfo.text = LogInfo.text + "\nOnstartGame " + e.data.ToString();
			ToastMessage.Instance.showToastOnUiThread("Start the game");
			rootObject = JsonUtility.FromJson<OnlinePlayClasses.RootObject>(e.data.ToString());
			CurrentTurn = rootObject.position;
			InBetWeen();
			OBTATIAHud.Instance.HudHide();
			ShowTurn(CurrentTurn);
			ISGameStarted = true;
			if (CurrentTurn == LOCALPLAYERID)
			{
				// The server's dice value is kept only when the first turn is the local player's.
				DiceValue = rootObject.dice;
				if (GameDefaults.VIBRATION)
				{
					Handheld.Vibrate();
				}
			}
			StartTimer(CurrentTurn);
		}
	}

	/// <summary>
	/// Stops the turn timer if one is running.
	/// </summary>
	public void StopTimer()
	{
		if (coroutine != null)
		{
			StopCoroutine(coroutine);
		}
	}

	/// <summary>
	/// Editor menu action that applies a token list read from a local JSON file through SetTokens.
	/// </summary>
	[ContextMenu("RunTest")]
	public void TestingTokenMech()
	{
		JSONNode json = JSON.Parse(File.ReadAllText("Assets/Temp.json"));
		SetTokens(json);
	}

	/// <summary>
	/// Rebuilds tokensData from the tokens array, with each entry's tiles in token order. It then
	/// places every active seat's tokens by the tile of its user id and hides the seats that are
	/// inactive or have left. Tokens are parented to their cells, while each cell's Players list is
	/// left as it was.
	/// </summary>
	public void SetTokens(JSONNode node)
	{
		tokensData.Clear();
		foreach (JSONNode entry in node["tokens"] as JSONArray)
		{
			TokenData tokenData = new TokenData();
			tokenData.userId = entry["user_id"];
			int tileIndex = 0;
			foreach (JSONNode tileNode in entry["tokens"] as JSONArray)
			{
				// The tiles fill a fixed-size array, so an entry with more tiles than tokenTiles
				// holds cannot be stored.
				tokenData.tokenTiles[tileIndex] = int.Parse(tileNode.ToString());
				tileIndex++;
			}
			tokensData.Add(tokenData);
		}
		for (int i = 0; i < rootObject.table.users.Count; i++)
		{
			UIPlayer[i].txtPlayerName.text = rootObject.table.users[i].name;
		}
		int j;
		for (j = 0; j < 4; j++)
		{
			if (rootObject.table.users[j].is_active && !rootObject.table.users[j].is_left)
			{
				// The seat's tiles are found by its user id, whatever the order of tokensData.
				TokenData foundTokenData = tokensData.Find(x => x.userId.Equals(rootObject.table.users[j].id));
				for (int k = 0; k < foundTokenData.tokenTiles.Length; k++)
				{
					int tile = foundTokenData.tokenTiles[k];
					if (tile != -1 && tile != 56)
					{
						Game[j].Player[k].IsActive = true;
						Game[j].Player[k].Index = tile;
						Game[j].Player[k].transform.SetParent(Game[j].Way[tile].transform);
						SetChild.Instance.SetGridChild(Game[j].Way[tile]);
					}
					else if (tile == 56)
					{
						Game[j].Player[k].IsActive = true;
						Game[j].Player[k].Index = tile;
						Game[j].Player[k].transform.SetParent(Game[j].Way[tile].transform);
						SetChild.Instance.SetGridChild(Game[j].Way[tile]);
						Game[j].Player[k].IsFinished = true;
					}
					else if (tile == -1)
					{
						Game[j].Player[k].transform.SetParent(TopUI);
						Game[j].Player[k].SetMeAsStart();
						Game[j].Player[k].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 138f);
					}
				}
				UIPlayer[j].SetLife(rootObject.table.users[j].life);
				for (int l = 0; l < 4; l++)
				{
					Game[j].Player[l].gameObject.SetActive(value: true);
				}
				Game[j].Dice.gameObject.SetActive(value: true);
				UIPlayer[j].Parent.SetActive(value: true);
			}
			else
			{
				for (int m = 0; m < 4; m++)
				{
					Game[j].Player[m].gameObject.SetActive(value: false);
				}
				Game[j].Dice.gameObject.SetActive(value: false);
				UIPlayer[j].Parent.SetActive(value: false);
			}
		}
	}

	/// <summary>
	/// Server asks a seat to roll. The board is resynced, the rolled value is taken out of the
	/// pending dice, the turn timer restarts, and only that seat's history and dice are shown.
	/// </summary>
	private void NewOnMakeDiceRoll(SocketIOEvent e)
	{
		GameDefaults.MyLog("Onmake_diceroll " + e.data.ToString());
		LogInfo.text = LogInfo.text + "\nOnmake_diceroll " + e.data.ToString();
		JSONNode json = JSON.Parse(e.data.ToString());
		if ((string)json["room"] == rootObject.table.room)
		{
			SetTokens(json);
			int position = int.Parse((string)json["position"]);
			CurrentTurn = position;
			ReplaceDiceArray(json["dices_rolled"]);
			DiceValue = int.Parse((string)json["dice"]);
			// Removes the first match of the rolled value, so dices_rolled [6,6,2] with dice 6
			// leaves [6,2]. The value must appear in the list.
			DiceArray.RemoveAt(DiceArray.IndexOf(DiceValue));
			LastTurn = CurrentTurn;
			if (position == LOCALPLAYERID)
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
			StartTimer(position);
			DeactivateAllPlayerToken();
			DisableAllPlayerDiceHistory();
			ShowCurrentPlayerDiceHistory(CurrentTurn);
			ShowTurn(CurrentTurn);
		}
	}

	/// <summary>
	/// Broadcast of a seat's roll, used to play its dice animation.
	/// </summary>
	private void NewOnDiceRolled(SocketIOEvent e)
	{
		JSONNode node = JSON.Parse(e.data.ToString());
		GameDefaults.MyLog("NewOnDiceRolled " + e.data.ToString());
		if ((string)node["room"] == rootObject.table.room)
		{
			int position = int.Parse((string)node["position"]);
			int value = int.Parse((string)node["dice_value"]);
			StartCoroutine(DiceAnimation(position, value));
		}
	}

	/// <summary>
	/// Shows the seat's dice, waits one frame before the punch so the reset scale applies, then
	/// cycles 15 random faces and ends on the rolled face.
	/// </summary>
	private IEnumerator DiceAnimation(int position, int value)
	{
		Game[position].Dice.gameObject.SetActive(value: true);
		Game[position].Dice.transform.localScale = Vector3.one;
		yield return null;
		Game[position].Dice.transform.DOPunchScale(Vector3.one, 0.5f, 1);
		SoundManager.Instance.PlayDiceSound();
		for (int i = 0; i < 15; i++)
		{
			Game[position].Dice.image.sprite = UIPlayer[position].DiceAni[UnityEngine.Random.Range(0, 6)];
			yield return new WaitForSeconds(yieldDelay);
		}
		Game[position].Dice.image.sprite = UIPlayer[position].DiceVal[value - 1];
		Game[position].Dice.transform.localScale = Vector3.one;
	}

	private void Onmake_move(SocketIOEvent e)
	{
		GameDefaults.MyLog("Onmake_move " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			LogInfo.text = LogInfo.text + "\nOnmake_move " + e.data.ToString();
			int position = int.Parse(e.data.GetField("position").ToString());
			if (position == LOCALPLAYERID)
			{
				StartCoroutine(LocalMoveProcess());
			}
			else
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < DiceArray.Count; j++)
					{
						if (Game[position].Player[i].IsWalk(DiceArray[j]))
						{
							Game[position].Player[i].ActivetOfOther();
						}
					}
				}
			}
			StartTimer(position);
		}
	}

	/// <summary>
	/// Server asks a seat to move with its pending dice. The local seat runs LocalMoveProcess; for
	/// another seat, each token that can walk with any pending die is highlighted as theirs. Either
	/// way the timer restarts for that seat.
	/// </summary>
	private void NewOnMakeMove(SocketIOEvent e)
	{
		Debug.Log("New On Make Move DiceArrayCount : " + DiceArray.Count);
		JSONNode node = JSON.Parse(e.data.ToString());
		GameDefaults.MyLog("NewOnMakeMove " + e.data.ToString());
		if ((string)node["room"] == rootObject.table.room)
		{
			ReplaceDiceArray(node["dices_rolled"]);
			Debug.Log("New On Make Move DiceArrayCount : " + DiceArray.Count);
			LogInfo.text = LogInfo.text + "\nOnmake_move " + e.data.ToString();
			int position = int.Parse((string)node["position"]);
			CurrentTurn = position;
			if (position == LOCALPLAYERID)
			{
				StartCoroutine(LocalMoveProcess());
			}
			else
			{
				for (int i = 0; i < 4; i++)
				{
					for (int j = 0; j < DiceArray.Count; j++)
					{
						if (Game[position].Player[i].IsWalk(DiceArray[j]))
						{
							Game[position].Player[i].ActivetOfOther();
						}
					}
				}
			}
			DeactivateOtherPlayerTimerText(CurrentTurn);
			DisableAllPlayerDiceHistory();
			ShowCurrentPlayerDiceHistory(CurrentTurn);
			StartTimer(position);
		}
	}

	/// <summary>
	/// Turns off the warning sound and stops any previous Timer, so only one countdown runs at a
	/// time.
	/// </summary>
	public void StartTimer(int id, int duration = 30)
	{
		Debug.Log("Timer Return ");
		SoundManager.Instance.TimerSoundoff();
		StopTimer();
		coroutine = StartCoroutine(Timer(id, duration));
	}

	private void Onmove_made(SocketIOEvent e)
	{
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			LogInfo.text = LogInfo.text + "\nmove_made " + e.data.ToString();
			int playerIndex = int.Parse(e.data.GetField("player_index").ToString());
			GameDefaults.MyLog("player_index " + playerIndex);
			GameDefaults.MyLog("DiceArray Count " + DiceArray.Count);
			int index = int.Parse(e.data.GetField("token_index").ToString());
			int diceValue = int.Parse(e.data.GetField("dice_value").ToString());
			GameDefaults.MyLog("## token_index " + index + " dice_value " + diceValue);
			StartCoroutine(OtherMovePlayerAuto(index, diceValue, playerIndex));
			for (int i = 0; i < 4; i++)
			{
				Game[playerIndex].Player[i].DeActivetOfOther();
			}
			CloseReminingDice(diceValue, playerIndex);
			if (DiceArray.Count > 0)
			{
				GameDefaults.MyLog("Dice Removed : " + DiceArray.Count);
				DiceArray.Remove(diceValue);
				GameDefaults.MyLog("Remaining Dice Array Count : " + DiceArray.Count);
			}
			if (DiceArray.Count == 0)
			{
				for (int j = 0; j < 3; j++)
				{
					UIPlayer[playerIndex].imgDiceHistory[j].enabled = false;
				}
			}
		}
	}

	/// <summary>
	/// Broadcast of a finished move: the token is animated and the seat's highlights are removed.
	/// </summary>
	private void NewOnMoveMade(SocketIOEvent e)
	{
		JSONNode node = JSON.Parse(e.data.ToString());
		GameDefaults.MyLog("move_made " + e.data.ToString());
		if ((string)node["room"] == rootObject.table.room)
		{
			LogInfo.text = LogInfo.text + "\nmove_made " + e.data.ToString();
			int playerIndex = int.Parse((string)node["player_index"]);
			GameDefaults.MyLog("player_index " + playerIndex);
			GameDefaults.MyLog("DiceArray Count " + DiceArray.Count);
			int index = int.Parse((string)node["token_index"]);
			int diceValue = int.Parse((string)node["dice_value"]);
			GameDefaults.MyLog("## token_index " + index + " dice_value " + diceValue);
			StartCoroutine(OtherMovePlayerAuto(index, diceValue, playerIndex));
			DeactivateTokenForOtherPlayer(playerIndex);
		}
	}

	public void DeactivateTokenForOtherPlayer(int player_index)
	{
		for (int i = 0; i < 4; i++)
		{
			Game[player_index].Player[i].DeActivetOfOther();
		}
	}

	/// <summary>
	/// Moves another seat's token and keeps the snapshot tiles in step. A home token is placed on
	/// tile 0 and its tile set to 0. An active token waits 0.3 s, then has its Index and snapshot
	/// tile advanced by dvalue before it walks.
	/// </summary>
	private IEnumerator OtherMovePlayerAuto(int index, int dvalue, int playerpos)
	{
		GameDefaults.MyLog("############Call Here");
		if (Game[playerpos].Player[index].IsWalk(dvalue) && !Game[playerpos].Player[index].IsActive)
		{
			GameDefaults.MyLog("auto Player Move 1 ");
			Game[playerpos].Player[index].IsActive = true;
			Game[playerpos].Player[index].Index = 0;
			Game[playerpos].Way[0].Players.Add(Game[playerpos].Player[index]);
			Vector3 position = Game[playerpos].Way[0].transform.position;
			Game[playerpos].Player[index].transform.DOMove(position, 0.2f);
			yield return new WaitForSeconds(0.2f);
			Game[playerpos].Player[index].transform.SetParent(Game[playerpos].Way[0].transform);
			SetChild.Instance.SetGridChild(Game[playerpos].Way[0]);
			rootObject.table.users[playerpos].tokens[index] = 0;
		}
		else if (Game[playerpos].Player[index].IsActive)
		{
			GameDefaults.MyLog("auto Player Move 2 ");
			yield return new WaitForSeconds(0.3f);
			int startid = Game[playerpos].Player[index].Index;
			Game[playerpos].Player[index].Index += dvalue;
			rootObject.table.users[playerpos].tokens[index] += dvalue;
			yield return StartCoroutine(OtherMovePlayer(Game[playerpos].Player[index], playerpos, startid, dvalue, playerpos));
		}
	}

	/// <summary>
	/// Same walk as MovePlayer with slightly slower steps, and it also writes the end tile into the
	/// snapshot. MoveInProgress is cleared before the home effect plays.
	/// </summary>
	private IEnumerator OtherMovePlayer(Player obj, int Pos, int Startid, int Value, int playerpos)
	{
		List<GridElement> Ways = Game[Pos].Way;
		MoveInProgress = true;
		int Endid = Startid + Value;
		rootObject.table.users[playerpos].tokens[obj.MyOwnID] = Endid;
		Game[playerpos].Way[Startid].Players.Remove(obj);
		obj.transform.SetParent(TopUI);
		SetChild.Instance.SetGridChild(Game[playerpos].Way[Startid]);
		obj.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
		for (int i = Startid; i <= Endid; i++)
		{
			Vector3 localPosition = Ways[i].transform.localPosition;
			localPosition.y += 18f;
			obj.transform.DOLocalMove(localPosition, 0.1f);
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
		if (obj.Index == 56)
		{
			UIPlayer[Pos].HomeParticle.Play();
			obj.IsFinished = true;
			SpecialMove++;
			SoundManager.Instance.PlayHome();
			yield return new WaitForSeconds(0.5f);
		}
		int index = obj.Index;
		// If the cell at the token's current Index does not list it, for example because Index
		// changed while the walk ran, the token is re-placed on that cell.
		if (!Game[playerpos].Way[index].Players.Contains(obj))
		{
			obj.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
			obj.transform.SetParent(TopUI);
			obj.transform.SetParent(Game[playerpos].Way[index].transform);
			SetChild.Instance.SetGridChild(Game[playerpos].Way[index]);
			GameDefaults.MyLog("Detect Glitch");
		}
		else
		{
			GameDefaults.MyLog("No Glitch");
		}
	}

	/// <summary>
	/// Stores the kill list and animates each dead token back home.
	/// </summary>
	private void Ontoken_killed(SocketIOEvent e)
	{
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			GameDefaults.MyLog("token_killed  ...... " + e.data.ToString());
			kills = JsonUtility.FromJson<OnlinePlayClasses.KillElements>(e.data.ToString());
			GameDefaults.MyLog("dead_tokens" + kills.dead_tokens.Count);
			StartCoroutine(KillToken(kills));
		}
	}

	/// <summary>
	/// A seat has finished with a rank: it is marked as a winner, rank 1 shows WinnerSprite[0], and
	/// its timer and dice are cleared.
	/// </summary>
	private void Oncomplete_turn(SocketIOEvent e)
	{
		GameDefaults.MyLog("Oncomplete_turn " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			int playerPosition = int.Parse(e.data.GetField("player_position").ToString());
			int rank = int.Parse(e.data.GetField("rank").ToString());
			Game[playerPosition].ISWin = true;
			UIPlayer[playerPosition].LeftImage.sprite = WinnerSprite[rank - 1];
			UIPlayer[playerPosition].LeftImage.transform.localScale = Vector3.one;
			UIPlayer[playerPosition].LeftImage.gameObject.SetActive(value: true);
			UIPlayer[playerPosition].Timertext.text = "";
			Game[playerPosition].Dice.gameObject.SetActive(value: false);
			DisableDiceSelectionButton();
		}
	}

	/// <summary>
	/// Shows the result screen with a fixed sample ranking payload.
	/// </summary>
	private void EndGameTest()
	{
		string text = "{\n  \"room\": \"812\",\n  \"game_data\": [\n    {\n      \"player_index\": 0,\n      \"name\": \"sample_player\",\n      \"numeric_id\": 11112,\n      \"rank\": 0,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 1,\n      \"name\": \"Rock\",\n      \"numeric_id\": 11111,\n      \"rank\": 1,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 2,\n      \"name\": \"test1\",\n      \"numeric_id\": 11117,\n      \"rank\": 2,\n      \"amount\": 100\n    },\n    {\n      \"player_index\": 3,\n      \"name\": \"\",\n      \"numeric_id\": \"\",\n      \"rank\": 0,\n      \"amount\": 100\n    }\n  ]\n}";
		gameRanks = JsonUtility.FromJson<OnlinePlayClasses.GameRanks>(text);
		WinLossScreen.Instance.ShowLocalWinnerLosserOnline(gameRanks.game_data, 0, UIPlayer, 3);
	}

	/// <summary>
	/// Stops the timer and sound, and shows the results 0.5 s later with the room's seat count.
	/// </summary>
	private void Onend_game(SocketIOEvent e)
	{
		SoundManager.Instance.TimerSoundoff();
		GameDefaults.MyLog("Onend_game " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			gameRanks = JsonUtility.FromJson<OnlinePlayClasses.GameRanks>(e.data.ToString());
			if (coroutine != null)
			{
				StopCoroutine(coroutine);
			}
			CallBackDelay.Instace.LateCall(0.5f, delegate
			{
				WinLossScreen.Instance.ShowLocalWinnerLosserOnline(gameRanks.game_data, LOCALPLAYERID, UIPlayer, rootObject.table.no_of_players);
			});
		}
	}

	/// <summary>
	/// Shows another seat's emoji at that seat's emoji anchor; the position and index arrive quoted
	/// and are stripped before parsing.
	/// </summary>
	private void Onreceived_emoji(SocketIOEvent e)
	{
		GameDefaults.MyLog("Onreceived_emoji " + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			int position = int.Parse(ExtensionMethods.JsonToString(e.data.GetField("position").ToString()));
			int index = int.Parse(ExtensionMethods.JsonToString(e.data.GetField("emoji_index").ToString()));
			GameDefaults.MyLog("position " + position + "emojiid " + index);
			GameObject emoji = Instantiate(EmojiPrefab);
			emoji.GetComponent<EmojiAnimation>().sprites = Emojis[index].sprites;
			emoji.transform.SetParent(EmojiParent);
			emoji.transform.position = Game[position].EmojiPos.position;
			emoji.transform.localScale = Vector3.one;
			emoji.SetActive(value: true);
		}
	}

	/// <summary>
	/// The value popup is closed before the room check. For this room, the seat loses one life, its
	/// pending dice and history are cleared, and its tokens lose their highlight.
	/// </summary>
	private void Onlife_deduct(SocketIOEvent e)
	{
		DisableDiceSelectionButton();
		GameDefaults.MyLog("Onlife_deduct" + e.data.ToString());
		if (ExtensionMethods.JsonToString(e.data.GetField("room").ToString()) == rootObject.table.room)
		{
			int position = int.Parse(e.data.GetField("position").ToString());
			rootObject.table.users[position].life--;
			UIPlayer[position].SetLife(rootObject.table.users[position].life);
			DiceArray.Clear();
			GameDefaults.MyLog("Onlife_deduct DiceArray Clear");
			for (int i = 0; i < 3; i++)
			{
				UIPlayer[position].imgDiceHistory[i].enabled = false;
			}
			for (int j = 0; j < 4; j++)
			{
				Game[position].Player[j].DeActivetOfOther();
			}
		}
	}

	/// <summary>
	/// Returns the list index of the first token on the cell that belongs to userid, or -1.
	/// </summary>
	private int RemoveIndexOnline(int userid, GridElement way)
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
	/// For each dead token, finds its cell from the token's Index and removes it there. It then
	/// steps it back from its tile to tile 0 at 0.03 s per tile, so tile 20 takes 21 steps or about
	/// 0.63 s, and sends it home. If it is not found on the cell, it is sent home without the
	/// animation.
	/// </summary>
	private IEnumerator KillToken(OnlinePlayClasses.KillElements kill)
	{
		GameDefaults.MyLog("Kill");
		for (int j = 0; j < kill.dead_tokens.Count; j++)
		{
			int user = kill.dead_tokens[j].user;
			int token = kill.dead_tokens[j].token;
			int endid = Game[user].Player[token].Index;
			SoundManager.Instance.PlayPlayerKill();
			GameDefaults.MyLog("Endid " + endid);
			GameDefaults.MyLog("Player Count " + Game[user].Way[endid].Players.Count);
			int removeIndex = RemoveIndexOnline(user, Game[user].Way[endid]);
			if (removeIndex != -1)
			{
				SoundManager.Instance.PlayOhNo();
				SoundManager.Instance.PlayPlayerKill();
				GameDefaults.MyLog("Remove ID" + removeIndex);
				Player P = Game[user].Way[endid].Players[removeIndex];
				Game[user].Way[endid].Players.RemoveAt(removeIndex);
				P.transform.SetParent(TopUI);
				SetChild.Instance.SetGridChild(Game[user].Way[endid]);
				P.GetComponent<RectTransform>().sizeDelta = SetChild.Instance.OnePlayer[0].sizeDelta;
				P.transform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
				for (int i = P.Index; i >= 0; i--)
				{
					P.transform.position = Game[P.PlayerID].Way[i].transform.position;
					yield return new WaitForSeconds(0.03f);
				}
				yield return new WaitForSeconds(0.1f);
				P.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 138f);
				P.SetMeAsStart();
			}
			else
			{
				GameDefaults.MyLog("Kill Not Found");
				Game[user].Player[token].transform.SetParent(TopUI);
				Game[user].Player[token].SetMeAsStart();
				Game[user].Player[token].transform.GetComponent<RectTransform>().sizeDelta = new Vector2(110f, 138f);
			}
		}
	}

	/// <summary>
	/// Decides the local move after the server asks for one, choosing between an automatic move and
	/// highlighting the tokens the player may tap.
	/// </summary>
	private IEnumerator LocalMoveProcess()
	{
		DeactivateTokensOfPlayer(LOCALPLAYERID);
		yield return new WaitForSeconds(0.05f);
		DiceValue = 0;
		int i;
		// With one die: if exactly one token can walk and stays within tile 56 it moves
		// automatically; if several can, they are highlighted, unless all four are at home and the
		// die is a lone 6 or 1, in which case the first one is brought out.
		if (DiceArray.Count == 1)
		{
			List<int> CanMoveCounter = new List<int>();
			int ActivePlayerID = 0;
			for (i = 0; i < Game[LOCALPLAYERID].Player.Count; i++)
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
				// When the only movable token would pass tile 56, nothing further is done here.
				if (Game[LOCALPLAYERID].Player[ActivePlayerID].Index + DiceArray[0] <= 56)
				{
					GameDefaults.MyLog("Dice Array Count " + DiceArray.Count);
					yield return new WaitForSeconds(0.5f);
					ObscuredInt DValue = DiceArray[0];
					GameDefaults.MyLog("Dice Array Count " + DiceArray.Count);
					// A token at home spends its die only if the die is still shown in the
					// history.
					if (Game[LOCALPLAYERID].Player[ActivePlayerID].Index == -1)
					{
						if (!CloseForMe(DValue))
						{
							yield break;
						}
						DeactivateTokensOfPlayer(LOCALPLAYERID);
						DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), ActivePlayerID.ToString(), DValue.ToString(), Json.Serialize(DiceArray), delegate
						{
							RemoveDice(DValue);
						}, delegate
						{
							StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, LOCALPLAYERID));
						});
					}
					else
					{
						DeactivateTokensOfPlayer(LOCALPLAYERID);
						DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), ActivePlayerID.ToString(), DValue.ToString(), Json.Serialize(DiceArray), delegate
						{
							RemoveDice(DValue);
						}, delegate
						{
							StartCoroutine(MovePlayerAuto(ActivePlayerID, DValue, LOCALPLAYERID));
						});
					}
				}
			}
			else
			{
				if (CanMoveCounter.Count <= 1)
				{
					yield break;
				}
				// Counts movable tokens sharing the first one's tile; the result is only logged.
				int PredefineMove = 0;
				for (int k = 0; k < CanMoveCounter.Count; k++)
				{
					if (Game[LOCALPLAYERID].Player[CanMoveCounter[0]].Index == Game[LOCALPLAYERID].Player[CanMoveCounter[k]].Index && Game[LOCALPLAYERID].Player[CanMoveCounter[k]].Index != -1)
					{
						PredefineMove++;
					}
				}
				GameDefaults.MyLog("PredefineMove " + PredefineMove + " Canmove " + CanMoveCounter.Count);
				int EmptyCounter = 0;
				for (int j = 0; j < 4; j++)
				{
					if (Game[LOCALPLAYERID].Player[j].Index == -1)
					{
						EmptyCounter++;
					}
				}
				if (CanMoveCounter.Count == 4 && EmptyCounter == 4 && (GetSixOrOne() == 1 || GetSixOrOne() == 6))
				{
					ObscuredInt values = GetSixOrOne();
					if (!CloseForMe(values))
					{
						yield break;
					}
					DeactivateTokensOfPlayer(LOCALPLAYERID);
					DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), CanMoveCounter[0].ToString(), values.ToString(), Json.Serialize(DiceArray), delegate
					{
						StartCoroutine(MovePlayerAuto(CanMoveCounter[0], values, LOCALPLAYERID));
					}, delegate
					{
						RemoveDice(values);
					});
				}
				else
				{
					ActivateTokensOfPlayer(LOCALPLAYERID, CanMoveCounter);
				}
			}
			yield break;
		}
		// With several dice, each token counts once if any pending die lets it walk. The same
		// all-at-home rule with a lone 6 or 1 brings out the first token; otherwise the movable
		// tokens are highlighted.
		List<int> CanMoveCounter2 = new List<int>();
		for (i = 0; i < Game[LOCALPLAYERID].Player.Count; i++)
		{
			for (int n = 0; n < DiceArray.Count; n++)
			{
				if (Game[LOCALPLAYERID].Player[i].IsWalk(DiceArray[n]))
				{
					CanMoveCounter2.Add(i);
				}
			}
		}
		int EmptyCounter2 = 0;
		for (int m = 0; m < 4; m++)
		{
			if (Game[LOCALPLAYERID].Player[m].Index == -1)
			{
				EmptyCounter2++;
			}
		}
		CanMoveCounter2 = CanMoveCounter2.Distinct().ToList();
		GameDefaults.MyLog("CanMoveCounter: " + CanMoveCounter2.Count);
		if (CanMoveCounter2.Count <= 0)
		{
			yield break;
		}
		if (CanMoveCounter2.Count == 4 && EmptyCounter2 == 4 && (GetSixOrOne() == 1 || GetSixOrOne() == 6))
		{
			int values = GetSixOrOne();
			if (!CloseForMe(values))
			{
				yield break;
			}
			DeactivateTokensOfPlayer(LOCALPLAYERID);
			DoAutoMoveAfterCallback(rootObject.table.room, LOCALPLAYERID.ToString(), CanMoveCounter2[0].ToString(), values.ToString(), Json.Serialize(DiceArray), delegate
			{
				StartCoroutine(MovePlayerAuto(CanMoveCounter2[0], values, LOCALPLAYERID));
			}, delegate
			{
				RemoveDice(values);
			});
		}
		else
		{
			ActivateTokensOfPlayer(LOCALPLAYERID, CanMoveCounter2);
		}
	}

	public void DeactivateTokensOfPlayer(int indexOfPlayer)
	{
		for (int i = 0; i < 4; i++)
		{
			Game[indexOfPlayer].Player[i].DeActiveMe();
		}
	}

	public void DisableTokensOfPlayer(int indexOfPlayer)
	{
		for (int i = 0; i < 4; i++)
		{
			Game[indexOfPlayer].Player[i].DisableToken();
		}
	}

	public void ActivateTokensOfPlayer(int indexOfPlayer, List<int> tokenIndexes)
	{
		for (int i = 0; i < tokenIndexes.Count; i++)
		{
			Game[indexOfPlayer].Player[tokenIndexes[i]].ActiveMe();
		}
	}

	/// <summary>
	/// Sends a move with the dice that are pending before this move and stops the local timer at
	/// once. The success actions run in the given order only when the server acknowledges, so
	/// DiceArray still holds the spent die until a RemoveDice action runs. For example, [6,3] is
	/// sent as [6,3].
	/// </summary>
	public void DoAutoMoveAfterCallback(string roomNo, string playerIndex, string tokenIndex, string diceValue, string serializedDiceArray, params Action[] doActionOnSuccess)
	{
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"room",
				roomNo
			},
			{
				"player_index",
				playerIndex
			},
			{
				"token_index",
				tokenIndex
			},
			{
				"dice_value",
				diceValue
			},
			{
				"pending_dices",
				serializedDiceArray
			}
		};
		socket.Emit("move_made", new JSONObject(data), delegate
		{
			for (int j = 0; j < doActionOnSuccess.Length; j++)
			{
				doActionOnSuccess[j]();
			}
		});
		StopTimer();
	}

	public void Action_Open_Exit()
	{
		SoundManager.Instance.PlayTapSound();
		ExitUI.SetActive(value: true);
	}

	public void Action_Close_Exit()
	{
		SoundManager.Instance.PlayTapSound();
		ExitUI.SetActive(value: false);
	}

	/// <summary>
	/// Sends leaveTable and returns to scene 1 without waiting for the reply.
	/// </summary>
	public void Action_Exit_Yes()
	{
		SoundManager.Instance.PlayTapSound();
		socket.Emit("leaveTable", new JSONObject(new Dictionary<string, string>
		{
			{
				"token",
				GameDefaults.AUTH_KEY
			},
			{
				"room",
				rootObject.table.room
			}
		}), delegate(JSONObject obj)
		{
			GameDefaults.MyLog("Room Quit " + rootObject.table.room + " " + obj[0].ToString());
		});
		OBTATIAHud.Instance.ShowHud("Loading...");
		SceneManager.LoadScene(1);
	}

	/// <summary>
	/// Returns 6 or 1 only when exactly one of them is pending: [6,4] gives 6, [1,2] gives 1, and
	/// [6,1] or [3,4] gives -1.
	/// </summary>
	private int GetSixOrOne()
	{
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

	/// <summary>
	/// Forces the next GiveDiceVal result to val until OnLineDice resets the flag.
	/// </summary>
	public void Action_TestingDice(int val)
	{
		TestingDice = true;
		ExpactedDice = val;
	}

	public void Action_Emoji_Open()
	{
		SoundManager.Instance.PlayTapSound();
		EmojiUI.SetActive(value: true);
		CallBackDelay.Instace.LateCall(3f, delegate
		{
		});
	}

	/// <summary>
	/// Removes the first matching die, so [6,6,2] minus 6 gives [6,2]; a value that is not pending
	/// is ignored.
	/// </summary>
	public void RemoveDice(int diceValue)
	{
		if (DiceArray.Count > 0)
		{
			int index = DiceArray.IndexOf(diceValue);
			if (index >= 0)
			{
				DiceArray.RemoveAt(index);
			}
		}
	}

	public void Action_Emoji_Close()
	{
		SoundManager.Instance.PlayTapSound();
		EmojiUI.SetActive(value: false);
	}

	/// <summary>
	/// Sends the emoji and shows it at the local seat at once, without waiting for the reply.
	/// </summary>
	public void Action_Emoji_Send(int index)
	{
		SoundManager.Instance.PlayTapSound();
		socket.Emit("send_emoji", new JSONObject(new Dictionary<string, string>
		{
			{
				"room",
				rootObject.table.room
			},
			{
				"position",
				LOCALPLAYERID.ToString()
			},
			{
				"emoji_index",
				index.ToString()
			}
		}), delegate(JSONObject obj)
		{
			GameDefaults.MyLog("send_emoji " + obj.ToString());
		});
		EmojiUI.SetActive(value: false);
		GameObject emoji = Instantiate(EmojiPrefab);
		emoji.GetComponent<EmojiAnimation>().sprites = Emojis[index].sprites;
		emoji.transform.SetParent(EmojiParent);
		emoji.transform.position = Game[LOCALPLAYERID].EmojiPos.position;
		emoji.transform.localScale = Vector3.one;
		emoji.SetActive(value: true);
	}

	/// <summary>
	/// During a game, focus lost for more than 90 s returns to scene 1 when focus comes back; for
	/// example, leaving at 100 s and returning at 200 s gives 100 s and a reload.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		if (ISGameStarted)
		{
			if (!hasFocus)
			{
				ExitTime = Time.realtimeSinceStartup;
			}
			else
			{
				float diff = Time.realtimeSinceStartup - ExitTime;
				GameDefaults.MyLog("diff " + diff);
				if (diff > 90f)
				{
					OBTATIAHud.Instance.ShowHud("Loading...");
					SceneManager.LoadScene(1);
				}
				ExitTime = 0f;
			}
			GameDefaults.MyLog("Connect " + socket.socket.IsAlive);
		}
	}

	/// <summary>
	/// The token list comes back as a tokenList event, which OnTokenListReceived applies.
	/// </summary>
	[ContextMenu("RequestForTokenList")]
	public void RequestForTokenList()
	{
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"room",
				rootObject.table.room
			}
		};
		GameDefaults.MyLog("requestTokens ");
		socket.Emit("requestTokens", new JSONObject(data), delegate
		{
			GameDefaults.MyLog("requestTokens Response ");
		});
	}

	public void OnTokenListReceived(SocketIOEvent e)
	{
		JSONNode node = JSON.Parse(e.data.ToString());
		SetTokens(node);
		GameDefaults.MyLog(node.ToString());
	}

	public void OnKnock_Knock_Room(SocketIOEvent e)
	{
		JSONNode node = JSON.Parse(e.data.ToString());
		GameDefaults.MyLog("OnKnock_Knock_Room :" + node.ToString());
	}

	public void OnKnock_Knock_Global(SocketIOEvent e)
	{
		JSONNode node = JSON.Parse(e.data.ToString());
		GameDefaults.MyLog("OnKnock_Knock_Global :" + node.ToString());
	}

	/// <summary>
	/// Each event bound here has a matching Off in UnSubscribeEvent with the same handler, so the
	/// two must change together.
	/// </summary>
	public void SubscribeEvent()
	{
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

	[ContextMenu("SendGameInBackgroundEmit")]
	private void SendGameInBackgroundEmit()
	{
		socket.Emit("go_in_background", new JSONObject(new Dictionary<string, string>()), delegate
		{
		});
	}

	[ContextMenu("ComeInForground")]
	private void ComeInForground()
	{
		OnApplicationPause(isApplicationPause: false);
	}

	[ContextMenu("GoInBackground")]
	private void GoInBackground()
	{
		OnApplicationPause(isApplicationPause: true);
	}

	/// <summary>
	/// On resume, the ping count is reset, the watch routines restart and wait for the rejoin to
	/// set IsJoinSuccess, and the rejoin runs under a loading HUD. On pause, the server is told,
	/// IsJoinSuccess is cleared and both routines stop.
	/// </summary>
	private void OnApplicationPause(bool isApplicationPause)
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
			return;
		}
		SendGameInBackgroundEmit();
		IsJoinSuccess = false;
		StopCoroutine(pingRoutine);
		StopCoroutine(internetRoutine);
	}

	/// <summary>
	/// Any pong resets the unanswered ping count.
	/// </summary>
	public void OnPongReceived(SocketIOEvent e)
	{
		JSON.Parse(e.data.ToString());
		pingCount = 0;
		Debug.Log("OnPongReceived");
	}

	/// <summary>
	/// Re-announces the session after a connect. If the server reports the player is already at a
	/// table, the game is rejoined; otherwise the client returns to scene 1. A status other than 1
	/// is ignored.
	/// </summary>
	public void Join()
	{
		Dictionary<string, string> data = new Dictionary<string, string>
		{
			{
				"token",
				GameDefaults.AUTH_KEY
			}
		};
		socket.Emit("join", new JSONObject(data), delegate(JSONObject obj)
		{
			if (int.Parse(obj[0].GetField("status").ToString()) == 1)
			{
				if (int.Parse(obj[0].GetField("joined").ToString()) == 1)
				{
					pingCount = 0;
					BackgroundJoinPreviousGame();
					return;
				}
				SceneManager.LoadScene(1);
			}
		});
	}

	/// <summary>
	/// Fires the disconnect event when leaving On and the connect event when leaving Off; the new
	/// status is stored either way.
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
	/// After the first join, each cycle compares unanswered pings with the threshold, waits
	/// waitTime, then sends a ping whose reply resets the count. With pingDropCount 3, a count of 4
	/// switches to Off and a reply that resets it to 0 switches back to On; a count of exactly 3
	/// changes nothing.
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
			socket.Emit("ping", new JSONObject(new Dictionary<string, string>
			{
				{
					"pingCount",
					(pingCount % 1000000007).ToString()
				}
			}), delegate(JSONObject obj)
			{
				JSON.Parse(obj[0].ToString());
				pingCount = 0;
			});
			pingCount++;
			yield return null;
		}
	}

	/// <summary>
	/// Before the join this only records the current IPv6 address. Afterwards, each frame, lost
	/// reachability or a changed address switches to Off and sets pingCount to 1000, so PingRoutine
	/// keeps Off until a ping reply resets it.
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
			string currentIP = IPManager.GetIP(ADDRESSFAM.IPv6);
			if (Application.internetReachability == NetworkReachability.NotReachable || lastIP != currentIP)
			{
				ChangeCurrentInternetStatus(InternetStatus.Off);
				lastIP = currentIP;
				pingCount = 1000;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Mutes all audio while the reconnect HUD is shown; HideLoadingScreen restores it.
	/// </summary>
	public void ShowLoadingScreen()
	{
		AudioListener.volume = 0f;
		OBTATIAHud.Instance.ShowHud("Reconnecting...", true, "Your internet connection is not stable, please make sure that your internet is working while we are trying to reconnect you to the game.");
	}

	public void HideLoadingScreen()
	{
		AudioListener.volume = 1f;
		OBTATIAHud.Instance.HudHide();
	}

	/// <summary>
	/// Stops both watch routines when the object is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		StopCoroutine(pingRoutine);
		StopCoroutine(internetRoutine);
	}
}
