// The game scene's components as the four-token scene builds them: the result screen, the tokens and their
// panels, the cell layout, the move hints and the seat rotation.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Every test starts the game scene afresh through StartGame and ends by asserting that no frame
/// raised an exception.
/// </summary>
public class ComponentGameTests : EngineTest
{
    /// <summary>
    /// Set by StartGame once the manager has joined; tests read the seats, panels and colours
    /// through it.
    /// </summary>
    OnLineGameManager game;

    /// <summary>
    /// Loads scene 2 with a room argument and waits up to 5 s of engine time for the manager to
    /// exist and report a successful join, then steps one more frame before handing the manager to
    /// the test.
    /// </summary>
    void StartGame()
    {
        Scenes.StartScene(2, "room=1234");
        Assert.True(RunUntil(() => OnLineGameManager.Instance != null && OnLineGameManager.Instance.IsJoinSuccess, 5f));
        Engine.Step();
        game = OnLineGameManager.Instance;
    }

    /// <summary>
    /// Compares by distance with a 1e-3 tolerance, because positions reached through parent
    /// transforms and curve sampling need not match to the bit.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, expected + " != " + actual);

    [Fact]
    public void ShowWinnerAndLocalWinnerLosserFillTheirPanels()
    {
        StartGame();
        WinLossScreen screen = WinLossScreen.Instance;
        // The totals panel should show this stored win count; no loss count is stored, so it reads
        // "0".
        PlayerPrefs.SetInt("totalwin", 3);
        string[] ranks = { "1st Winner", "2nd Winner", "3rd Winner" };
        // For id 1 to 3 the rank text and coin sprite come from position id - 1, and the amount is
        // passed through; for id 2 that is "2nd Winner", WinSprite[1] and "you've won 100 coins".
        // The particle's play count rises once per call, so it equals id.
        for (int id = 1; id <= 3; id++)
        {
            screen.ShowWinner(id, 50 * id, "1234");
            Assert.Equal(ranks[id - 1], screen.txtwinuserrank.text);
            Assert.Same(screen.WinSprite[id - 1], screen.WinCoin.sprite);
            Assert.Equal("you've won " + 50 * id + " coins", screen.txtwinuseramount.text);
            Assert.Equal(("3", "0"), (screen.txtwintotalwin.text, screen.txtwintotalloss.text));
            Assert.Equal(id, screen.WinParticle.PlayCount);
        }

        // Named P0 to P3 so that the loss slots can be matched back to the panels they were filled
        // from.
        List<PlayerUI> ui = game.UIPlayer;
        for (int i = 0; i < 4; i++)
        {
            ui[i].txtPlayerName.text = "P" + i;
        }
        // Each case gives the winners in finishing order, the local seat, the player count and the
        // expected text. With two players the local winner sees "You are Winner"; with four the
        // rank follows the local seat's place in the list, so seat 1 at place 1 of {3, 1, 2} reads
        // "2nd Winner".
        var wins = new (List<int> winners, int local, int players, string text)[]
        {
            (new List<int> { 0, 2 }, 0, 2, "You are Winner"), (new List<int> { 0, 2, 1 }, 0, 4, "1st Winner"),
            (new List<int> { 3, 1, 2 }, 1, 4, "2nd Winner"), (new List<int> { 3, 1, 2 }, 2, 4, "3rd Winner")
        };
        foreach (var w in wins)
        {
            // Hidden first so that the assertion below proves this call is what showed the win
            // panel.
            screen.WinUI.SetActive(false);
            screen.ShowLocalWinnerLosser(w.winners, w.local, ui, w.players);
            Assert.True(screen.WinUI.activeSelf);
            Assert.False(screen.LossUI.activeSelf);
            Assert.Equal(w.text, screen.txtwinuserrank.text);
        }

        // Several winners in a four-player game fill the slots in order; the local player keeps slot 3's picture.
        screen.ShowLocalWinnerLosser(new List<int> { 1, 2, 3 }, 0, ui, 4);
        // The local seat 0 is not among the winners, so the loss panel is shown instead, with the
        // three winners' names in slots 0 to 2.
        Assert.True(screen.LossUI.activeSelf);
        Assert.Equal(new[] { "P1", "P2", "P3" }, screen.lossers.GetRange(0, 3).ConvertAll(l => l.txtName.text));
        Assert.True(screen.lossers[1].Parent.activeSelf && screen.lossers[2].Parent.activeSelf);
        Assert.Same(ui[0].ProfilePic.texture, screen.lossers[3].ProfilePic.texture);
        // Seat 3 is the third winner, so its picture lands in slot 2.
        Assert.Same(ui[3].ProfilePic.texture, screen.lossers[2].ProfilePic.texture);

        // One winner of two: the winner in slot 0, the local player in slot 3, the middle slots hidden.
        screen.ShowLocalWinnerLosser(new List<int> { 2 }, 0, ui, 2);
        Assert.False(screen.lossers[1].Parent.activeSelf || screen.lossers[2].Parent.activeSelf);
        Assert.Equal(("P2", "P0"), (screen.lossers[0].txtName.text, screen.lossers[3].txtName.text));
        Assert.Same(ui[2].ProfilePic.texture, screen.lossers[0].ProfilePic.texture);
        Assert.Equal("", screen.txtlossroomcode.text);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TokenPulsesWhileActiveAndSettlesBackToItsScale()
    {
        StartGame();
        Player token = game.Game[0].Player[0];
        Image image = token.GetComponent<Image>();
        // The base scale is 0.5 and tapping is off, so the test can see ActiveMe turn tapping on
        // and see the deactivating calls restore both the scale and the tap setting.
        token.SetScale(new Vector3(0.5f, 0.5f, 0.5f));
        image.raycastTarget = false;
        // Runs once as the local player's token (ActiveMe) and once as another player's
        // (ActivetOfOther); only the local player's token becomes tappable.
        foreach (bool own in new[] { true, false })
        {
            if (own) token.ActiveMe(); else token.ActivetOfOther();
            Assert.Equal(own, image.raycastTarget);
            float low = 9, high = 0;
            // Samples 30 frames of the pulse. The scale must stay between the 0.5 base and 0.7 and
            // must vary by more than 0.1, so a token that never moves fails the test.
            for (int i = 0; i < 30; i++)
            {
                Engine.Step();
                low = System.Math.Min(low, token.transform.localScale.x);
                high = System.Math.Max(high, token.transform.localScale.x);
            }
            Assert.True(low >= 0.5f && high <= 0.7f && high - low > 0.1f, low + " " + high);
            if (own) token.DeActiveMe(); else token.DeActivetOfOther();
            // 0.2 s lets the token settle back, after which the scale must be exactly 0.5 again.
            Engine.Run(0.2f);
            Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), token.transform.localScale);
            Assert.False(image.raycastTarget);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void TokenRulesAndPanelTimerAndLives()
    {
        StartGame();
        Player token = game.Game[0].Player[1];
        Transform yard = token.transform.parent;
        Vector3 home = token.transform.position;
        // A token still in its yard may leave on a 6 or a 1 but not on a 5.
        Assert.True(token.IsWalk(6) && token.IsWalk(1));
        Assert.False(token.IsWalk(5));
        // Once active, a token at index 50 accepts both a 6 and a 3, while at index 52 it refuses
        // a 5. A finished token refuses even a 1.
        token.IsActive = true;
        token.Index = 50;
        Assert.True(token.IsWalk(6));
        Assert.True(token.IsWalk(3));
        token.Index = 52;
        Assert.False(token.IsWalk(5));
        token.IsFinished = true;
        Assert.False(token.IsWalk(1));
        token.IsFinished = false;

        // Moves the token onto cell 10. SetLocalPosition and SetScale must also record the values
        // in currentPosition and currentScale.
        GridElement cell = game.Game[0].Way[10];
        token.transform.SetParent(cell.transform);
        token.SetLocalPosition(new Vector3(3, 4, 0));
        token.SetScale(new Vector3(0.4f, 0.4f, 0.4f));
        Assert.Equal(new Vector3(3, 4, 0), token.transform.localPosition);
        Assert.Equal(new Vector3(3, 4, 0), token.currentPosition);
        Assert.Equal(new Vector3(0.4f, 0.4f, 0.4f), token.currentScale);
        // SetMeAsStart must return the token to its yard parent and home position with unit scale,
        // index -1 and inactive; 0.2 s lets any movement finish.
        token.SetMeAsStart();
        Engine.Run(0.2f);
        Assert.Same(yard, token.transform.parent);
        Near(home, token.transform.position);
        Assert.Equal(Vector3.one, token.transform.localScale);
        Assert.Equal((-1, false), (token.Index, token.IsActive));
        token.DisableToken();
        Assert.False(token.GetComponent<Image>().raycastTarget);

        PlayerUI panel = game.UIPlayer[0];
        panel.Timertext.text = "12";
        // showTimer clears the countdown text and enables it, and hideTimer disables it again.
        // SetLife(1) leaves the first of the three hearts on and the other two off.
        panel.showTimer();
        Assert.Equal(("", true), (panel.Timertext.text, panel.Timertext.enabled));
        panel.hideTimer();
        Assert.False(panel.Timertext.enabled);
        panel.SetLife(1);
        Assert.Equal(new[] { panel.HealthOn, panel.HealthOff, panel.HealthOff }, panel.Health.ConvertAll(h => h.sprite));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SetGridChildLaysOutOneToSixTokensThenColumnsBySeat()
    {
        StartGame();
        SetChild layout = SetChild.Instance;
        List<RectTransform>[] slots = { layout.OnePlayer, layout.TwoPlayer, layout.ThreePlayer, layout.FourPlayer, layout.FivePlayer, layout.SixPlayer };
        GridElement cell = game.Game[0].Way[20];
        List<Player> tokens = new List<Player>();
        // Seat n % 4 and token n / 4, so tokens 0 to 3 are each seat's first token and 4 to 7 each
        // seat's second; n = 5 gives seat 1, token 1.
        for (int n = 0; n < 8; n++)
        {
            tokens.Add(game.Game[n % 4].Player[n / 4]);
        }
        // Adds one more token to cell 20 each round. With n tokens present, the i-th token must
        // take the position and scale of slot i in the n-token layout, for example three tokens
        // use ThreePlayer[0..2].
        for (int n = 1; n <= 6; n++)
        {
            tokens[n - 1].transform.SetParent(cell.transform);
            layout.SetGridChild(cell);
            for (int i = 0; i < n; i++)
            {
                Assert.Equal(slots[n - 1][i].localPosition, tokens[i].transform.localPosition);
                Assert.Equal(slots[n - 1][i].localScale, tokens[i].transform.localScale);
            }
        }

        // Seven and more: a column a seat at its four-token slot's x, the last token lowest.
        tokens[6].transform.SetParent(cell.transform);
        tokens[7].transform.SetParent(cell.transform);
        layout.SetGridChild(cell);
        // Tokens i and i + 4 share a seat and stack in that seat's column. Seats 0 and 1 put the
        // later token at y = 21 and seats 2 and 3 at y = -21, and the earlier token sits 5 above
        // it, so seat 2's earlier token is at y = -16. Both keep the four-token slot's scale.
        for (int i = 0; i < 4; i++)
        {
            int id = tokens[i].PlayerID;
            Assert.Equal(id, tokens[i + 4].PlayerID);
            Vector3 slot = layout.FourPlayer[id].localPosition;
            float y = id < 2 ? 21 : -21;
            Assert.Equal(new Vector3(slot.x, y, slot.z), tokens[i + 4].transform.localPosition);
            Assert.Equal(new Vector3(slot.x, y + 5, slot.z), tokens[i].transform.localPosition);
            Assert.Equal(layout.FourPlayer[id].localScale, tokens[i].transform.localScale);
        }

        // The editor hook lays out its cell once.
        GridElement other = game.Game[0].Way[30];
        tokens[0].transform.SetParent(other.transform);
        layout.CheckGrid = other;
        layout.ISCheckGrid = true;
        // Broadcasting OnDrawGizmos plays the editor's call. The flag must be cleared after a
        // single layout, and the lone token on cell 30 must take the one-token slot.
        Engine.Broadcast("OnDrawGizmos", null);
        Assert.False(layout.ISCheckGrid);
        Assert.Equal(layout.OnePlayer[0].localPosition, tokens[0].transform.localPosition);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void ShowHintDrawsSmoothedPathsAndClearHintHidesThem()
    {
        StartGame();
        HintManager hints = HintManager.Instance;
        List<GridElement> way = game.Game[1].Way;
        // Seat 1 with a roll of 3, where each list entry is a token's current index on the way and
        // -1 marks a token with no hint. Token 1's line is hidden with no points; tokens 0 and 2
        // start at indices 5 and 0.
        hints.ShowHint(1, new List<int> { 5, -1, 0 }, 3);
        Assert.False(hints.Lrs[1].gameObject.activeSelf);
        Assert.Equal(0, hints.Lrs[1].positionCount);
        foreach (int i in new[] { 0, 2 })
        {
            LineRenderer line = hints.Lrs[i];
            Assert.True(line.gameObject.activeSelf);
            int start = i == 0 ? 5 : 0;
            // Three spans of five points each, plus the last corner; every fifth point is a cell.
            Assert.Equal(16, line.positionCount);
            for (int k = 0; k <= 3; k++)
            {
                Vector3 cell = way[start + k].transform.position;
                Near(new Vector3(cell.x, cell.y, 0), line.GetPosition(5 * k));
            }
            // The two positions differ, which shows that the points between two cells are
            // interpolated rather than repeated.
            Assert.NotEqual(line.GetPosition(0), line.GetPosition(2));
        }
        // One step is a straight line, left unsmoothed.
        hints.ShowHint(1, new List<int> { 7 }, 1);
        Assert.Equal(2, hints.Lrs[0].positionCount);
        Near(way[8].transform.position, hints.Lrs[0].GetPosition(1));
        // After ClearHint every line must be hidden, each left with two positions.
        hints.ClearHint();
        Assert.All(hints.Lrs, l => Assert.False(l.gameObject.activeSelf));
        Assert.All(hints.Lrs, l => Assert.Equal(2, l.positionCount));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SetMySeatTurnsColoursBoardSeatsAndDice()
    {
        StartGame();
        // Built inactive with its fields filled before activation, so its start-up code already
        // sees the board, panels, colours and a local seat of 1. MYCOLORID is static and is set
        // only afterwards, before SetMySeat reads it.
        GameObject holder = new GameObject("PlayerSelection");
        holder.SetActive(false);
        PlayerSelection seats = holder.AddComponent<PlayerSelection>();
        seats.GameBoard = game.GameBoard;
        seats.UIPlayer = new List<PlayerUI>(game.UIPlayer);
        seats.playerscolors = new List<PlayerColor>(game.playerscolors);
        seats.playerImages = game.playerImages;
        seats.LOCALPLAYERID = 1;
        holder.SetActive(true);
        PlayerSelection.MYCOLORID = 2;
        // Copies of the order before the turn, for comparison afterwards.
        List<PlayerColor> colours = new List<PlayerColor>(seats.playerscolors);
        List<PlayerUI> panels = new List<PlayerUI>(seats.UIPlayer);
        List<GameElements> seatsBefore = new List<GameElements>(game.Game);

        seats.SetMySeat();
        // With colour 2 chosen, the colours rotate so that seat i takes old colour (i + 2) % 4,
        // giving 2, 3, 0, 1.
        Assert.Equal(new[] { colours[2], colours[3], colours[0], colours[1] }, seats.playerscolors);
        for (int i = 0; i < 4; i++)
        {
            Assert.All(seats.playerImages[i].image, im => Assert.Same(seats.playerscolors[i].PlayerCoucki, im.sprite));
            Assert.Same(seats.playerscolors[i].PlayerBG, panels[i].profilebg.sprite);
            Assert.Same(seats.playerscolors[i].PlayerTimerBg, panels[i].Scorebg.sprite);
            // Seats and panels shift by one in the other direction: new seat i holds old seat (i +
            // 3) % 4, so seat 0 takes old seat 3. Each panel's timer shows its new seat number,
            // and every token of that seat is renumbered to it.
            Assert.Same(seatsBefore[(i + 3) % 4], game.Game[i]);
            Assert.Same(panels[(i + 3) % 4], seats.UIPlayer[i]);
            Assert.Equal(i.ToString(), seats.UIPlayer[i].Timertext.text);
            Assert.All(game.Game[i].Player, p => Assert.Equal(i, p.PlayerID));
        }
        // The board itself must end up turned half a circle.
        Assert.Equal(180f, game.GameBoard.transform.eulerAngles.z, 3);

        // All dice are made tappable before each round. Tapping seat i's dice must turn off only
        // that dice's tapping and leave the others on.
        for (int i = 0; i < 4; i++)
        {
            game.Game.ForEach(s => s.Dice.image.raycastTarget = true);
            game.Game[i].Dice.onClick.Invoke();
            for (int k = 0; k < 4; k++)
            {
                Assert.Equal(k != i, game.Game[k].Dice.image.raycastTarget);
            }
        }
        // Seat 0's dice must carry a single click listener after SetMySeat and the taps.
        Assert.Equal(1, game.Game[0].Dice.onClick.ListenerCount);
        Assert.Empty(Engine.Exceptions);
    }
}
