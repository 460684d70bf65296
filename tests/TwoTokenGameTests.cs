// The two-token quick game (scene 3) played against the game-server stand-in.
using System.Linq;
using SocketIO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class TwoTokenGameTests : EngineTest
{
    static GameServer Server => GameServer.Current;
    static TwoTokenGame G => TwoTokenGame.Instance;

    static int Count(string ev) => Server.Received.Count(r => r.name == ev);

    // A value the client sent with its last request of that name.
    static string Sent(string ev, string key) => Server.Received.Last(r => r.name == ev).data.GetField(key).ToString().Trim('"');

    static bool Scene(int i) => SceneManager.GetActiveScene().buildIndex == i;

    static void Load(params string[] choices) => Scenes.StartScene(3, choices);

    // Scene 3 at private room 4321 for two players, seated at seat 0.
    static void Join()
    {
        Load("room=4321", "players=2");
        Assert.True(RunUntil(() => G != null && G.ISSeated, 5f));
    }

    [Fact]
    public void PrivateAndQuickJoinWithFailureTimeOutAndEmptyTableCountdown()
    {
        Join();
        Assert.Equal("4321", G.txtroomcode.text);
        Assert.Equal("20", G.txtRoomAmount.text);
        Assert.True(G.JoinWaitScreen.activeSelf);
        Assert.Equal("Room code : 4321", G.txtjoincode.text);
        Assert.False(G.UIPlayer[1].Parent.activeSelf);
        Assert.Equal(2, G.Game[0].Player.Count);
        Assert.Empty(Engine.Exceptions);
        // Nobody else comes: the countdown runs out, the client leaves the table and goes back to the lobby.
        Assert.True(RunUntil(() => Scene(1), 125f));
        Assert.Equal(1, Count("leaveTable"));
        Assert.Null(Server.Tables["4321"].users[0].token);

        // An unknown room.
        Load("room=777");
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
        Assert.Equal("2", Sent("joinPublicTabel", "no_of_players"));
        Assert.Equal("50", Sent("joinPublicTabel", "room_fee"));
        Assert.Equal("2", Sent("joinPublicTabel", "no_of_tokens"));
        GameServer.Table table = Server.Tables.Values.Single(t => t.is_public);
        Assert.Equal(2, table.users[0].tokens.Count);
        Assert.Equal(table.room, G.txtroomcode.text);
        Assert.Equal("100", G.txtRoomAmount.text);
        Assert.Empty(Engine.Exceptions);
    }
}
