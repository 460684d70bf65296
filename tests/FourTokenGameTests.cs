// Scene 2, the four-token online game, driven as a player and the game-server stand-in would drive it.
using System.Linq;
using System.Text.Json;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FourTokenGameTests : EngineTest
{
    static readonly JsonSerializerOptions Fields = new JsonSerializerOptions { IncludeFields = true };
    static OnLineGameManager M => OnLineGameManager.Instance;
    static GameServer Server => GameServer.Current;
    static GameServer.Table Table => Server.Tables["1234"];

    static void Send(string ev, object data) => Server.Send(ev, JsonSerializer.Serialize(data, Fields));

    static string[] Received(string ev) => Server.Received.Where(e => e.name == ev).Select(e => e.data?.ToString()).ToArray();

    // Starts scene 2 at private table 1234 and steps until the local player is seated.
    static void Join(params string[] choices)
    {
        Scenes.StartScene(2, choices.Prepend("room=1234").ToArray());
        Assert.True(RunUntil(() => M != null && M.ISSeated, 4f));
    }

    // A two-player game: the local player at seat 0, "other" at seat 2, tokens as given; startGame gives the turn.
    static void Play(int turn, int[] mine = null, int[] others = null)
    {
        Join("players=2");
        Server.Seat("1234", "other");
        Table.users[0].tokens = (mine ?? new[] { -1, -1, -1, -1 }).ToList();
        Table.users[2].tokens = (others ?? new[] { -1, -1, -1, -1 }).ToList();
        Send("startGame", new { room = "1234", position = turn, dice = 0, table = Table });
        Engine.Run(0.1f);
    }

    // make_diceroll or make_move for a seat with the given pending dice.
    static void Turn(string ev, int seat, params int[] dice)
    {
        var tokens = Table.users.Select(u => new { user_id = u.id, u.tokens });
        Send(ev, new { room = "1234", position = seat, dices_rolled = dice, dice = dice.LastOrDefault(), tokens });
        Engine.Run(0.1f);
    }

    static Player Token(int seat, int j) => M.Game[seat].Player[j];

    [Fact]
    public void PrivateJoinShowsTheRoomPotRotatedSeatsAndCountdown()
    {
        Server.OpenTable("1234", 50, 2, 4);
        Server.Seat("1234", "other");
        Join("players=2", "fee=50", "color=1");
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
        Engine.Run(2f);
        Assert.Equal("01:59", M.txtWaitJoinTime.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void JoinFailsWithTheServersMessageOrAfterFifteenSeconds()
    {
        Scenes.StartScene(2, "room=9999");
        Server.Tables.Remove("9999");
        Assert.True(RunUntil(() => M.JoinfaliedUI.activeSelf, 4f));
        Assert.Equal("No table with this room code", M.txtJoinfaliedInfo.text);

        SceneManager.LoadScene(1);
        Engine.Step();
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
        Assert.Equal("{\"token\":\"player1\",\"no_of_players\":\"4\",\"room_fee\":\"20\",\"no_of_tokens\":\"4\"}", Received("joinPublicTabel").Single());
        GameServer.Table table = Server.Tables[M.txtroomcode.text];
        Assert.True(table.is_public);
        Assert.Equal("player1", table.users[0].token);
        Assert.Equal("80", M.txtRoomAmount.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void NobodyComingLeavesTheTableWhenTheCountdownEnds()
    {
        Join("players=2");
        Engine.Run(118f, 0.1f);
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Received("leaveTable"));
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
        Server.Seat("1234", "bob");
        Engine.Run(0.1f);
        Assert.Equal("bob", M.UIPlayer[2].txtPlayerName.text);
        Assert.Equal("bob", M.joinProfiles[2].txtname.text);
        Assert.Equal("bob Join the game", ToastMessage.Instance.LastMessage);

        Send("playerLeft", new { room = "1234", position = 2 });
        Engine.Run(0.1f);
        Assert.False(M.UIPlayer[2].Parent.activeSelf);
        Assert.True(M.UIPlayer[2].LeftImage.gameObject.activeSelf);
        Assert.All(M.Game[2].Player, p => Assert.False(p.gameObject.activeSelf));
        Assert.Equal("", M.joinProfiles[2].txtname.text);
        Assert.Equal("bob Left the game", ToastMessage.Instance.LastMessage);

        Send("playerJoin", new { room = "1234", position = 2, name = "carol" });
        Engine.Run(0.1f);
        Assert.True(M.UIPlayer[2].Parent.activeSelf);
        Assert.All(M.Game[2].Player, p => Assert.True(p.gameObject.activeSelf));

        Send("playerLeft", new { room = "1234", position = 0 });
        Engine.Run(0.1f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void StartGamePlacesTokensShowsTheTurnAndTheTimedOutTurnLocksTheDice()
    {
        Play(0, new[] { 5, -1, -1, 56 }, new[] { -1, 20, -1, -1 });
        Assert.False(M.JoinWaitScreen.activeSelf);
        Assert.Same(M.Game[0].Way[5].transform, Token(0, 0).transform.parent);
        Assert.True(Token(0, 3).IsFinished);
        Assert.Same(M.Game[2].Way[20].transform, Token(2, 1).transform.parent);
        Assert.True(M.Game[0].Dice.gameObject.activeSelf);
        Assert.True(M.Game[0].Dice.image.raycastTarget);
        Assert.False(M.Game[2].Dice.gameObject.activeSelf);
        Engine.Run(2f);
        Assert.Equal("29", M.UIPlayer[0].Timertext.text);
        Engine.Run(30f);
        Assert.False(M.Game[0].Dice.gameObject.activeSelf);
        Assert.False(M.Game[0].Dice.image.raycastTarget);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void RollingTheDiceSendsDiceRolledAndShowsTheServersValue()
    {
        Play(2);
        Server.Rolls = new System.Random(7);
        int rolled = new System.Random(7).Next(1, 7);
        Turn("make_diceroll", 0, 6, 6);
        Assert.True(M.Game[0].Dice.image.raycastTarget);
        Assert.True(M.UIPlayer[0].imgDiceHistory[0].enabled);
        Assert.Equal("6", M.UIPlayer[0].imgDiceHistory[0].sprite.name);
        Assert.Equal(SoundManager.Instance.clipYourTurn, SoundManager.Instance.ADSExtra.clip);

        M.Game[0].Dice.onClick.Invoke();
        Engine.Run(0.1f);
        Assert.False(M.Game[0].Dice.image.raycastTarget);
        Assert.Equal("{\"room\":\"1234\",\"pending_dices\":\"[6]\"}", Received("dice_rolled").Single());
        Engine.Run(0.6f);
        Assert.Equal(rolled.ToString(), M.Game[0].Dice.image.sprite.name);
        Assert.Equal(new[] { 6, rolled }, M.DiceArray);

        Send("dice_rolled", new { room = "1234", position = 2, dice_value = 4 });
        Engine.Run(0.7f);
        Assert.True(M.Game[2].Dice.gameObject.activeSelf);
        Assert.Equal("4", M.Game[2].Dice.image.sprite.name);
        Assert.Empty(Engine.Exceptions);
    }
}
