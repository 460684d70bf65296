// The scene builders, one per build index: the engine's part of loading a scene. There are no scene files, so
// each builder creates in code the objects its scene holds, sets their inspector fields and wires their buttons
// as the scene would, then activates them. Missing art is a blank placeholder.
using System.Collections.Generic;
using SocketIO;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static OnlinePlayClasses;

public static class Scenes
{
    // Board cell size in canvas units; the canvas is 1080 x 1920 and the camera shows one unit a pixel.
    const float CellSize = 72f;
    static readonly string[] Colours = { "green", "yellow", "blue", "red" };

    // The roots the running builder created; they wake together when it ends.
    static readonly List<GameObject> roots = new List<GameObject>();

    // Whether the boot scene holds FirstLoad in place of Splash (the start's choice firstload).
    static bool firstLoad;

    public static void Register()
    {
        Engine.Scenes[0] = BuildBoot;
        Engine.Scenes[1] = BuildLobby;
        Engine.Scenes[2] = () => BuildGame(4);
        Engine.Scenes[3] = () => BuildGame(2);
    }

    /// <summary>
    /// Starts a scene directly, as the host does for a scene other than boot: sets the lobby's choices, builds
    /// the boot scene's persistent managers and lets the socket connect, then loads the scene and steps one
    /// frame so that it is built.
    /// </summary>
    public static void StartScene(int scene, params string[] choices)
    {
        Choose(scene, choices);
        Persistent();
        Activate();
        // The socket's connect arrives before the scene, as it does in boot: in a game scene it means a reconnect.
        // The client then shows the server its auth key (with join, as the games do on connect), as the lobby's
        // login would have, so that a rejoin (join_previous sends no key) finds its seat.
        SocketIOComponent socket = Object.FindObjectOfType<SocketIOComponent>();
        socket.Emit("join", new JSONObject(new Dictionary<string, string> { { "token", GameDefaults.AUTH_KEY } }), null);
        Engine.Run(0.1f);
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    /// <summary>
    /// Sets the lobby's choices that TitleScreen's statics hold, from arguments such as room=1234 color=0
    /// public|private players=4 fee=10 tokens=4 token=(auth key) rejoin, and firstload for the boot scene. The
    /// token's user on the server stand-in becomes the signed-in player, as the lobby's sign-in would set it. A
    /// private room's table is opened on the server stand-in, standing in for the lobby's room creation. Tokens
    /// default to 2 for scene 3, else 4.
    /// </summary>
    public static void Choose(int scene, params string[] choices)
    {
        string room = "", token = "player1";
        bool open = false, rejoin = false;
        firstLoad = false;
        int color = 0, players = 4, fee = 10, tokens = scene == 3 ? 2 : 4;
        foreach (string choice in choices)
        {
            string[] kv = choice.Split('=', 2);
            string value = kv.Length > 1 ? kv[1] : "";
            switch (kv[0].ToLowerInvariant())
            {
                case "room": room = value; break;
                case "color": case "colour": color = int.Parse(value); break;
                case "public": open = true; break;
                case "private": open = false; break;
                case "players": players = int.Parse(value); break;
                case "fee": fee = int.Parse(value); break;
                case "tokens": tokens = int.Parse(value); break;
                case "token": token = value; break;
                case "rejoin": rejoin = true; break;
                case "firstload": firstLoad = true; break;
                default: throw new System.ArgumentException("unknown lobby choice: " + choice);
            }
        }
        GameServer server = GameServer.Current ?? (GameServer.Current = new GameServer());
        GameServer.User user = server.UserOf(token);
        GameDefaults.AUTH_KEY = token;
        GameDefaults.USERID = user.id;
        GameDefaults.USERNAME = user.name;
        TitleScreen.AlreadyJoined = rejoin;
        TitleScreen.RoomCode = room;
        TitleScreen.LocalColor = GameDefaults.LASTCOLOR = color;
        TitleScreen.ISRandomJoin = TitleScreen.ISQuickJoin = open;
        TitleScreen.NoOfPlayer = TitleScreen.RandomJoinPlayer = TitleScreen.QuickJoinPlayer = players;
        TitleScreen.RandomJoinAmount = TitleScreen.QuickJoinAmount = fee;
        TitleScreen.QuickTokens = tokens;
        if (!open && room != "")
        {
            if (!server.Tables.ContainsKey(room))
            {
                server.OpenTable(room, fee, players, tokens);
            }
        }
    }

    /// <summary>
    /// The boot scene's persistent managers and the socket with its server stand-in, built unless kept from an
    /// earlier load (each manager keeps itself with DontDestroyOnLoad).
    /// </summary>
    static void Persistent()
    {
        if (GameServer.Current == null)
        {
            GameServer.Current = new GameServer();
        }
        if (SoundManager.Instance == null)
        {
            SoundManager sound = Make<SoundManager>("SoundManager");
            // One source a category and a blank clip a sound, each under its field's name.
            foreach (var f in typeof(SoundManager).GetFields())
            {
                if (f.FieldType == typeof(AudioSource))
                {
                    f.SetValue(sound, sound.gameObject.AddComponent<AudioSource>());
                }
                else if (f.FieldType == typeof(AudioClip))
                {
                    f.SetValue(sound, new AudioClip { name = f.Name });
                }
            }
            sound.BG.clip = sound.TitleBg;
            sound.BG.loop = true;
        }
        if (OBTATIAHud.Instance == null)
        {
            OBTATIAHud hud = Make<OBTATIAHud>("OBTATIAHud");
            hud.gameObject.AddComponent<Canvas>();
            hud.Hud = Hidden(Obj("Hud", hud.transform));
            hud.HudMessage = Label("HudMessage", hud.Hud.transform, "Loading...");
            hud.extraMessage = Label("extraMessage", hud.Hud.transform, "", 0, -120);
            hud.Frontpart = Blank("card front");
            hud.ImageSprite = new List<Sprite>();
            hud.Cards = new List<Image>();
            hud.RandomNos = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                hud.ImageSprite.Add(Blank("card " + i));
                hud.Cards.Add(Img("Card " + i, hud.Hud.transform, hud.Frontpart, -180 + 120 * i, 200));
                hud.RandomNos.Add(i);
            }
        }
        if (PushManager.Instance == null)
        {
            PushManager push = Make<PushManager>("PushManager");
            push.pushdata = Label("pushdata", push.transform);
        }
        if (AdgydeEventManager.instance == null)
        {
            Make<AdgydeEventManager>("AdgydeEventManager").adgydeAppkey = "host-app-key";
        }
        if (Object.FindObjectOfType<SocketIOComponent>() == null)
        {
            // The socket connects to GameServer.Current when it wakes; nothing of its own keeps it, so the
            // scene keeps it as it does its persistent managers.
            SocketIOComponent socket = Make<SocketIOComponent>("SocketIO");
            Object.DontDestroyOnLoad(socket.gameObject);
        }
    }

    // 0: camera, Splash with its loader bar (or FirstLoad, which starts the ads), and the persistent managers. The
    // two never stand together: each loads scene 1 a second after it starts.
    static void BuildBoot()
    {
        roots.Clear();
        MakeCamera();
        Persistent();
        Transform canvas = MakeCanvas();
        Image logo = Img("Logo", canvas, Blank("logo"), 0, 200);
        if (firstLoad)
        {
            Make<FirstLoad>("FirstLoad", canvas).ProImage = logo;
            Activate();
            return;
        }
        Splash splash = Make<Splash>("Splash", canvas);
        splash.Loader = Img("Loader", splash.transform, Blank("loader"), 0, -600);
        splash.Loader.fillAmount = 0f;
        Activate();
    }

    // 1: TitleScreen and the lobby's panels. FirstLoad is no part of it: it loads scene 1 a second after it starts,
    // so in the lobby it would reload the lobby for ever.
    static void BuildLobby()
    {
        roots.Clear();
        MakeCamera();
        Persistent();
        Transform canvas = MakeCanvas();

        TitleScreen title = Make<TitleScreen>("TitleScreen", canvas);
        title.FBPic = Raw("FBPic", title.transform, -400, 850);
        title.txtWallet = Label("txtWallet", title.transform, "0", 400, 850);

        SwipeMenu swipe = Make<SwipeMenu>("SwipeMenu", canvas, 0, 300);
        swipe.spriteEnable = Blank("arrow on");
        swipe.spriteDisable = Blank("arrow off");
        swipe.SpriteActiveDots = Blank("dot on");
        swipe.SpriteDeactiveDots = Blank("dot off");
        swipe.PosLeft = Obj("PosLeft", swipe.transform, -1080, 0).transform;
        swipe.PosCenter = Obj("PosCenter", swipe.transform).transform;
        swipe.PosRight = Obj("PosRight", swipe.transform, 1080, 0).transform;
        swipe.Cards = new List<Transform>();
        swipe.Dots = new List<Image>();
        for (int i = 0; i < 3; i++)
        {
            swipe.Cards.Add(Img("Card " + i, swipe.transform, Blank("card " + i), i == 0 ? 0 : 1080, 0).transform);
            swipe.Dots.Add(Img("Dot " + i, swipe.transform, swipe.SpriteDeactiveDots, -60 + 60 * i, -350));
        }
        swipe.NextButton = MakeButton("Next", swipe.transform, swipe.Action_Next, ">", 460, 0);
        swipe.PrvButton = MakeButton("Prv", swipe.transform, swipe.Action_Prv, "<", -460, 0);

        FBTest fb = Make<FBTest>("FBTest", canvas, 0, -300);
        fb.LoggedInObject = Hidden(Obj("LoggedIn", fb.transform));
        fb.LoggedOutObject = Obj("LoggedOut", fb.transform);
        fb.ProfilePic = Img("ProfilePic", fb.LoggedInObject.transform, null, -200, 0);
        fb.ProfileName = Label("ProfileName", fb.LoggedInObject.transform, "", 0, 0);
        fb.LeaderBoardImage = Blank("leaderboard");
        fb.FacebookImage = Blank("facebook");
        MakeButton("Login", fb.LoggedOutObject.transform, fb.FBLogin, "Login with Facebook");
        fb.LbButton = MakeButton("LeaderBoard", fb.transform, fb.ShowLeaderBoard, null, 300, -120);
        fb.LbButton.image.sprite = fb.LeaderBoardImage;
        MakeButton("Share", fb.transform, fb.Share, "Share", -300, -120);
        MakeButton("Invite", fb.transform, fb.Invite, "Invite", 0, -120);

        PaytmController paytm = Make<PaytmController>("PaytmController", canvas, 0, -600);
        paytm.Statustext = Label("Statustext", paytm.transform, "", 0, 80);
        MakeButton("AddCash", paytm.transform, paytm.Action_OpenPaytm, "Add cash");

        WarningScreen warning = Make<WarningScreen>("WarningScreen", canvas);
        warning.canvas = warning.gameObject.AddComponent<Canvas>();
        warning.title = Label("title", warning.transform, "", 0, 200);
        warning.warningText = Label("warningText", warning.transform);
        MakeButton("Ok", warning.transform, warning.OnOkButtonClick, "OK", 0, -200);
        MakeButton("Close", warning.transform, warning.OnCloseButtonClick, "X", 420, 300);
        Activate();
    }

    // 2 and 3: the board of 4 seats with `tokens` tokens a seat, its panels and screens, and the game's manager
    // (OnLineGameManager with 4 tokens, TwoTokenGame with 2). Both managers have the same inspector fields, which
    // are set here by name, as the inspector does.
    static void BuildGame(int tokens)
    {
        roots.Clear();
        MakeCamera();
        Persistent();
        Transform canvas = MakeCanvas();
        GameObject managerObject = Obj(tokens == 4 ? "OnLineGameManager" : "TwoTokenGame");
        dynamic m = tokens == 4 ? (MonoBehaviour)managerObject.AddComponent<OnLineGameManager>() : managerObject.AddComponent<TwoTokenGame>();

        // The colours, in seat order before SetColors turns them to the local colour.
        List<PlayerColor> palette = new List<PlayerColor>();
        Color[] names = { new Color(0, 0.6f, 0, 1), new Color(0.8f, 0.7f, 0, 1), new Color(0, 0.3f, 0.9f, 1), new Color(0.9f, 0, 0, 1) };
        for (int c = 0; c < 4; c++)
        {
            string colour = Colours[c];
            palette.Add(new PlayerColor
            {
                PlayerCoucki = Blank(colour + " token"), PlayerBG = Blank(colour + " bg"), PlayerTimerBg = Blank(colour + " timer bg"),
                PlayerRing = Blank(colour + " ring"), PlayerBoard = Blank(colour + " board"), DiceVal = DiceFaces(), DiceAni = DiceFaces(),
                DiceDefault = Blank(colour + " dice"), Playernamecolor = names[c]
            });
        }

        // The shared track of 52 cells; seat s starts 13 cells further than seat s - 1. Cells whose place on a
        // seat's way is 0, 8, 13, 21, 26, 34, 39 or 47 are the checkpoints.
        GameObject board = Obj("GameBoard", canvas);
        List<GridElement> track = new List<GridElement>();
        for (int t = 0; t < 52; t++)
        {
            track.Add(Cell("Cell " + t, board.transform, Turn(TrackQuarter(t % 13), t / 13), t % 13 == 0 || t % 13 == 8));
        }
        Transform topUI = Obj("TopUI", canvas).transform;

        List<GameElements> game = new List<GameElements>();
        List<PlayerUI> panels = new List<PlayerUI>();
        List<PlayerImage> images = new List<PlayerImage>();
        List<Button> dice = new List<Button>();
        for (int s = 0; s < 4; s++)
        {
            string colour = Colours[s];
            GameElements seat = new GameElements { Player = new List<Player>(), Way = new List<GridElement>(), Life = 3 };
            // 0..50 on the track, 51..55 the seat's own home column, 56 its own home (the win test counts a seat's
            // tokens on its Way[56]).
            for (int i = 0; i <= 50; i++)
            {
                seat.Way.Add(track[(13 * s + i) % 52]);
            }
            for (int i = 51; i <= 56; i++)
            {
                seat.Way.Add(Cell(colour + " home " + (i - 50), board.transform, Turn(new Vector2(i - 57, 0), s), true));
            }

            // The tokens wait in the seat's yard; Player.Start keeps the yard as their home.
            Transform yard = Obj(colour + " yard", board.transform, Turn(new Vector2(-4.5f, 4.5f), s) * CellSize).transform;
            PlayerImage tokenImages = new PlayerImage { image = new List<Image>() };
            for (int j = 0; j < tokens; j++)
            {
                Vector2 spot = tokens == 4 ? new Vector2(j % 2 == 0 ? -1 : 1, j < 2 ? 1 : -1) : new Vector2(j == 0 ? -1 : 1, 0);
                Image image = Img(colour + " token " + j, yard, palette[s].PlayerCoucki, spot.x * CellSize, spot.y * CellSize);
                ((RectTransform)image.transform).sizeDelta = new Vector2(110, 138);
                Player token = image.gameObject.AddComponent<Player>();
                token.MyOwnID = j;
                token.PlayerID = s;
                token.Index = -1;
                int index = j;
                image.gameObject.AddComponent<Button>().onClick.AddListener(() => m.Action_MovePlayer(index));
                if (tokens == 2)
                {
                    token.Gesture = image.gameObject.AddComponent<Gesture>();
                    token.Gesture.image = Img("Face", image.transform);
                    token.Gesture.gestureSprites = new List<Sprite>();
                    foreach (GestureType g in System.Enum.GetValues(typeof(GestureType)))
                    {
                        token.Gesture.gestureSprites.Add(Blank(g.ToString()));
                    }
                    image.gameObject.AddComponent<CheerAnim>();
                }
                seat.Player.Add(token);
                tokenImages.image.Add(image);
            }
            images.Add(tokenImages);

            // The seat's panel in the board's corner beside its yard; its dice button shows the dice image.
            Vector2 corner = Turn(new Vector2(-1, 1), s);
            PlayerUI ui = Make<PlayerUI>(colour + " panel", canvas, corner.x * 300, corner.y * 760);
            Transform p = ui.transform;
            ui.Parent = ui.gameObject;
            ui.profilebg = Img("profilebg", p);
            ui.profilering = Img("profilering", p);
            ui.profileboard = Img("profileboard", p);
            ui.ProfilePic = Raw("ProfilePic", p);
            ui.Scorebg = Img("Scorebg", p, null, 0, -90);
            ui.Timertext = Label("Timertext", p, "", 0, -90);
            ui.txtPlayerName = Label("txtPlayerName", p, "", 0, 90);
            ui.Health = new List<Image>();
            ui.HealthOn = Blank("life on");
            ui.HealthOff = Blank("life off");
            ui.imgDiceHistory = new List<Image>();
            for (int k = 0; k < 3; k++)
            {
                ui.Health.Add(Img("Health " + k, p, ui.HealthOn, -40 + 40 * k, -130));
                Image history = Img("DiceHistory " + k, p, null, 160 + 50 * k, -60);
                history.enabled = false;
                ui.imgDiceHistory.Add(history);
            }
            ui.DiceVal = palette[s].DiceVal;
            ui.DiceAni = palette[s].DiceAni;
            ui.DefaultDiceSprite = palette[s].DiceDefault;
            int number = s + 1;
            seat.Dice = MakeButton("Dice", p, () => m.DiceThrow(number), null, 170, 0);
            seat.Dice.image.sprite = ui.DefaultDiceSprite;
            ui.DiceImage = seat.Dice.image;
            ui.LeftImage = Img("LeftImage", p);
            ui.LeftImage.gameObject.SetActive(false);
            ui.HomeParticle = Obj("HomeParticle", p).AddComponent<ParticleSystem>();
            seat.EmojiPos = Obj("EmojiPos", p, 0, 160).transform;
            game.Add(seat);
            panels.Add(ui);
            dice.Add(seat.Dice);
        }

        // SetChild's slots: where 1..6 tokens stand on a cell, and their scale there.
        SetChild setChild = Make<SetChild>("SetChild", canvas);
        setChild.OnePlayer = Slots(setChild.transform, 0.65f, 0, 0);
        setChild.TwoPlayer = Slots(setChild.transform, 0.5f, -14, 0, 14, 0);
        setChild.ThreePlayer = Slots(setChild.transform, 0.45f, -16, -10, 16, -10, 0, 14);
        setChild.FourPlayer = Slots(setChild.transform, 0.4f, -18, 18, 18, 18, -18, -18, 18, -18);
        setChild.FivePlayer = Slots(setChild.transform, 0.35f, -20, 20, 20, 20, 0, 0, -20, -20, 20, -20);
        setChild.SixPlayer = Slots(setChild.transform, 0.3f, -20, 20, 0, 20, 20, 20, -20, -20, 0, -20, 20, -20);

        // HintManager reads OnLineGameManager.Instance: scene 2 only.
        if (tokens == 4)
        {
            HintManager hints = Make<HintManager>("HintManager", canvas);
            hints.Lrs = new List<LineRenderer>();
            for (int i = 0; i < 4; i++)
            {
                LineRenderer line = Make<LineRenderer>("Hint " + i, hints.transform);
                line.gameObject.AddComponent<CurvedLineRenderer>();
                line.gameObject.SetActive(false);
                hints.Lrs.Add(line);
            }
        }

        WinLossScreen results = Make<WinLossScreen>("WinLossScreen", canvas);
        results.WinUI = Hidden(Obj("WinUI", results.transform));
        Transform win = results.WinUI.transform;
        results.txtwinuserrank = Label("txtwinuserrank", win, "", 0, 300);
        results.txtwinuseramount = Label("txtwinuseramount", win, "", 0, 200);
        results.txtwinroomcode = Label("txtwinroomcode", win, "", 0, 100);
        results.txtwintotalwin = Label("txtwintotalwin", win, "", -200, -100);
        results.txtwintotalloss = Label("txtwintotalloss", win, "", 200, -100);
        results.WinCoin = Img("WinCoin", win, null, 0, 500);
        results.WinSprite = new List<Sprite> { Blank("1st"), Blank("2nd"), Blank("3rd") };
        results.WinParticle = Obj("WinParticle", win).AddComponent<ParticleSystem>();
        MakeButton("Home", win, () => m.Action_Back(), "Home", 0, -400);
        results.LossUI = Hidden(Obj("LossUI", results.transform));
        Transform loss = results.LossUI.transform;
        results.txtlossroomcode = Label("txtlossroomcode", loss, "", 0, 500);
        results.lossers = new List<LosserUI>();
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Obj("Losser " + i, loss, 0, 300 - 200 * i);
            results.lossers.Add(new LosserUI
            {
                Parent = slot, ProfilePic = Raw("ProfilePic", slot.transform, -300, 0),
                txtName = Label("txtName", slot.transform), txtWinamount = Label("txtWinamount", slot.transform, "", 300, 0)
            });
        }
        MakeButton("Home", loss, () => m.Action_Back(), "Home", 0, -600);

        // The pick of a die when several are pending; the game gives its three buttons their listeners and shows
        // them one by one. They stand beside the panel, not under it: the game reads a button's label with
        // GetComponentInChildren, which finds nothing under a switched-off panel.
        GameObject valuePanel = Hidden(Obj("ValueSelectionPanel", canvas));
        GameObject container = Obj("ValueSelectionContainer", canvas);
        List<Button> valueButtons = new List<Button>();
        for (int i = 0; i < 3; i++)
        {
            valueButtons.Add(MakeButton("DButton " + i, container.transform, null, "", -100 + 100 * i, 0));
            Hidden(valueButtons[i].gameObject);
        }

        GameObject joinWait = Hidden(Obj("JoinWaitScreen", canvas));
        List<JoinProfile> profiles = new List<JoinProfile>();
        for (int i = 0; i < 4; i++)
        {
            GameObject slot = Obj("JoinProfile " + i, joinWait.transform, -390 + 260 * i, 0);
            profiles.Add(new JoinProfile { Parent = slot, profilepic = Raw("profilepic", slot.transform), txtname = Label("txtname", slot.transform, "", 0, -120) });
        }

        GameObject joinFailed = Hidden(Obj("JoinfaliedUI", canvas));
        MakeButton("Back", joinFailed.transform, () => m.Action_Back(), "Back", 0, -200);
        GameObject exit = Hidden(Obj("ExitUI", canvas));
        MakeButton("Yes", exit.transform, () => m.Action_Exit_Yes(), "Yes", -150, -100);
        MakeButton("No", exit.transform, () => m.Action_Close_Exit(), "No", 150, -100);
        MakeButton("ExitButton", canvas, () => m.Action_Open_Exit(), "Exit", -460, 900);

        GameObject emojiUI = Hidden(Obj("EmojiUI", canvas));
        List<Emoji> emojis = new List<Emoji>();
        for (int e = 0; e < 6; e++)
        {
            emojis.Add(new Emoji { sprites = new List<Sprite> { Blank("emoji " + e + " a"), Blank("emoji " + e + " b"), Blank("emoji " + e + " c") } });
            int index = e;
            MakeButton("Emoji " + e, emojiUI.transform, () => m.Action_Emoji_Send(index), null, -250 + 100 * e, 0);
        }
        MakeButton("Close", emojiUI.transform, () => m.Action_Emoji_Close(), "X", 400, 100);
        MakeButton("EmojiButton", canvas, () => m.Action_Emoji_Open(), null, 460, 900);
        GameObject emojiPrefab = Hidden(Obj("EmojiPrefab", canvas));
        emojiPrefab.AddComponent<Image>();
        emojiPrefab.AddComponent<EmojiAnimation>();

        // The developers' dice that pick the next roll (Action_TestingDice), hidden as in a release build.
        GameObject testingDices = Hidden(Obj("TestingDices", canvas));
        List<Button> testButtons = new List<Button>();
        for (int k = 1; k <= 6; k++)
        {
            int value = k;
            testButtons.Add(MakeButton("TestDice " + k, testingDices.transform, () => m.Action_TestingDice(value), null, -300 + 100 * k, 0));
        }

        m.LogInfo = Make<TextMeshProUGUI>("LogInfo", canvas, 0, -900);
        m.Game = game;
        m.Dice = dice;
        m.Dicemat = DiceFaces();
        m.TopUI = topUI;
        m.GameBoard = board;
        m.UIPlayer = panels;
        m.playerscolors = palette;
        m.playerImages = images;
        m.WinnerSprite = new List<Sprite> { Blank("1st"), Blank("2nd"), Blank("3rd"), Blank("4th") };
        m.ValueSelectionPanel = valuePanel;
        m.valueSelectionContainer = (RectTransform)container.transform;
        m.leftHandle = Obj("LeftHandle", container.transform, -160, 0).transform;
        m.rightHandle = Obj("RightHandle", container.transform, 160, 0).transform;
        m.dbuttons = valueButtons;
        m.DiceArray = new List<int>();
        m.txtroomcode = Label("txtroomcode", canvas, "", -300, -820);
        m.txtRoomAmount = Label("txtRoomAmount", canvas, "", 300, -820);
        m.JoinWaitScreen = joinWait;
        m.joinProfiles = profiles;
        m.txtjoincode = Label("txtjoincode", joinWait.transform, "", 0, 300);
        m.txtjoinamount = Label("txtjoinamount", joinWait.transform, "", 0, 220);
        m.txtWaitJoinTime = Label("txtWaitJoinTime", joinWait.transform, "", 0, -300);
        // Unity's serializer gives a scene's data fields empty values: the room is "" until a join answers.
        m.rootObject = new RootObject { table = new Table { room = "", users = new List<User>() } };
        m.JoinfaliedUI = joinFailed;
        m.txtJoinfaliedInfo = Label("txtJoinfaliedInfo", joinFailed.transform);
        m.Winner = new List<int>();
        m.SkipButton = MakeButton("SkipButton", canvas, () => m.Action_Skip(), "Skip", 0, -700).gameObject;
        m.turnTimer = Make<TurnTimer>("TurnTimer", canvas);
        m.TimerColor = Color.white;
        m.tokensData = new List<TokenData>();
        m.kills = new KillElements { dead_tokens = new List<DeadToken>() };
        m.gameRanks = new GameRanks { game_data = new List<GameData>() };
        m.ExitUI = exit;
        m.TestingDices = testingDices;
        m.dicebuttons = testButtons;
        m.EmojiUI = emojiUI;
        m.EmojiPrefab = emojiPrefab;
        m.Emojis = emojis;
        m.EmojiParent = Obj("EmojiParent", canvas).transform;
        m.waitTime = 5f;
        m.pingDropCount = 3;
        m.onInternetConnected = new UnityEvent();
        m.onInternetConnected.AddListener((UnityAction)(() => m.HideLoadingScreen()));
        m.onInternetDisconnected = new UnityEvent();
        m.onInternetDisconnected.AddListener((UnityAction)(() => m.ShowLoadingScreen()));
        Activate(managerObject);
    }

    /// <summary>A blank placeholder sprite (a small clear texture) with the given name.</summary>
    public static Sprite Blank(string name)
    {
        Sprite sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
        sprite.name = name;
        return sprite;
    }

    /// <summary>Six dice faces named "1".."6", since the game parses a face's value from its sprite's name.</summary>
    public static List<Sprite> DiceFaces()
    {
        List<Sprite> faces = new List<Sprite>();
        for (int i = 1; i <= 6; i++)
        {
            faces.Add(Blank(i.ToString()));
        }
        return faces;
    }

    // A new object at (x, y) under parent. A root starts inactive and wakes with the others when the builder ends;
    // a child waits for its root.
    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0)
    {
        GameObject go = new GameObject(name);
        if (parent == null)
        {
            go.SetActive(false);
            roots.Add(go);
        }
        else
        {
            go.transform.SetParent(parent);
        }
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static GameObject Obj(string name, Transform parent, Vector2 at) => Obj(name, parent, at.x, at.y);

    static T Make<T>(string name, Transform parent = null, float x = 0, float y = 0) where T : Component
    {
        return Obj(name, parent, x, y).AddComponent<T>();
    }

    // A panel that the scene holds switched off until the game shows it.
    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static Text Label(string name, Transform parent, string text = "", float x = 0, float y = 0)
    {
        Text label = Make<Text>(name, parent, x, y);
        label.text = text;
        return label;
    }

    static Image Img(string name, Transform parent, Sprite sprite = null, float x = 0, float y = 0)
    {
        Image image = Make<Image>(name, parent, x, y);
        image.sprite = sprite ?? Blank(name);
        return image;
    }

    static RawImage Raw(string name, Transform parent, float x = 0, float y = 0)
    {
        RawImage raw = Make<RawImage>(name, parent, x, y);
        raw.texture = new Texture2D(4, 4) { name = name };
        return raw;
    }

    static Button MakeButton(string name, Transform parent, UnityAction onClick, string label = null, float x = 0, float y = 0)
    {
        Image image = Img(name, parent, null, x, y);
        Button button = image.gameObject.AddComponent<Button>();
        button.image = image;
        if (label != null)
        {
            Label("Text", image.transform, label);
        }
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    static void MakeCamera()
    {
        Camera camera = Make<Camera>("Main Camera");
        camera.orthographicSize = Screen.height / 2f;
    }

    static Transform MakeCanvas()
    {
        GameObject canvas = Obj("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasScaler>().matchWidthOrHeight = 0.5f;
        canvas.AddComponent<CanvasResize>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
        return canvas.transform;
    }

    static GridElement Cell(string name, Transform board, Vector2 at, bool checkPoint)
    {
        GridElement cell = Make<GridElement>(name, board, at.x * CellSize, at.y * CellSize);
        cell.Players = new List<Player>();
        cell.CheckPoint = checkPoint;
        ((RectTransform)cell.transform).sizeDelta = new Vector2(CellSize, CellSize);
        return cell;
    }

    // Slot transforms at the given (x, y) pairs, all with the given scale and a token's size.
    static List<RectTransform> Slots(Transform parent, float scale, params float[] xy)
    {
        List<RectTransform> slots = new List<RectTransform>();
        for (int i = 0; i < xy.Length; i += 2)
        {
            RectTransform slot = (RectTransform)Obj("Slot", parent, xy[i], xy[i + 1]).transform;
            slot.localScale = new Vector3(scale, scale, scale);
            slot.sizeDelta = new Vector2(110, 138);
            slots.Add(slot);
        }
        return slots;
    }

    // Seat 0's quarter of the track, in cells from the board's centre: along the left arm, up the top arm, across.
    static Vector2 TrackQuarter(int i)
    {
        return i < 5 ? new Vector2(-6 + i, 1) : i < 11 ? new Vector2(-1, i - 3) : new Vector2(i - 11, 7);
    }

    // Turns a board point a quarter clockwise per seat.
    static Vector2 Turn(Vector2 v, int quarters)
    {
        for (int q = 0; q < quarters; q++)
        {
            v = new Vector2(v.y, -v.x);
        }
        return v;
    }

    static void Activate(GameObject last = null)
    {
        foreach (GameObject go in roots)
        {
            if (go != last)
            {
                go.SetActive(true);
            }
        }
        if (last != null)
        {
            last.SetActive(true);
        }
        roots.Clear();
    }
}
