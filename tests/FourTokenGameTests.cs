// Scene 2, the four-token online game, driven as a player and the game-server stand-in would drive it.
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test drives scene 2 through GameServer: Send pushes an event to the client, Received reads
/// back what the client emitted, and Engine.Run or Step advances time so the client can react.
/// Assert.Empty(Engine.Exceptions) at the end of each test fails it if anything threw along the
/// way.
/// </summary>
public class FourTokenGameTests : EngineTest
{
    /// <summary>
    /// IncludeFields makes public fields serialize as well as properties, so objects that keep
    /// their data in fields, such as the Table passed with startGame, keep their values.
    /// </summary>
    static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };
    /// <summary>
    /// Read again on every access, so after a scene reload it points to the new scene's manager.
    /// </summary>
    static OnLineGameManager M => OnLineGameManager.Instance;
    static GameServer Server => GameServer.Current;
    /// <summary>
    /// Looks up room 1234 on each access, so it always shows the server's current copy of that
    /// table.
    /// </summary>
    static GameServer.Table Table => Server.Tables["1234"];

    /// <summary>
    /// Serializes data to a JSON string with the field-aware options and hands it to the server as
    /// event ev.
    /// </summary>
    static void Send(string ev, object data) => Server.Send(ev, JsonSerializer.Serialize(data, Fields));

    /// <summary>
    /// Returns, in order, the payload text of every event with this name that the client sent.
    /// Several tests compare this text exactly, so field order and the string-typed numbers the
    /// client writes matter.
    /// </summary>
    static string[] Received(string ev) => Server.Received.Where(e => e.name == ev).Select(e => e.data?.ToString()).ToArray();

    // Starts scene 2 at private table 1234 and steps until the local player is seated.
    static void Join(params string[] choices)
    {
        // room=1234 is put before the caller's choices, so every seated test lands at the same
        // private table.
        Scenes.StartScene(2, choices.Prepend("room=1234").ToArray());
        // The null check is needed because the manager does not exist until the scene has loaded.
        // Fails if seating takes more than 4 seconds.
        Assert.True(RunUntil(() => M != null && M.ISSeated, 4f));
    }

    // A two-player game: the local player at seat 0, "other" at seat 2, tokens as given; startGame gives the turn.
    static void Play(int turn, int[] mine = null, int[] others = null)
    {
        Join("players=2");
        Server.Seat("1234", "other");
        // A value of -1 is a token still at home. When no list is given, all four tokens start
        // there.
        Table.users[0].tokens = (mine ?? new[] { -1, -1, -1, -1 }).ToList();
        Table.users[2].tokens = (others ?? new[] { -1, -1, -1, -1 }).ToList();
        // position names the seat whose turn it is. The whole table goes along, so the client
        // places every token from the users' lists.
        Send("startGame", new { room = "1234", position = turn, dice = 0, table = Table });
        Engine.Run(0.1f);
    }

    // make_diceroll or make_move for a seat with the given pending dice.
    static void Turn(string ev, int seat, params int[] dice)
    {
        // Every seat's token list, keyed by user id, goes with each turn event.
        var tokens = Table.users.Select(u => new { user_id = u.id, u.tokens });
        // dice is the last pending value. For an empty array, LastOrDefault gives 0.
        Send(ev, new { room = "1234", position = seat, dices_rolled = dice, dice = dice.LastOrDefault(), tokens });
        Engine.Run(0.1f);
    }

    // Taps a button the builder wired, found by name under the given object (the canvas when null).
    static void Tap(string name, GameObject under = null) =>
        (under ?? M.ExitUI.transform.parent.gameObject).transform.Find(name).GetComponent<Button>().onClick.Invoke();

    static void Key(KeyCode key)
    {
        // Simulates the key being released, then one step lets Update see it.
        Input.SimulateKeyUp(key);
        Engine.Step();
    }

    static Player Token(int seat, int j) => M.Game[seat].Player[j];

    // Steps until the token stands on the seat's cell; returns the cells of that way it was seen over on the way.
    static List<int> Walk(Player token, int seat, int cell, float seconds = 3f)
    {
        // seen collects way indices in the order the token first comes within 20 units of them.
        // For a token on 53 moved by 3, it ends as [53, 54, 55, 56].
        var seen = new List<int>();
        var way = M.Game[seat].Way;
        Assert.True(RunUntil(() =>
        {
            for (int i = 0; i < way.Count; i++)
                if (Vector3.Distance(token.transform.position, way[i].transform.position) < 20 && !seen.Contains(i)) seen.Add(i);
            // Arrival needs all three at once: listed in the cell's Players, parented to the cell,
            // and Index equal to the cell.
            return way[cell].Players.Contains(token) && token.transform.parent == way[cell].transform && token.Index == cell;
        }, seconds));
        return seen;
    }

    [Fact]
    public void PrivateJoinShowsTheRoomPotRotatedSeatsAndCountdown()
    {
        // Room 1234 with a fee of 50. The pot checked below is fee times players, 50 × 2 = 100.
        Server.OpenTable("1234", 50, 2, 4);
        Server.Seat("1234", "other");
        Join("players=2", "fee=50", "color=1");
        // "other" was seated first and took seat 0, so the local player gets seat 2.
        Assert.Equal(2, M.LOCALPLAYERID);
        Assert.Equal("1234", M.txtroomcode.text);
        Assert.Equal("100", M.txtRoomAmount.text);
        Assert.Equal("Room code : 1234", M.txtjoincode.text);
        // The local seat keeps the first on-screen slot and the local colour.
        Assert.Equal("green panel", M.UIPlayer[2].name);
        Assert.Equal("yellow board", M.UIPlayer[2].profileboard.sprite.name);
        Assert.Equal("player1", M.UIPlayer[2].txtPlayerName.text);
        Assert.Equal("other", M.UIPlayer[0].txtPlayerName.text);
        Assert.Equal("other", M.joinProfiles[0].txtname.text);
        Assert.True(M.JoinWaitScreen.activeSelf);
        // After 2.1 seconds, the join countdown reads 01:59.
        Engine.Run(2.1f);
        Assert.Equal("01:59", M.txtWaitJoinTime.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void JoinFailsWithTheServersMessageOrAfterFifteenSeconds()
    {
        Scenes.StartScene(2, "room=9999");
        // The table is removed before the join request is handled, so the server answers with its
        // failure message.
        Server.Tables.Remove("9999");
        Assert.True(RunUntil(() => M.JoinfaliedUI.activeSelf, 4f));
        Assert.Equal("No table with this room code", M.txtJoinfaliedInfo.text);
        // Back returns to scene 1 and sends exactly one leaveTable.
        Tap("Back", M.JoinfaliedUI);
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(Received("leaveTable"));

        // With joinTable muted, the server never answers. The failure panel is still hidden at 16
        // seconds and shown by 17.5.
        Server.Muted.Add("joinTable");
        Scenes.StartScene(2, "room=1234");
        Engine.Run(16f);
        Assert.False(M.JoinfaliedUI.activeSelf);
        Engine.Run(1.5f);
        Assert.True(M.JoinfaliedUI.activeSelf);
        Assert.Equal("Table join time out please try again", M.txtJoinfaliedInfo.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PublicJoinSendsPlayersFeeAndTokensAndSeatsAtAPublicTable()
    {
        Scenes.StartScene(2, "public", "players=4", "fee=20", "tokens=4");
        Assert.True(RunUntil(() => M.ISSeated, 4f));
        // Every value is sent as a JSON string, including the numbers.
        Assert.Equal("{\"token\":\"player1\",\"no_of_players\":\"4\",\"room_fee\":\"20\",\"no_of_tokens\":\"4\"}", Received("joinPublicTabel").Single());
        // The room code on screen is the key of the public table the server created.
        GameServer.Table table = Server.Tables[M.txtroomcode.text];
        Assert.True(table.is_public);
        Assert.Equal("player1", table.users[0].token);
        // The pot is 4 players × 20 fee = 80.
        Assert.Equal("80", M.txtRoomAmount.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NobodyComingLeavesTheTableWhenTheCountdownEnds()
    {
        Join("players=2");
        // With nobody else seated, the table is still open after 118 seconds and nothing has been
        // sent.
        Engine.Run(118f, 0.1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Received("leaveTable"));
        // By 121 seconds, the client has left. The server then clears the local seat's token.
        Engine.Run(3f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(Received("leaveTable"));
        Assert.Null(Table.users[0].token);
        Assert.True(OBTATIAHud.Instance.Hud.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PlayersJoiningAndLeavingShowAndHideTheirSeat()
    {
        Join("players=2");
        // bob takes the free seat 2 of the two-player table.
        Server.Seat("1234", "bob");
        Engine.Run(0.1f);
        Assert.Equal("bob", M.UIPlayer[2].txtPlayerName.text);
        Assert.Equal("bob", M.joinProfiles[2].txtname.text);
        Assert.Equal("bob Join the game", ToastMessage.Instance.LastMessage);

        // Seat 2 leaving hides its panel and tokens, shows LeftImage and clears its join profile.
        Send("playerLeft", new { room = "1234", position = 2 });
        Engine.Run(0.1f);
        Assert.False(M.UIPlayer[2].Parent.activeSelf);
        Assert.True(M.UIPlayer[2].LeftImage.gameObject.activeSelf);
        Assert.All(M.Game[2].Player, p => Assert.False(p.gameObject.activeSelf));
        Assert.Equal("", M.joinProfiles[2].txtname.text);
        Assert.Equal("bob Left the game", ToastMessage.Instance.LastMessage);

        // A playerJoin for the same seat shows the panel and tokens again.
        Send("playerJoin", new { room = "1234", position = 2, name = "carol" });
        Engine.Run(0.1f);
        Assert.True(M.UIPlayer[2].Parent.activeSelf);
        Assert.All(M.Game[2].Player, p => Assert.True(p.gameObject.activeSelf));

        // A playerLeft for the local seat 0 sends the client back to scene 1.
        Send("playerLeft", new { room = "1234", position = 0 });
        Engine.Run(0.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StartGamePlacesTokensShowsTheTurnAndTheTimedOutTurnLocksTheDice()
    {
        // Seat 0 has a token on 5 and one on 56, which counts as finished. Seat 2 has token 1 on
        // 20.
        Play(0, new[] { 5, -1, -1, 56 }, new[] { -1, 20, -1, -1 });
        Assert.False(M.JoinWaitScreen.activeSelf);
        Assert.Same(M.Game[0].Way[5].transform, Token(0, 0).transform.parent);
        Assert.True(Token(0, 3).IsFinished);
        Assert.Same(M.Game[2].Way[20].transform, Token(2, 1).transform.parent);
        // Turn 0, so only seat 0's dice is shown and clickable.
        Assert.True(M.Game[0].Dice.gameObject.activeSelf);
        Assert.True(M.Game[0].Dice.image.raycastTarget);
        Assert.False(M.Game[2].Dice.gameObject.activeSelf);
        Engine.Run(2.1f);
        // After 2.1 seconds, the turn timer reads 29, so it started from 30.
        Assert.Equal("29", M.UIPlayer[0].Timertext.text);
        // Once the timer runs out, seat 0's dice is hidden and no longer clickable.
        Engine.Run(30f);
        Assert.False(M.Game[0].Dice.gameObject.activeSelf);
        Assert.False(M.Game[0].Dice.image.raycastTarget);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RollingTheDiceSendsDiceRolledAndShowsTheServersValue()
    {
        Play(2);
        // A second Random with the same seed gives the same sequence. So rolled matches the
        // server's first draw, as long as the server also calls Next(1, 7), which returns 1 to 6.
        Server.Rolls = new System.Random(7);
        int rolled = new System.Random(7).Next(1, 7);
        // Seat 0 must roll with [6, 6] pending. The history shows the last value, 6.
        Turn("make_diceroll", 0, 6, 6);
        Assert.True(M.Game[0].Dice.image.raycastTarget);
        Assert.True(M.UIPlayer[0].imgDiceHistory[0].enabled);
        Assert.Equal("6", M.UIPlayer[0].imgDiceHistory[0].sprite.name);
        Assert.Equal(SoundManager.Instance.clipYourTurn, SoundManager.Instance.ADSExtra.clip);

        M.Game[0].Dice.onClick.Invoke();
        Engine.Run(0.1f);
        Assert.False(M.Game[0].Dice.image.raycastTarget);
        // After the tap, the client sends one dice_rolled listing a single pending 6.
        Assert.Equal("{\"room\":\"1234\",\"pending_dices\":\"[6]\"}", Received("dice_rolled").Single());
        Engine.Run(0.6f);
        Assert.Equal(rolled.ToString(), M.Game[0].Dice.image.sprite.name);
        // The server's value is added after the kept 6.
        Assert.Equal(new[] { 6, rolled }, M.DiceArray);

        // A roll by another seat shows that seat's dice with the sent value once the animation
        // ends.
        Send("dice_rolled", new { room = "1234", position = 2, dice_value = 4 });
        Engine.Run(0.7f);
        Assert.True(M.Game[2].Dice.gameObject.activeSelf);
        Assert.Equal("4", M.Game[2].Dice.image.sprite.name);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ALoneMovableTokenMovesByItselfCellByCell()
    {
        // Only token 1 is out. A 3 cannot bring a home token out, so the client moves token 1 by
        // itself, 53 + 3 = 56.
        Play(2, new[] { -1, 53, -1, -1 });
        Turn("make_move", 0, 3);
        Assert.Equal(new[] { 53, 54, 55, 56 }, Walk(Token(0, 1), 0, 56));
        // pending_dices lists the dice as they stood before this move.
        Assert.Equal("{\"room\":\"1234\",\"player_index\":\"0\",\"token_index\":\"1\",\"dice_value\":\"3\",\"pending_dices\":\"[3]\"}", Received("move_made").Single());
        Assert.Equal(56, Table.users[0].tokens[1]);
        // Cell 56 finishes it.
        Assert.True(Token(0, 1).IsFinished);
        Assert.Equal(1, M.UIPlayer[0].HomeParticle.PlayCount);
        // SetChild lays out a lone token in its one slot.
        Assert.Equal(Vector3.zero, Token(0, 1).transform.localPosition);
        Assert.Equal(0.65f, Token(0, 1).transform.localScale.x, 3);
        // The only die, the 3, has been used.
        Assert.Empty(M.DiceArray);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SeveralMovableTokensAreHighlightedAndTheTappedOneMoves()
    {
        // Tokens on 5 and 10 can both use the 3, so nothing moves until one is tapped.
        Play(2, new[] { 5, 10, -1, -1 });
        Turn("make_move", 0, 3);
        Engine.Run(1f);
        Assert.Empty(Received("move_made"));
        Assert.Equal(new[] { true, true, false, false }, M.Game[0].Player.Select(p => p.GetComponent<Image>().raycastTarget));
        Token(0, 1).GetComponent<Button>().onClick.Invoke();
        // The tapped token goes 10 + 3 = 13.
        Walk(Token(0, 1), 0, 13);
        Assert.Same(M.Game[0].Way[5].transform, Token(0, 0).transform.parent);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WithSeveralDiceTheValuePanelOffersThemAndMovesByTheChosenOne()
    {
        Play(2, new[] { 51, -1, -1, -1 });
        // Three dice are pending for the one token out, on 51.
        Turn("make_move", 0, 6, 3, 2);
        Engine.Run(0.2f);
        Token(0, 0).GetComponent<Button>().onClick.Invoke();
        Engine.Run(0.1f);
        Assert.True(M.ValueSelectionPanel.activeSelf);
        Assert.Equal(new[] { "6", "3", "2" }, M.dbuttons.Select(b => b.GetComponentInChildren<Text>().text));
        // 51 + 6 passes cell 56: that value is offered but not clickable.
        Assert.Equal(new[] { false, true, true }, M.dbuttons.Select(b => b.interactable));
        // Choosing 3 moves it 51 + 3 = 54 and leaves [6, 2].
        M.dbuttons[1].onClick.Invoke();
        Walk(Token(0, 0), 0, 54);
        Assert.False(M.ValueSelectionPanel.activeSelf);
        Assert.Equal(new[] { 6, 2 }, M.DiceArray);
        // The sent move lists all three dice it was made from.
        Assert.Contains("\"dice_value\":\"3\",\"pending_dices\":\"[6,3,2]\"", Received("move_made").Single());
        // The check after the move highlights the tokens the remaining dice can move.
        Engine.Run(1.6f);
        // The 6 can bring the home tokens out, and the token on 54 can take the 2 to reach 56.
        Assert.All(M.Game[0].Player, p => Assert.True(p.GetComponent<Image>().raycastTarget));
        // A token at home with one 6 among the dice leaves with it, without the panel.
        Token(0, 2).GetComponent<Button>().onClick.Invoke();
        Assert.False(M.ValueSelectionPanel.activeSelf);
        Walk(Token(0, 2), 0, 0);
        // Bringing the token out used the 6 and left only the 2.
        Assert.Equal(new[] { 2 }, M.DiceArray);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HomeTokensLeaveOnlyOnSixOrOneAndAllFourAtHomeBringTheFirstOut()
    {
        Play(2);
        // With all four at home, a 4 moves nothing and highlights nothing.
        Turn("make_move", 0, 4);
        Engine.Run(1f);
        Assert.Empty(Received("move_made"));
        Assert.All(M.Game[0].Player, p => Assert.False(p.GetComponent<Image>().raycastTarget));
        // With all four at home, a 1 brings token 0 out by itself.
        Turn("make_move", 0, 1);
        Walk(Token(0, 0), 0, 0);
        Assert.True(Token(0, 0).IsActive);
        Assert.Contains("\"token_index\":\"0\",\"dice_value\":\"1\"", Received("move_made").Single());
        // With one token out, a 6 lets all four move: the player picks.
        Engine.Run(1f);
        Turn("make_move", 0, 6);
        Engine.Run(1f);
        // No second move_made was sent: with several movable tokens, the client waits for a tap.
        Assert.Single(Received("move_made"));
        Assert.All(M.Game[0].Player, p => Assert.True(p.GetComponent<Image>().raycastTarget));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AnotherSeatsMoveWalksItsTokenToItsCell()
    {
        Play(2, null, new[] { 5, -1, -1, -1 });
        // Another seat's move comes without pending dice. Its token walks 5 to 9, cell by cell.
        Send("move_made", new { room = "1234", player_index = "2", token_index = "0", dice_value = "4" });
        Assert.Equal(new[] { 5, 6, 7, 8, 9 }, Walk(Token(2, 0), 2, 9));
        // A 6 brings seat 2's home token 1 onto cell 0.
        Send("move_made", new { room = "1234", player_index = "2", token_index = "1", dice_value = "6" });
        Walk(Token(2, 1), 2, 0);
        // The client's own copy of the table follows both moves.
        Assert.Equal(new[] { 9, 0, -1, -1 }, M.rootObject.table.users[2].tokens);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void AKilledTokenWalksBackAndReturnsHome()
    {
        Play(2, null, new[] { 5, 20, -1, -1 });
        Player token = Token(2, 0);
        Send("move_made", new { room = "1234", player_index = "2", token_index = "0", dice_value = "4" });
        Walk(token, 2, 9);
        // Token 2 of seat 2 is still at home, so its parent is the yard the killed token returns
        // to.
        Transform yard = M.Game[2].Player[2].transform.parent;
        Send("token_killed", new { room = "1234", dead_tokens = new[] { new { user = 2, token = 0 } } });
        var seen = new List<int>();
        // The cells passed within 1 unit are recorded. The loop stops once the token is back in
        // the yard at its StartPos.
        Assert.True(RunUntil(() =>
        {
            for (int i = 0; i <= 9; i++)
                if (Vector3.Distance(token.transform.position, M.Game[2].Way[i].transform.position) < 1 && !seen.Contains(i)) seen.Add(i);
            return token.transform.parent == yard && token.transform.position == token.StartPos;
        }, 2f));
        // Expected order: 9, 8, … 0, i.e. backward along the way.
        Assert.Equal(Enumerable.Range(0, 10).Reverse(), seen);
        Assert.Equal(-1, token.Index);
        Assert.False(token.IsActive);
        Assert.Empty(M.Game[2].Way[9].Players);
        // A token placed from the table is listed on its cell too: killed, it walks back the same way.
        Send("token_killed", new { room = "1234", dead_tokens = new[] { new { user = 2, token = 1 } } });
        Assert.True(RunUntil(() => Token(2, 1).transform.parent == yard, 4f));
        Assert.Empty(M.Game[2].Way[20].Players);
        Assert.Equal(-1, Token(2, 1).Index);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CompleteTurnShowsTheRankAndEndGameTheWinPanel()
    {
        Play(0);
        // Seat 2 finishing first gets the "1st" sprite on LeftImage, and its dice is hidden.
        Send("complete_turn", new { room = "1234", player_position = 2, rank = 1 });
        Engine.Run(0.1f);
        Assert.True(M.UIPlayer[2].LeftImage.gameObject.activeSelf);
        Assert.Equal("1st", M.UIPlayer[2].LeftImage.sprite.name);
        Assert.False(M.Game[2].Dice.gameObject.activeSelf);

        // The local player, index 0, is ranked first and wins 180.
        Send("end_game", new { room = "1234", game_data = new[] { new { player_index = 0, name = "player1", rank = 1, amount = 180 } } });
        Engine.Run(0.3f);
        WinLossScreen screen = WinLossScreen.Instance;
        // The win panel is still hidden at 0.3 seconds and shown by 0.7.
        Assert.False(screen.WinUI.activeSelf);
        Engine.Run(0.4f);
        Assert.True(screen.WinUI.activeSelf);
        Assert.Equal("You are Winner", screen.txtwinuserrank.text);
        Assert.Equal("You are a winner of 180 credits", screen.txtwinuseramount.text);
        Assert.Equal("Room Code : 1234", screen.txtwinroomcode.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Theory]
    [InlineData(4, 0, "b c player1 d")]
    [InlineData(3, 2, "b  player1 c")]
    [InlineData(2, 2, "b   Asha")]
    public void EndGameShowsTheLossPanelWithTheRankedPlayers(int players, int myRank, string slots)
    {
        // The local player joins as token asha, whose name is Asha.
        Server.Users["asha"] = new GameServer.User { id = "9", name = "Asha" };
        Join("players=" + players, "token=asha");
        // Index 0 is the local player with the case's rank. b is first, c is second only with four
        // players, and the rest are 0.
        var ranks = new[] { myRank, 1, players == 4 ? 2 : 0, 0 };
        var names = new[] { "player1", "b", "c", "d" };
        // Amounts are 0, 10, 20 and 30 by index.
        Send("end_game", new { room = "1234", game_data = Enumerable.Range(0, 4).Select(i => new { player_index = i, name = names[i], rank = ranks[i], amount = 10 * i }) });
        Engine.Run(0.7f);
        WinLossScreen screen = WinLossScreen.Instance;
        Assert.False(screen.WinUI.activeSelf);
        Assert.True(screen.LossUI.activeSelf);
        Assert.Equal("Room Code : 1234", screen.txtlossroomcode.text);
        // Each loser slot gives its name, or an empty string when hidden, joined by spaces. For 2
        // players: "b", "", "", "Asha".
        Assert.Equal(slots, string.Join(" ", screen.lossers.Select(l => l.Parent.activeSelf ? l.txtName.text : "")));
        Assert.Equal(4, screen.lossers.Count);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EmojisOpenSendPlayAtTheSeatAndClose()
    {
        Play(0);
        // The emoji panel opens from the canvas button.
        Tap("EmojiButton");
        Assert.True(M.EmojiUI.activeSelf);
        // Picking emoji 2 closes the panel and sends it for the local seat 0.
        Tap("Emoji 2", M.EmojiUI);
        Assert.False(M.EmojiUI.activeSelf);
        Engine.Run(0.1f);
        Assert.Equal("{\"room\":\"1234\",\"position\":\"0\",\"emoji_index\":\"2\"}", Received("send_emoji").Single());
        Transform emoji = M.EmojiParent.GetChild(0);
        // The emoji appears at seat 0's EmojiPos and is gone within another 0.5 seconds.
        Assert.Equal(M.Game[0].EmojiPos.position, emoji.position);
        Assert.StartsWith("emoji 2", emoji.GetComponent<Image>().sprite.name);
        Engine.Run(0.5f);
        Assert.Equal(0, M.EmojiParent.childCount);

        // An emoji received for seat 2 plays at seat 2's EmojiPos.
        Send("received_emoji", new { room = "1234", position = "2", emoji_index = "1" });
        Engine.Run(0.1f);
        Assert.Equal(M.Game[2].EmojiPos.position, M.EmojiParent.GetChild(0).position);
        Assert.StartsWith("emoji 1", M.EmojiParent.GetChild(0).GetComponent<Image>().sprite.name);

        Tap("EmojiButton");
        Tap("Close", M.EmojiUI);
        Assert.False(M.EmojiUI.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void LifeDeductTakesAHeartAndSkippingWithNoLivesLeftRemovesTheSeat()
    {
        Play(0, new[] { 5, -1, -1, -1 });
        // One deduction for seat 2 turns off the last of its three hearts.
        Send("life_deduct", new { room = "1234", position = 2 });
        Engine.Run(0.1f);
        Assert.Equal(new[] { "life on", "life on", "life off" }, M.UIPlayer[2].Health.Select(h => h.sprite.name));

        // Three skips turn off all three of the local seat's hearts, yet the seat stays available.
        for (int i = 0; i < 3; i++) Tap("SkipButton");
        Assert.All(M.UIPlayer[0].Health, h => Assert.Equal("life off", h.sprite.name));
        Assert.True(M.Game[0].ISAvailable);
        // A fourth skip with no hearts left removes the seat: its tokens are hidden and moved
        // under TopUI, and LeftImage is shown.
        Tap("SkipButton");
        Assert.False(M.Game[0].ISAvailable);
        Assert.All(M.Game[0].Player, p => Assert.False(p.gameObject.activeSelf));
        Assert.True(M.UIPlayer[0].LeftImage.gameObject.activeSelf);
        Assert.Same(M.TopUI, Token(0, 0).transform.parent);
        // The ping goes on after the skips.
        int pings = Received("ping").Length;
        Engine.Run(11f);
        Assert.True(Received("ping").Length > pings);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ExitPanelOpensClosesAndYesLeavesTheTable()
    {
        Play(0);
        // Releasing Escape opens the exit panel, the same one ExitButton opens.
        Key(KeyCode.Escape);
        Assert.True(M.ExitUI.activeSelf);
        Tap("No", M.ExitUI);
        Assert.False(M.ExitUI.activeSelf);
        Tap("ExitButton");
        Assert.True(M.ExitUI.activeSelf);
        Tap("Yes", M.ExitUI);
        Engine.Run(0.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // Leaving sends the player token and the room.
        Assert.Equal("{\"token\":\"player1\",\"room\":\"1234\"}", Received("leaveTable").Single());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BackFromTheBackgroundRestoresBoardTurnDiceAndTimer()
    {
        Play(2);
        // Releasing M sends go_in_background. The table is then changed on the server while the
        // client is away.
        Key(KeyCode.M);
        Engine.Run(0.1f);
        Assert.Single(Received("go_in_background"));
        Table.game_started = true;
        Table.current_turn = 0;
        Table.dices_rolled = new List<int> { 6, 4 };
        Table.users[0].tokens = new List<int> { 12, -1, -1, -1 };
        // Releasing N sends join_previous. The client then rebuilds the board, dice and turn from
        // the changed table.
        Key(KeyCode.N);
        Engine.Run(0.1f);
        Assert.Single(Received("join_previous"));
        Assert.Same(M.Game[0].Way[12].transform, Token(0, 0).transform.parent);
        Assert.Contains(Token(0, 0), M.Game[0].Way[12].Players);
        // A roll turn drops the roll in progress and keeps the pending 6.
        Assert.Equal(new[] { 6 }, M.DiceArray);
        Assert.Equal("6", M.Game[0].Dice.image.sprite.name);
        Assert.True(M.Game[0].Dice.image.raycastTarget);
        Assert.False(M.Game[2].Dice.gameObject.activeSelf);
        Assert.True(M.UIPlayer[0].imgDiceHistory[0].enabled);
        Engine.Run(2.1f);
        // The turn timer starts again from 30.
        Assert.Equal("29", M.UIPlayer[0].Timertext.text);
        Assert.False(OBTATIAHud.Instance.Hud.activeSelf);
        // Back again on a roll turn before anything is rolled, with the token moved on meanwhile.
        Key(KeyCode.M);
        Table.dices_rolled = new List<int>();
        Table.users[0].tokens = new List<int> { 15, -1, -1, -1 };
        Key(KeyCode.N);
        Engine.Run(0.1f);
        Assert.Empty(M.DiceArray);
        // The token is listed only on its new cell, 15, and no longer on 12.
        Assert.Equal(new[] { Token(0, 0) }, M.Game[0].Way[15].Players);
        Assert.Empty(M.Game[0].Way[12].Players);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ReconnectRejoinsOrLeavesAndLongAbsenceReturnsToTheLobby()
    {
        Play(2);
        // A connect event makes the client send join again, for two in all, and one join_previous.
        // It stays in scene 2.
        Server.Send("connect", (string)null);
        Engine.Run(0.2f);
        Assert.Equal(2, Received("join").Length);
        Assert.Single(Received("join_previous"));
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);

        // 60 seconds without focus keeps the game. 91 seconds sends the client back to scene 1.
        Engine.Broadcast("OnApplicationFocus", false);
        Engine.Run(60f, 0.5f);
        Engine.Broadcast("OnApplicationFocus", true);
        Engine.Step();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Engine.Broadcast("OnApplicationFocus", false);
        Engine.Run(91f, 0.5f);
        Engine.Broadcast("OnApplicationFocus", true);
        Engine.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);

        Join("players=2");
        // Once the server marks the local seat as left, a reconnect sends the client back to scene
        // 1.
        Table.users[0].is_left = true;
        Server.Send("connect", (string)null);
        Engine.Run(0.2f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void UnansweredPingsShowTheReconnectingHudAndAnAnswerHidesIt()
    {
        Join("players=2");
        Engine.Run(11f);
        // 11 seconds produce two pings.
        Assert.Equal(2, Received("ping").Length);
        Assert.Equal(InternetStatus.On, M.currentInternetStatus);
        // With pings unanswered, after 20 more seconds the status is Off and the hud shows
        // "Reconnecting...".
        Server.Muted.Add("ping");
        Engine.Run(20f);
        Assert.Equal(InternetStatus.Off, M.currentInternetStatus);
        Assert.True(OBTATIAHud.Instance.Hud.activeSelf);
        Assert.Equal("Reconnecting...", OBTATIAHud.Instance.HudMessage.text);
        // One pong brings the status back On within 5.1 seconds and hides the hud.
        Send("pong", new { });
        Engine.Run(5.1f);
        Assert.Equal(InternetStatus.On, M.currentInternetStatus);
        Assert.False(OBTATIAHud.Instance.Hud.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RejoinAfterAReloadRestoresTheBoardTurnAndPendingMove()
    {
        Server.OpenTable("1234", 10, 2, 4);
        Server.Seat("1234", "player1");
        Server.Seat("1234", "other");
        Table.game_started = true;
        Table.current_turn_type = "move";
        Table.dices_rolled = new List<int> { 3 };
        Table.users[0].tokens = new List<int> { 5, -1, -1, -1 };
        Table.users[2].tokens = new List<int> { 30, -1, -1, -1 };
        // With rejoin, the client sends join_previous instead of joinTable.
        Scenes.StartScene(2, "room=1234", "players=2", "rejoin");
        Engine.Run(2.5f);
        Assert.Single(Received("join_previous"));
        Assert.Empty(Received("joinTable"));
        Assert.Same(M.Game[2].Way[30].transform, Token(2, 0).transform.parent);
        Assert.True(M.Game[0].Dice.gameObject.activeSelf);
        Assert.False(M.Game[2].Dice.gameObject.activeSelf);
        Assert.False(M.JoinWaitScreen.activeSelf);
        // The pending 3 can only move the token on 5, so it goes to 8 by itself.
        Walk(Token(0, 0), 0, 8);
        Assert.Contains("\"token_index\":\"0\",\"dice_value\":\"3\"", Received("move_made").Single());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TokenListPlacesTokensKnockKnockAnswersAndTestingDicePicksTheRoll()
    {
        Play(0);
        Table.users[2].tokens = new List<int> { 7, -1, -1, 56 };
        // Asks for the token list, and the client places seat 2's tokens from the server's table.
        M.RequestForTokenList();
        Engine.Run(0.1f);
        Assert.Same(M.Game[2].Way[7].transform, Token(2, 0).transform.parent);
        Assert.True(Token(2, 3).IsFinished);
        // Each seat's tokens are found by user id, in whatever order they come.
        Send("tokenList", new { room = "1234", tokens = new[] { new { user_id = Table.users[2].id, tokens = new[] { 9, -1, -1, 56 } }, new { user_id = Table.users[0].id, tokens = new[] { 3, -1, -1, -1 } } } });
        Engine.Run(0.1f);
        Assert.Equal((3, 9), (Token(0, 0).Index, Token(2, 0).Index));
        // knock_knock sends a fixed test payload.
        M.knock_knock();
        Engine.Run(0.1f);
        Assert.Equal("{\"test\":\"Hello\"}", Received("knock_knock").Single());
        // Tapping TestDice 4 makes GiveDiceVal return 4.
        Tap("TestDice 4", M.TestingDices);
        Assert.Equal(4, (int)M.GiveDiceVal());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EventsOfAnotherRoomChangeNothing()
    {
        Play(0, null, new[] { 5, -1, -1, -1 });
        foreach (string ev in new[] { "playerLeft", "life_deduct", "complete_turn", "end_game" })
            Send(ev, new { room = "9999", position = 2, player_position = 2, rank = 1, game_data = new object[0] });
        Send("move_made", new { room = "9999", player_index = "2", token_index = "0", dice_value = "4" });
        Send("received_emoji", new { room = "9999", position = "2", emoji_index = "1" });
        Send("token_killed", new { room = "9999", dead_tokens = new[] { new { user = 2, token = 0 } } });
        // Snapshot of the dice, to check that no foreign-room event changed them.
        var dice = M.DiceArray.ToList();
        var tokens = new[] { new { user_id = Table.users[0].id, tokens = new[] { 1, -1, -1, -1 } }, new { user_id = Table.users[2].id, tokens = new[] { 40, -1, -1, -1 } } };
        Send("make_diceroll", new { room = "9999", position = 2, dices_rolled = new[] { 3 }, dice = 3, tokens });
        Send("make_move", new { room = "9999", position = 2, dices_rolled = new[] { 6, 2 } });
        Engine.Run(1f);
        // Every check below matches the state before the room-9999 events.
        Assert.Equal(dice, M.DiceArray);
        Assert.True(M.UIPlayer[2].Parent.activeSelf);
        Assert.False(M.UIPlayer[2].LeftImage.gameObject.activeSelf);
        Assert.Equal("life on", M.UIPlayer[2].Health[2].sprite.name);
        Assert.Same(M.Game[2].Way[5].transform, Token(2, 0).transform.parent);
        Assert.Equal(0, M.EmojiParent.childCount);
        Assert.False(WinLossScreen.Instance.WinUI.activeSelf || WinLossScreen.Instance.LossUI.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }
}
