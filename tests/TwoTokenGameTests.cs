// The two-token quick game (scene 3) played against the game-server stand-in.
using System.Linq;
using System.Text.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class TwoTokenGameTests : EngineTest
{
    /// <summary>
    /// Both shortcuts read the current instances each time, so they follow a new server per test
    /// and a new game after each scene load.
    /// </summary>
    static GameServer Server => GameServer.Current;
    static TwoTokenGame G => TwoTokenGame.Instance;

    /// <summary>
    /// Counts the requests of one event name that the client has sent to the server so far.
    /// </summary>
    static int Count(string ev) => Server.Received.Count(r => r.name == ev);

    // A value the client sent with its last request of that name.
    static string Sent(string ev, string key) => Server.Received.Last(r => r.name == ev).data.GetField(key).ToString().Trim('"');

    /// <summary>
    /// Whether the active scene has this build index: 1 is the lobby and 3 the game.
    /// </summary>
    static bool Scene(int i) => SceneManager.GetActiveScene().buildIndex == i;

    /// <summary>
    /// Starts scene 3 with choice strings such as "room=…", "players=…", "public" or "rejoin",
    /// which decide how the client joins.
    /// </summary>
    static void Load(params string[] choices) => Scenes.StartScene(3, choices);

    // Scene 3 at private room 4321 for two players, seated at seat 0.
    static void Join()
    {
        Load("room=4321", "players=2");
        // Seating needs the server's reply, so it is polled for up to 5 s of game time.
        Assert.True(RunUntil(() => G != null && G.ISSeated, 5f));
    }

    /// <summary>
    /// The server's table for room 4321, which tests change directly to set up what the client will
    /// be told next.
    /// </summary>
    static GameServer.Table Table => Server.Tables["4321"];

    // Sends a server event; single quotes stand for double quotes.
    static void Send(string ev, string json) => Server.Send(ev, json.Replace('\'', '"'));

    /// <summary>
    /// Replaces a seat's token cells on the server table. -1 is home and 56 is finished, as the
    /// tests below show.
    /// </summary>
    static void Tokens(int seat, params int[] cells) => Table.users[seat].tokens = cells.ToList();

    // The seats' tokens as make_diceroll and tokenList carry them, in seat order.
    static string TokenList() => JsonSerializer.Serialize(Table.users.Select(u => new { user_id = u.id, u.tokens }));

    /// <summary>
    /// Token i of a seat on the client's board. Its Index is the cell it stands on.
    /// </summary>
    static Player Token(int seat, int i) => G.Game[seat].Player[i];

    // Joins, then starts the game as below.
    static void Started(int turn = 0, params int[] cells)
    {
        Join();
        Begin(turn, cells);
    }

    // Seats player2 at seat 2, puts seat 0's and seat 2's tokens on the given cells (if any) and starts the
    // game with the server's table, first turn to turn.
    static void Begin(int turn, params int[] cells)
    {
        Server.Seat("4321", "player2");
        // Cells are applied only when exactly four are given, two per used seat. Otherwise the
        // tokens stay as the server dealt them.
        if (cells.Length == 4)
        {
            Tokens(0, cells[0], cells[1]);
            Tokens(2, cells[2], cells[3]);
        }
        Table.game_started = true;
        Table.current_turn = turn;
        // IncludeFields makes System.Text.Json write public fields, which it skips by default, so
        // the table's data reach the client.
        Server.Send("startGame", JsonSerializer.Serialize(new { room = "4321", position = turn, dice = 0, table = Table },
            new JsonSerializerOptions { IncludeFields = true }));
        // The game counts as started only once the client has handled startGame, which can take
        // some frames.
        Assert.True(RunUntil(() => G.ISGameStarted, 1f));
    }

    // The server asks the local seat to move with these dice and the test waits until its tokens settle.
    static void MakeMove(string dice)
    {
        Send("make_move", "{'room':'4321','position':0,'dices_rolled':[" + dice + "]}");
        // 0.8 s gives the client time to handle make_move and either move a token by itself or
        // highlight the choices.
        Engine.Run(0.8f);
    }

    static void Moved(int token, int cell)
    {
        // Polls for up to 3 s until the token stands on the cell and no move animation is running.
        // The failure message shows the token's actual index.
        Assert.True(RunUntil(() => Token(0, token).Index == cell && !G.MoveInProgress, 3f), "token " + token + " at " + Token(0, token).Index);
        // A token that has arrived is parented to the cell's transform on its seat's path.
        Assert.Equal(G.Game[0].Way[cell].transform, Token(0, token).transform.parent);
        Assert.Equal(token.ToString(), Sent("move_made", "token_index"));
        // 1.5 s lets the turn settle before the next server event, so the tests below count time
        // from here.
        Engine.Run(1.5f);
    }

    [Fact]
    public void PrivateAndQuickJoinWithFailureTimeOutAndEmptyTableCountdown()
    {
        Join();
        Assert.Equal("4321", G.txtroomcode.text);
        // Room 4321's fee is shown as 20, as the server reports it.
        Assert.Equal("20", G.txtRoomAmount.text);
        Assert.True(G.JoinWaitScreen.activeSelf);
        Assert.Equal("Room code : 4321", G.txtjoincode.text);
        // With two players, seat 1 stays empty and its UI is hidden. Each seat has two tokens in
        // this mode.
        Assert.False(G.UIPlayer[1].Parent.activeSelf);
        Assert.Equal(2, G.Game[0].Player.Count);
        Assert.Empty(Engine.Exceptions);
        // Nobody else comes: the countdown runs out, the client leaves the table and goes back to the lobby.
        Assert.True(RunUntil(() => Scene(1), 125f));
        Assert.Equal(1, Count("leaveTable"));
        Assert.Null(Server.Tables["4321"].users[0].token);

        // An unknown room.
        Load("room=777");
        // The table is removed right after the load, so the server has no room 777 when the
        // request arrives and answers with the failure text.
        Server.Tables.Remove("777");
        Assert.True(RunUntil(() => G.JoinfaliedUI.activeSelf, 5f));
        Assert.Equal("No table with this room code", G.txtJoinfaliedInfo.text);

        // No answer at all: 15 s after the request, the time-out.
        Server.Muted.Add("joinTable");
        Load("room=4321", "players=2");
        Engine.Run(18f);
        Assert.True(G.JoinfaliedUI.activeSelf);
        Assert.Equal("Table join time out please try again", G.txtJoinfaliedInfo.text);
        Assert.False(G.ISSeated);

        // Quick join: a public table of that fee, player count and token count.
        Load("public", "players=2", "fee=50");
        Assert.True(RunUntil(() => G.ISSeated, 5f));
        // The quick join sends player count, fee and token count as strings. The token count is 2
        // in this mode.
        Assert.Equal("2", Sent("joinPublicTabel", "no_of_players"));
        Assert.Equal("50", Sent("joinPublicTabel", "room_fee"));
        Assert.Equal("2", Sent("joinPublicTabel", "no_of_tokens"));
        GameServer.Table table = Server.Tables.Values.Single(t => t.is_public);
        Assert.Equal(2, table.users[0].tokens.Count);
        Assert.Equal(table.room, G.txtroomcode.text);
        // With a fee of 50 and two players, the room amount shows 100 and the room code is the
        // public table's own code.
        Assert.Equal("100", G.txtRoomAmount.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayersJoinAndLeaveAndStartGamePlacesTokensAndStartsTheTimer()
    {
        Join();
        // When a second player is seated, the client fills seat 2's name, shows its join profile
        // and toasts the join.
        Server.Seat("4321", "player2");
        Assert.True(RunUntil(() => G.UIPlayer[2].txtPlayerName.text == "player2", 1f));
        Assert.True(G.UIPlayer[2].Parent.activeSelf);
        Assert.Equal("player2", G.joinProfiles[2].txtname.text);
        Assert.Equal("player2 Join the game", ToastMessage.Instance.LastMessage);

        // Seat 0 keeps both tokens at home, seat 2's first token starts on cell 7, and the first
        // turn goes to seat 2.
        Begin(2, -1, -1, 7, -1);
        Assert.False(G.JoinWaitScreen.activeSelf);
        Assert.Equal(2, G.CurrentTurn);
        Assert.Equal(7, Token(2, 0).Index);
        Assert.Equal(G.Game[2].Way[7].transform, Token(2, 0).transform.parent);
        Assert.Equal(-1, Token(0, 0).Index);
        // Only the seat whose turn it is shows its dice.
        Assert.True(G.Game[2].Dice.gameObject.activeSelf);
        Assert.False(G.Game[0].Dice.gameObject.activeSelf);
        // Seat 2's turn timer counts down and reaches 27 within 5 s.
        Assert.True(RunUntil(() => G.UIPlayer[2].Timertext.text == "27", 5f));

        Send("playerLeft", "{'room':'4321','position':2}");
        // When another seat leaves, its tokens are hidden and taken off their cells, a toast names
        // it, and the game stays open.
        Assert.True(RunUntil(() => !G.Game[2].ISAvailable, 1f));
        Assert.False(Token(2, 0).gameObject.activeSelf);
        Assert.Empty(G.Game[2].Way[7].Players);
        Assert.Equal("player2 Left the game", ToastMessage.Instance.LastMessage);
        Assert.True(Scene(3));
        // The local seat leaving closes the table for this client.
        Send("playerLeft", "{'room':'4321','position':0}");
        Assert.True(RunUntil(() => Scene(1), 1f));
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// A Random whose Next(min, max) always gives 5, so the server's roll for the tapped dice is
    /// known.
    /// </summary>
    class Dice : System.Random
    {
        public override int Next(int min, int max) => 5;
    }

    [Fact]
    public void DiceRollForTheLocalSeatAndAnotherSeatsRoll()
    {
        Started(2);
        Server.Rolls = new Dice();
        // The server hands seat 0 the turn with 6 and 3 already rolled, and the first history slot
        // shows the 6.
        Send("make_diceroll", "{'room':'4321','position':0,'dices_rolled':[6,3],'dice':3,'tokens':" + TokenList() + "}");
        Assert.True(RunUntil(() => G.CurrentTurn == 0, 1f));
        Assert.True(G.Game[0].Dice.gameObject.activeSelf);
        Assert.True(G.UIPlayer[0].imgDiceHistory[0].enabled);
        Assert.Equal("6", G.UIPlayer[0].imgDiceHistory[0].sprite.name);
        // The tap reports the pending 6 to the server. The fixed roll of 5 then appears on the
        // dice, and the client's dice become 6 and 5.
        G.Game[0].Dice.onClick.Invoke();
        Assert.Equal("[6]", Sent("dice_rolled", "pending_dices"));
        Assert.True(RunUntil(() => G.Game[0].Dice.image.sprite.name == "5", 1f));
        Assert.Equal(new[] { 6, 5 }, G.DiceArray);
        // A second tap does nothing until the server gives the dice again.
        G.Game[0].Dice.onClick.Invoke();
        Assert.Equal(1, Count("dice_rolled"));

        // Another seat's roll shows on that seat's own dice image.
        Send("dice_rolled", "{'room':'4321','position':2,'dice_value':4}");
        Assert.True(RunUntil(() => G.Game[2].Dice.image.sprite.name == "4", 1f));
        // Another room's roll and move leave this board and its dice alone.
        Tokens(2, 40, -1);
        Send("make_diceroll", "{'room':'9999','position':2,'dices_rolled':[3],'dice':3,'tokens':" + TokenList() + "}");
        Send("make_move", "{'room':'9999','position':2,'dices_rolled':[1]}");
        // After 0.2 s seat 2's token is still at home and the local dice are unchanged, because
        // both events name room 9999.
        Engine.Run(0.2f);
        Assert.Equal(-1, Token(2, 0).Index);
        Assert.Equal(new[] { 6, 5 }, G.DiceArray);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void MakeMoveAutoMovesHighlightsOrOffersTheDiceValues()
    {
        Started();
        // Both tokens at home and a lone 6: the first enters by itself.
        MakeMove("6");
        Moved(0, 0);
        // Only token 0 can use a 3: it moves by itself.
        MakeMove("3");
        Moved(0, 3);
        // A 1 moves either token: both are highlighted and the tapped one moves.
        MakeMove("1");
        // raycastTarget on both tokens marks them as tappable. No move has been sent yet, so
        // move_made is still at 2.
        Assert.True(Token(0, 0).GetComponent<Image>().raycastTarget);
        Assert.True(Token(0, 1).GetComponent<Image>().raycastTarget);
        Assert.Equal(2, Count("move_made"));
        Token(0, 1).GetComponent<Button>().onClick.Invoke();
        Moved(1, 0);
        // Two dice: tapping a token offers their values, and the picked one moves it.
        MakeMove("6,2");
        Token(0, 0).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.True(G.ValueSelectionPanel.activeSelf);
        Assert.Equal("6", G.dbuttons[0].GetComponentInChildren<Text>().text);
        Assert.Equal("2", G.dbuttons[1].GetComponentInChildren<Text>().text);
        Assert.False(G.dbuttons[2].gameObject.activeSelf);
        G.dbuttons[1].onClick.Invoke();
        // Picking 2 moves token 0 from cell 3 to 5 and reports 2. The 6 stays pending, and the
        // server's table holds [5, 0].
        Moved(0, 5);
        Assert.Equal("2", Sent("move_made", "dice_value"));
        Assert.Equal(new[] { 6 }, G.DiceArray);
        Assert.False(G.ValueSelectionPanel.activeSelf);
        Assert.Equal(new[] { 5, 0 }, Table.users[0].tokens);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Fires the click of a Button found by path under a panel GameObject, for panels the tests
    /// hold as objects and not as components.
    /// </summary>
    static void Tap(GameObject panel, string button) => panel.transform.Find(button).GetComponent<Button>().onClick.Invoke();

    /// <summary>
    /// A token's face is the name of its gesture image sprite: "Natural", "Happy", "VeryHappy" or
    /// "Sad" in these tests.
    /// </summary>
    static string Face(Player token) => token.Gesture.image.sprite.name;

    [Fact]
    public void GesturesAndTheCheerFollowTheTokens()
    {
        // Seat 0's tokens start on cells 5 and 53, and seat 2's tokens are at home.
        Started(0, 5, 53, -1, -1);
        Assert.All(G.Game.SelectMany(s => s.Player), t => Assert.Equal("Natural", Face(t)));
        // Landing on the safe cell 8: happy for 7 s.
        MakeMove("3");
        Token(0, 0).GetComponent<Button>().onClick.Invoke();
        Moved(0, 8);
        Assert.Equal("Happy", Face(Token(0, 0)));
        // Moved has already run 1.5 s, so the face is still Happy at 6.8 s and back to Natural at
        // 7.1 s.
        Engine.Run(5.3f);
        Assert.Equal("Happy", Face(Token(0, 0)));
        Engine.Run(0.3f);
        Assert.Equal("Natural", Face(Token(0, 0)));
        // Reaching cell 56: very happy, and the cheer punches the token's scale and returns it.
        MakeMove("3");
        Token(0, 1).GetComponent<Button>().onClick.Invoke();
        Assert.True(RunUntil(() => Token(0, 1).IsFinished, 2f));
        Assert.Equal("VeryHappy", Face(Token(0, 1)));
        Vector3 scale = Token(0, 1).currentScale;
        Assert.True(RunUntil(() => Token(0, 1).transform.localScale.x > scale.x + 0.1f, 0.3f));
        Engine.Run(1f);
        Assert.Equal(scale, Token(0, 1).transform.localScale);
        Engine.Run(5.5f);
        Assert.Equal("Natural", Face(Token(0, 1)));
        // A killed token goes home and turns sad a second later.
        Send("move_made", "{'room':'4321','player_index':'2','token_index':'0','dice_value':'1'}");
        Assert.True(RunUntil(() => G.Game[2].Way[0].Players.Contains(Token(2, 0)), 1f));
        Send("token_killed", "{'room':'4321','dead_tokens':[{'user':2,'token':0}]}");
        Assert.True(RunUntil(() => Token(2, 0).Index == -1, 1f));
        Assert.Equal(Token(2, 0).Parent, Token(2, 0).transform.parent);
        Assert.Equal("Natural", Face(Token(2, 0)));
        Assert.True(RunUntil(() => Face(Token(2, 0)) == "Sad", 1.1f));
        Assert.Empty(G.Game[2].Way[0].Players);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnotherSeatsMovesKillsAndCompletedTurn()
    {
        // Seat 0's first token starts on cell 11, seat 2's second token on cell 10, and the first
        // turn goes to seat 2.
        Started(2, 11, -1, -1, 10);
        // A 6 brings seat 2's home token onto cell 0. A 3 then takes its other token from 10 to
        // 13, where its face turns Happy.
        Send("move_made", "{'room':'4321','player_index':'2','token_index':'0','dice_value':'6'}");
        Assert.True(RunUntil(() => Token(2, 0).Index == 0 && Token(2, 0).transform.parent == G.Game[2].Way[0].transform, 1f));
        Send("move_made", "{'room':'4321','player_index':'2','token_index':'1','dice_value':'3'}");
        Assert.True(RunUntil(() => Token(2, 1).transform.parent == G.Game[2].Way[13].transform, 2f));
        Assert.Equal(13, Token(2, 1).Index);
        Assert.Equal("Happy", Face(Token(2, 1)));
        // The client's copy of the table records seat 2's new cells as [0, 13].
        Assert.Equal(new[] { 0, 13 }, G.rootObject.table.users[2].tokens);
        // Seat 0's token came from startGame, so no cell lists it: it is sent straight home.
        Send("token_killed", "{'room':'4321','dead_tokens':[{'user':0,'token':0}]}");
        Assert.True(RunUntil(() => Token(0, 0).Index == -1 && !Token(0, 0).IsActive, 2f));
        Assert.Empty(G.Game[0].Way[11].Players);
        // A finished turn with rank 1 shows the "1st" image, marks the seat as won and hides its
        // dice.
        Send("complete_turn", "{'room':'4321','player_position':2,'rank':1}");
        Assert.True(RunUntil(() => G.UIPlayer[2].LeftImage.gameObject.activeSelf, 1f));
        Assert.Equal("1st", G.UIPlayer[2].LeftImage.sprite.name);
        Assert.True(G.Game[2].ISWin);
        Assert.False(G.Game[2].Dice.gameObject.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// Starts a two-player game and sends end_game, with seats 1 and 3 empty at rank 0. The ranks
    /// given decide whether the local seat won.
    /// </summary>
    static void EndGame(int localRank, int otherRank)
    {
        Started();
        Send("end_game", "{'room':'4321','game_data':[{'player_index':0,'name':'player1','rank':" + localRank + ",'amount':90},"
            + "{'player_index':1,'name':'','rank':0,'amount':0},{'player_index':2,'name':'player2','rank':" + otherRank + ",'amount':40},"
            + "{'player_index':3,'name':'','rank':0,'amount':0}]}");
        Engine.Run(0.3f);
    }

    [Fact]
    public void EndGameShowsTheWinOrTheTwoPlayerLossPanel()
    {
        // The local seat's server record carries the name "me", which the loss panel shows in
        // place of the end_game name.
        Server.Users["player1"] = new GameServer.User { id = "1", name = "me" };
        EndGame(1, 2);
        WinLossScreen screen = WinLossScreen.Instance;
        Assert.False(screen.WinUI.activeSelf);
        // The win panel is not up 0.3 s after end_game, but it appears within the next 0.5 s.
        Assert.True(RunUntil(() => screen.WinUI.activeSelf, 0.5f));
        Assert.False(screen.LossUI.activeSelf);
        Assert.Equal("1st Winner", screen.txtwinuserrank.text);
        Assert.Equal("You are a winner of 90 credits", screen.txtwinuseramount.text);
        Assert.Equal("Room Code : 4321", screen.txtwinroomcode.text);

        EndGame(2, 1);
        screen = WinLossScreen.Instance;
        Assert.True(RunUntil(() => screen.LossUI.activeSelf, 0.5f));
        Assert.False(screen.WinUI.activeSelf);
        Assert.Equal("Room Code : 4321", screen.txtlossroomcode.text);
        // The loss panel lists seat 2 in slot 0 with its amount, hides slots 1 and 2, and puts the
        // local seat in slot 3 with 90.
        Assert.Equal("player2", screen.lossers[0].txtName.text);
        Assert.Equal("40", screen.lossers[0].txtWinamount.text);
        Assert.False(screen.lossers[1].Parent.activeSelf);
        Assert.False(screen.lossers[2].Parent.activeSelf);
        Assert.Equal("me", screen.lossers[3].txtName.text);
        Assert.Equal("90", screen.lossers[3].txtWinamount.text);
        // Home leaves the table and goes back to the lobby.
        Tap(screen.LossUI, "Home");
        Engine.Step();
        Assert.Equal(1, Count("leaveTable"));
        Assert.True(Scene(1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EmojisLifeDeductSkipAndExit()
    {
        Started();
        G.Action_Emoji_Open();
        // Emoji 2 closes the picker, sends its index with the local position and spawns an
        // animation at seat 0's emoji point.
        Tap(G.EmojiUI, "Emoji 2");
        Assert.False(G.EmojiUI.activeSelf);
        Assert.Equal("0", Sent("send_emoji", "position"));
        Assert.Equal("2", Sent("send_emoji", "emoji_index"));
        Assert.Same(G.Emojis[2].sprites, G.EmojiParent.GetChild(0).GetComponent<EmojiAnimation>().sprites);
        Assert.Equal(G.Game[0].EmojiPos.position, G.EmojiParent.GetChild(0).position);
        Engine.Run(0.5f);
        // After 0.5 s the spawned emoji is removed.
        Assert.Equal(0, G.EmojiParent.childCount);
        // Position and index arrive as strings. The emoji then plays emoji 4 at seat 2's point.
        Send("received_emoji", "{'room':'4321','position':'2','emoji_index':'4'}");
        Assert.True(RunUntil(() => G.EmojiParent.childCount == 1, 0.2f));
        Assert.Same(G.Emojis[4].sprites, G.EmojiParent.GetChild(0).GetComponent<EmojiAnimation>().sprites);
        Assert.Equal(G.Game[2].EmojiPos.position, G.EmojiParent.GetChild(0).position);

        // One life_deduct takes seat 2 from 3 lives to 2 and turns its third life icon off.
        Send("life_deduct", "{'room':'4321','position':2}");
        Assert.True(RunUntil(() => G.UIPlayer[2].Health[2].sprite.name == "life off", 0.2f));
        Assert.Equal(2, G.rootObject.table.users[2].life);
        // Skip costs the seat in turn a life; with none left it is out of the game.
        for (int i = 1; i <= 3; i++)
        {
            G.SkipButton.GetComponent<Button>().onClick.Invoke();
            Assert.Equal(3 - i, G.Game[0].Life);
            Assert.Equal("life off", G.UIPlayer[0].Health[3 - i].sprite.name);
        }
        Assert.True(G.Game[0].ISAvailable);
        G.SkipButton.GetComponent<Button>().onClick.Invoke();
        Assert.False(G.Game[0].ISAvailable);
        Assert.False(Token(0, 0).gameObject.activeSelf);
        Assert.True(G.UIPlayer[0].LeftImage.gameObject.activeSelf);
        // The ping goes on after the skips.
        int pings = Count("ping");
        Engine.Run(11f);
        Assert.True(Count("ping") > pings);

        // Escape opens the exit panel and No closes it. Yes sends leaveTable for the room, returns
        // to the lobby with the "Loading..." HUD and marks the seat as left on the server.
        Input.SimulateKeyUp(KeyCode.Escape);
        Engine.Step();
        Assert.True(G.ExitUI.activeSelf);
        Tap(G.ExitUI, "No");
        Assert.False(G.ExitUI.activeSelf);
        G.Action_Open_Exit();
        Tap(G.ExitUI, "Yes");
        Engine.Step();
        Assert.Equal("4321", Sent("leaveTable", "room"));
        Assert.True(Scene(1));
        Assert.True(Table.users[0].is_left);
        Assert.Equal("Loading...", OBTATIAHud.Instance.HudMessage.text);
        Assert.Empty(Engine.Exceptions);
    }

    /// <summary>
    /// True while the HUD is up with exactly this message.
    /// </summary>
    static bool Hud(string message) => OBTATIAHud.Instance.Hud.activeSelf && OBTATIAHud.Instance.HudMessage.text == message;

    [Fact]
    public void BackgroundReconnectPingAndLongAbsence()
    {
        // Seat 0 has a token on cell 12, and seat 2 has a token on cell 30.
        Started(0, 12, -1, 30, -1);
        // Pausing sends one go_in_background. The table changes made next are what the client
        // finds on resume.
        Engine.Broadcast("OnApplicationPause", true);
        Assert.Equal(1, Count("go_in_background"));
        // Meanwhile seat 2 moved and has to move again with a 5.
        Tokens(2, 35, -1);
        Table.current_turn = 2;
        Table.dices_rolled = new() { 5 };
        Table.current_turn_type = "move";
        // Resuming shows the "Loading" HUD. Seat 2's token moves from 30 to 35, its dice shows the
        // pending 5, and the HUD goes within 2.5 s.
        Engine.Broadcast("OnApplicationPause", false);
        Assert.True(Hud("Loading"));
        Assert.True(RunUntil(() => Token(2, 0).Index == 35, 1f));
        Assert.Equal(G.Game[2].Way[35].transform, Token(2, 0).transform.parent);
        Assert.Equal(2, G.CurrentTurn);
        Assert.Equal("5", G.Game[2].Dice.image.sprite.name);
        Assert.Contains(Token(2, 0), G.Game[2].Way[35].Players);
        Assert.Empty(G.Game[2].Way[30].Players);
        Assert.True(RunUntil(() => !OBTATIAHud.Instance.Hud.activeSelf, 2.5f));
        // Back again on a roll turn before anything is rolled.
        Engine.Broadcast("OnApplicationPause", true);
        Table.dices_rolled = new();
        Table.current_turn_type = "roll";
        Engine.Broadcast("OnApplicationPause", false);
        // On a roll turn with nothing rolled the HUD still clears, and no dice are left pending.
        Assert.True(RunUntil(() => !OBTATIAHud.Instance.Hud.activeSelf, 3f));
        Assert.Empty(G.DiceArray);

        // A reconnect shows the key again and rejoins.
        Server.Send("connect", (string)null);
        Assert.True(RunUntil(() => Count("join_previous") == 2, 1f));
        Assert.Equal("player1", Sent("join", "token"));

        // Pings that get no answer bring up the reconnecting HUD; a pong takes it away.
        Server.Muted.Add("ping");
        // With ping muted no pong comes back, so within 30 s the reconnecting HUD and its extra
        // message appear and the status is Off. A pong clears both and sets the status On.
        Assert.True(RunUntil(() => Hud("Reconnecting..."), 30f));
        Assert.True(OBTATIAHud.Instance.extraMessage.gameObject.activeSelf);
        Assert.Equal(InternetStatus.Off, G.currentInternetStatus);
        Server.Muted.Clear();
        Send("pong", "{}");
        Assert.True(RunUntil(() => !OBTATIAHud.Instance.Hud.activeSelf, 6f));
        Assert.Equal(InternetStatus.On, G.currentInternetStatus);

        // A short absence keeps the game; more than 90 s goes back to the lobby.
        Engine.Broadcast("OnApplicationFocus", false);
        // 30 s out of focus keeps scene 3. 91 s returns to the lobby on the next frame.
        Engine.Run(30f, 0.5f);
        Engine.Broadcast("OnApplicationFocus", true);
        Assert.True(Scene(3));
        Engine.Broadcast("OnApplicationFocus", false);
        Engine.Run(91f, 0.5f);
        Engine.Broadcast("OnApplicationFocus", true);
        Engine.Step();
        Assert.True(Scene(1));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RejoinAfterAReloadRestoresATableWhereAPlayerLeftAndIsDone()
    {
        // The table is seated and filled after the load but before the client's join_previous is
        // answered, so the rejoin sees all of it.
        Load("room=4321", "players=4", "rejoin");
        foreach (string token in new[] { "player1", "p2", "p3", "p4" })
        {
            Server.Seat("4321", token);
        }
        Table.game_started = true;
        Table.dices_rolled = new() { 4 };
        Tokens(0, 3, -1);
        Tokens(1, 20, -1);
        // Seat 1 has left and is done, so it is unavailable, its left image shows and its tokens
        // are hidden.
        Table.users[1].is_left = Table.users[1].is_done = true;
        // Both of seat 2's tokens are on 56 with rank 1, so the seat is won, shown as "1st" and
        // finished. Seat 3 with 1 life shows its second life icon off.
        Tokens(2, 56, 56);
        Table.users[2].rank = 1;
        Table.users[3].life = 1;
        Assert.True(RunUntil(() => G.ISSeated, 3f));
        Assert.Equal(1, Count("join_previous"));
        Assert.Equal(3, Token(0, 0).Index);
        Assert.False(G.Game[1].ISAvailable);
        Assert.True(G.UIPlayer[1].LeftImage.gameObject.activeSelf);
        Assert.False(Token(1, 0).gameObject.activeSelf);
        Assert.True(G.Game[2].ISWin && Token(2, 1).IsFinished);
        Assert.Equal("1st", G.UIPlayer[2].LeftImage.sprite.name);
        Assert.Equal("life off", G.UIPlayer[3].Health[1].sprite.name);
        // After the rejoin no dice are pending, and neither the HUD nor the join failure panel is
        // left up.
        Assert.Empty(G.DiceArray);
        Assert.False(OBTATIAHud.Instance.Hud.activeSelf);
        Assert.False(G.JoinfaliedUI.activeSelf);
        // A reload on a roll turn before anything is rolled restores the board too.
        Table.dices_rolled = new();
        Load("room=4321", "players=4", "rejoin");
        // A second rejoin sends join_previous again and restores token 0 on cell 3 even though
        // nothing has been rolled.
        Assert.True(RunUntil(() => Count("join_previous") == 2 && G.ISSeated, 3f));
        Assert.Equal(3, Token(0, 0).Index);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TokenListKnockKnockAndTestingDice()
    {
        Started();
        Tokens(2, 7, 56);
        // requestTokens carries the room, and the reply puts seat 2's tokens on 7 and 56. The tile
        // data keep the same cells, seat 0's token shows, and empty seat 1's token stays hidden.
        G.RequestForTokenList();
        Assert.Equal("4321", Sent("requestTokens", "room"));
        Assert.True(RunUntil(() => Token(2, 0).Index == 7, 0.2f));
        Assert.Equal(G.Game[2].Way[7].transform, Token(2, 0).transform.parent);
        Assert.True(Token(2, 1).IsFinished);
        Assert.Equal(new[] { 7, 56 }, G.tokensData[2].Two_tokenTiles);
        Assert.True(Token(0, 0).gameObject.activeSelf && !Token(1, 0).gameObject.activeSelf);
        // Each seat's tokens are found by user id, in whatever order they come.
        Send("tokenList", "{'room':'4321','tokens':[{'user_id':'" + Table.users[2].id + "','tokens':[9,56]},{'user_id':'" + Table.users[0].id + "','tokens':[2,-1]}]}");
        Assert.True(RunUntil(() => Token(2, 0).Index == 9, 0.2f));
        Assert.Equal(2, Token(0, 0).Index);

        string logged = null;
        System.Action<string> log = text => logged = text;
        Debug.Logged += log;
        // knock_knock's reply is logged as the JSON string, quotes included, so the log is polled
        // for "\"Hello\"".
        G.knock_knock();
        RunUntil(() => logged == "\"Hello\"", 0.2f);
        Debug.Logged -= log;
        Assert.Equal("\"Hello\"", logged);

        // Testing dice button 3 sets the dice value to 4 and shows the "4" sprite.
        G.dicebuttons[3].onClick.Invoke();
        Assert.Equal(4, (int)G.GiveDiceVal());
        Assert.Equal("4", G.dicebuttons[3].image.sprite.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BothTokensAtHomeEnterByThemselvesOnlyWithALoneSixOrOne()
    {
        Started();
        // Several dice with a lone 1: the first token enters with the 1 and the 4 stays pending.
        MakeMove("1,4");
        Moved(0, 0);
        Assert.Equal("1", Sent("move_made", "dice_value"));
        Assert.Equal(new[] { 4 }, G.DiceArray);
        // The kill sends token 0 home, so both tokens are at home again for the next case.
        Send("token_killed", "{'room':'4321','dead_tokens':[{'user':0,'token':0}]}");
        Assert.True(RunUntil(() => Token(0, 0).Index == -1, 1f));
        // A 6 and a 1: nothing moves by itself; both tokens are offered, with both values.
        MakeMove("6,1");
        Engine.Run(2f);
        Assert.Equal(1, Count("move_made"));
        Assert.True(Token(0, 0).GetComponent<Image>().raycastTarget && Token(0, 1).GetComponent<Image>().raycastTarget);
        Token(0, 1).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Assert.True(G.ValueSelectionPanel.activeSelf);
        Assert.True(G.dbuttons[0].interactable && G.dbuttons[1].interactable);
        G.dbuttons[0].onClick.Invoke();
        Moved(1, 0);
        Assert.Equal("6", Sent("move_made", "dice_value"));
        Assert.Empty(Engine.Exceptions);
    }
}
