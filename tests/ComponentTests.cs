// The lobby's and boot's components as their scenes place them: sounds, the warning dialog, the loading HUD,
// the swipe menu; and the small scripts a scene holds, added as a scene would place them, fields set.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Every test ends by asserting that no frame raised an exception.
/// </summary>
public class ComponentTests : EngineTest
{
    /// <summary>
    /// Taps a named child button by invoking its onClick listeners directly.
    /// </summary>
    static void Tap(Component parent, string name) => parent.transform.Find(name).GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void SoundManagerKeepsOneInstanceAndPlaysEachClipOnItsSource()
    {
        // Reloading the lobby must keep the same manager, with its background music already
        // playing.
        Scenes.StartScene(1);
        SoundManager sound = SoundManager.Instance;
        Assert.True(sound.BG.isPlaying);
        SceneManager.LoadScene(1);
        Engine.Step();
        Assert.Same(sound, SoundManager.Instance);

        // A second manager (a later boot load) destroys itself.
        GameObject copy = new GameObject("SoundManager 2");
        // Made inactive and given its own background source before waking, so that its start-up
        // finds a source. One frame later the whole object must be destroyed; a destroyed Unity
        // object compares equal to null.
        copy.SetActive(false);
        SoundManager second = copy.AddComponent<SoundManager>();
        second.BG = copy.AddComponent<AudioSource>();
        copy.SetActive(true);
        Engine.Step();
        Assert.True(copy == null);
        Assert.Same(sound, SoundManager.Instance);

        AudioSource vocal = sound.ADSVocal;
        // Each entry pairs a play method with the source that must hold and play the named clip.
        // The vocal cues all share ADSVocal.
        var plays = new (Action play, AudioSource source, string clip)[]
        {
            (sound.PlayTapSound, sound.ADSButtons, "ClickSounds"), (sound.PlayDiceSound, sound.ADSSling, "clipDice"),
            (sound.PlayPlayerMove, sound.ADSPlayerMove, "clipMove"), (sound.PlayPlayerKill, sound.ADSPlayerKill, "clipKill"),
            (sound.PlayYouMissIt, vocal, "clipYouMissit"), (sound.Play6Dice1, vocal, "clipSoGood"), (sound.Play6Dice2, vocal, "clipSoGood2"),
            (sound.PlayOhNo, vocal, "clipOhNo"), (sound.PlayBeQuick, vocal, "clipBeQuick"), (sound.PlayTokenTurn, vocal, "clipTokenTurn")
        };
        foreach (var p in plays)
        {
            p.play();
            Assert.Equal((p.clip, true), (p.source.clip.name, p.source.isPlaying));
        }
        // Both turn cues use ADSExtra, at volume 0.2 for the local player's turn and 0.7 for
        // another player's.
        sound.PlayYourTurn();
        Assert.Equal(("clipYourTurn", 0.2f), (sound.ADSExtra.clip.name, sound.ADSExtra.volume));
        sound.PlayOtherTurn();
        Assert.Equal(("clipOtherTurn", 0.7f), (sound.ADSExtra.clip.name, sound.ADSExtra.volume));

        // PlayHome plays the dice clip first and switches the same source to the home clip
        // somewhere between 0.06 s and 0.16 s later. A play count of 2 confirms that the source
        // was started twice.
        sound.PlayHome();
        Engine.Run(0.06f);
        Assert.Equal("clipDice", sound.ADSSling.clip.name);
        Engine.Run(0.1f);
        Assert.Equal("clipHome", sound.ADSSling.clip.name);
        Assert.Equal(2, sound.ADSSling.PlayCount);

        // The clock clip loops and is still playing after 3 s, until TimerSoundoff stops it.
        sound.TimerSoundOn();
        Assert.True(sound.ADSClock.loop && sound.ADSClock.isPlaying);
        Assert.Equal("clipclock", sound.ADSClock.clip.name);
        Engine.Run(3f);
        Assert.True(sound.ADSClock.isPlaying);
        sound.TimerSoundoff();
        Assert.False(sound.ADSClock.isPlaying);

        // The background switch sets only the music source's volume to 0 or 1. The music switch
        // sets the global listener volume and stores 0 or 1 under "SoundStateMusic"; reading with
        // a default of -1 proves the value was written.
        SoundManager.SetSoundStateBG(false);
        Assert.Equal(0f, sound.BG.volume);
        SoundManager.SetSoundStateBG(true);
        Assert.Equal(1f, sound.BG.volume);
        SoundManager.SetSoundStateMusic(false);
        Assert.Equal((0f, 0), (AudioListener.volume, PlayerPrefs.GetInt("SoundStateMusic", -1)));
        SoundManager.SetSoundStateMusic(true);
        Assert.Equal((1f, 1), (AudioListener.volume, PlayerPrefs.GetInt("SoundStateMusic", -1)));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void WarningScreenShowsEachFormAndRunsItsOwnActionsOnOk()
    {
        Scenes.StartScene(1);
        Engine.Step();
        WarningScreen warning = WarningScreen.instance;
        // The dialog's canvas starts disabled until a Show call.
        Assert.False(warning.canvas.enabled);
        List<string> ran = new List<string>();

        // The message-only form hides the title and stores both actions. Ok must run them in the
        // order given and then disable the canvas.
        warning.Show("Low balance", () => ran.Add("a"), () => ran.Add("b"));
        Assert.True(warning.canvas.enabled);
        Assert.False(warning.title.gameObject.activeSelf);
        Assert.Equal("Low balance", warning.warningText.text);
        Tap(warning, "Ok");
        Assert.Equal(new[] { "a", "b" }, ran);
        Assert.False(warning.canvas.enabled);

        warning.Show("Oops", "No room", () => ran.Add("c"));
        Assert.True(warning.title.gameObject.activeSelf);
        Assert.Equal(("Oops", "No room"), (warning.title.text, warning.warningText.text));
        // Close hides the dialog without running the stored action, so the count stays at 2.
        Tap(warning, "Close");
        Assert.False(warning.canvas.enabled);
        Assert.Equal(2, ran.Count);

        // Forms without actions drop the earlier warning's ones.
        warning.Show("Oops", "Again", () => ran.Add("d"));
        warning.Show("Plain");
        Assert.False(warning.title.gameObject.activeSelf);
        Tap(warning, "Ok");
        warning.Show("T", "M", () => ran.Add("e"));
        warning.Show("Title", "Message");
        Assert.Equal(("Title", "Message"), (warning.title.text, warning.warningText.text));
        Tap(warning, "Ok");
        Assert.False(warning.canvas.enabled);
        // Neither "d" nor "e" ever ran, because the action-less Show calls that followed them
        // replaced them before Ok.
        Assert.Equal(new[] { "a", "b" }, ran);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HudTimesOutToBootUnlessHiddenOrShownWithExtraText()
    {
        Scenes.StartScene(1);
        OBTATIAHud hud = OBTATIAHud.Instance;
        // A second ShowHud after 10 s restarts the time-out. Boot is reached 20.9 to 21.1 s after
        // the second call; counting from the first call it would have come at 30.9 s. The time-out
        // must then load index 0, hide the HUD and keep the same instance.
        hud.ShowHud("Joining");
        Engine.Run(10f);
        hud.ShowHud("Joining");
        Assert.True(hud.Hud.activeSelf);
        Assert.Equal("Joining", hud.HudMessage.text);
        Assert.False(hud.extraMessage.gameObject.activeSelf);
        Engine.Run(20.9f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Engine.Run(0.2f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(hud.Hud.activeSelf);
        Assert.Same(hud, OBTATIAHud.Instance);

        SceneManager.LoadScene(1);
        Engine.Step();
        // With extra text the HUD shows both lines and has no time-out, so after 22 s the lobby is
        // still active and the HUD still shown.
        hud.ShowHud("Wait", true, "Reconnecting");
        Assert.True(hud.extraMessage.gameObject.activeSelf);
        Assert.Equal(("Wait", "Reconnecting"), (hud.HudMessage.text, hud.extraMessage.text));
        Engine.Run(22f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(hud.Hud.activeSelf);

        // Each hide cancels the time-out.
        var hides = new (Action hide, string text)[] { (hud.HudHide, "Again"), (hud.HudHideFailed, "Failed"), (hud.HudHideSuccess, "Sccuess") };
        // Each hide after 10 s must leave its own message text, and a further 12 s (22 s after the
        // show) must pass without a return to boot.
        foreach (var h in hides)
        {
            hud.ShowHud("Again");
            Engine.Run(10f);
            h.hide();
            Assert.False(hud.Hud.activeSelf);
            Assert.Equal(h.text, hud.HudMessage.text);
            Engine.Run(12f);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        }

        // A second HUD destroys itself.
        GameObject copy = new GameObject("OBTATIAHud 2");
        copy.AddComponent<OBTATIAHud>();
        Engine.Step();
        // The duplicate HUD must be destroyed within a frame, leaving the original as the
        // instance.
        Assert.True(copy == null);
        Assert.Same(hud, OBTATIAHud.Instance);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HudTimeOutOnTheTwoTokenGameKeepsTheOverlay()
    {
        // Scene 3 is the two-player game, started with its own room and player count. The time-out
        // still loads boot after 21.1 s, but here the HUD stays shown, unlike in the lobby.
        Scenes.StartScene(3, "room=4321", "players=2");
        Assert.True(RunUntil(() => TwoTokenGame.Instance.IsJoinSuccess, 5f));
        Engine.Step();
        OBTATIAHud hud = OBTATIAHud.Instance;
        hud.ShowHud("Joining");
        Engine.Run(21.1f);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(hud.Hud.activeSelf);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SwipeMenuSlidesTheCardsAndTheButtonsAndDotsFollow()
    {
        Scenes.StartScene(1);
        SwipeMenu menu = Object.FindObjectOfType<SwipeMenu>();
        // One frame lets the menu set up. On the first card the back button is disabled with the
        // disabled sprite, and the first dot is active.
        Engine.Step();
        Assert.Equal((false, menu.spriteDisable), (menu.PrvButton.interactable, menu.PrvButton.image.sprite));
        Assert.Same(menu.SpriteActiveDots, menu.Dots[0].sprite);

        menu.NextButton.onClick.Invoke();
        // 0.6 s lets the slide finish. Card 0 moves to the left slot and card 1 to the centre,
        // both buttons are enabled, and the middle dot is active.
        Engine.Run(0.6f);
        Assert.Equal(menu.PosLeft.position, menu.Cards[0].position);
        Assert.Equal(menu.PosCenter.position, menu.Cards[1].position);
        Assert.True(menu.PrvButton.interactable && menu.NextButton.interactable);
        Assert.Equal(new[] { menu.SpriteDeactiveDots, menu.SpriteActiveDots, menu.SpriteDeactiveDots }, menu.Dots.ConvertAll(d => d.sprite));

        menu.NextButton.onClick.Invoke();
        Engine.Run(0.6f);
        // On the last card the next button is disabled in turn, and the third dot is active.
        Assert.Equal((false, menu.spriteDisable), (menu.NextButton.interactable, menu.NextButton.image.sprite));
        Assert.Same(menu.SpriteActiveDots, menu.Dots[2].sprite);

        menu.PrvButton.onClick.Invoke();
        Engine.Run(0.6f);
        // Going back sends card 2 to the right slot and returns card 1 to the centre.
        Assert.Equal(menu.PosRight.position, menu.Cards[2].position);
        Assert.Equal(menu.PosCenter.position, menu.Cards[1].position);
        Assert.True(menu.NextButton.interactable);
        Assert.Same(menu.SpriteActiveDots, menu.Dots[1].sprite);
        Assert.Empty(Engine.Exceptions);
    }

    // Builds an inactive object with component T, lets set fill its fields, then wakes it as a scene load does.
    static T Place<T>(Action<T> set = null, Transform parent = null) where T : Component
    {
        GameObject go = new GameObject(typeof(T).Name);
        // Inactive, so that start-up code waits until set has filled the fields.
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent);
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(true);
        return c;
    }

    // Six frames at speed 2.5 give 0.1 s a frame; the loop waits 1 s more. The animation has just started;
    // once a one-shot has ended, Start plays it again.
    static void Drive(dynamic anim, Func<object> shown, object[] frames)
    {
        // Each step is an optional action, a run time and the index of the frame that must show
        // afterwards. Pause holds frame 1 for 1 s, and Resume moves on to frame 2. Stop freezes
        // frame 2, and Start with Resume goes back to frame 0. Frame 5 holds through the loop
        // delay and then wraps to 0. With looping off the animation stays on frame 5 until Start
        // plays it again.
        var steps = new (Action act, float run, int frame)[]
        {
            (null, 0.25f, 1), (() => anim.PauseAnimation(), 1f, 1), (() => anim.ResumeAnimation(), 0.15f, 2),
            (() => anim.StopAnimation(), 0.5f, 2), (() => { anim.StartAnimation(); anim.ResumeAnimation(); }, 0f, 0),
            (null, 0.65f, 5), (null, 0.9f, 5), (null, 0.2f, 0), (() => anim.doLoopAnimation = false, 2f, 5),
            (() => anim.StartAnimation(), 0.25f, 1), (null, 1f, 5)
        };
        foreach (var step in steps)
        {
            step.act?.Invoke();
            Engine.Run(step.run);
            Assert.Same(frames[step.frame], shown());
        }
    }

    [Fact]
    public void FrameAnimationsPlayPauseResumeStopAndLoop()
    {
        Sprite[] sprites = new Sprite[6];
        Texture2D[] textures = new Texture2D[6];
        for (int i = 0; i < 6; i++)
        {
            sprites[i] = Scenes.Blank("frame " + i);
            textures[i] = new Texture2D(2, 2);
        }
        SpriteRenderer sprite = null;
        // Auto start is on, so the flip-book is already playing when Place returns.
        FramesAnimation flip = Place<FramesAnimation>(a =>
        {
            sprite = a.gameObject.AddComponent<SpriteRenderer>();
            (a.textureArray, a.rendererDelegate, a.DoAutoStart, a.AnimationSpeed, a.delayBetweenLoop) = (sprites, sprite, true, 2.5f, 1f);
        });
        Assert.Equal(FramesAnimation.AnimationState.PLAYING, flip.currentAnimationState);
        Drive(flip, () => sprite.sprite, sprites);
        // Deactivating must show the first sprite again and leave the animation in state NONE.
        flip.gameObject.SetActive(false);
        Assert.Same(sprites[0], sprite.sprite);
        Assert.Equal(FramesAnimation.AnimationState.NONE, flip.currentAnimationState);

        // The texture flip-book on a material shared with another renderer, then on its own.
        Material shared = new Material(Shader.Find("Standard"));
        Renderer other = new GameObject("other").AddComponent<Renderer>();
        other.sharedMaterial = shared;
        Renderer body = null;
        FramesAnimationX flipX = Place<FramesAnimationX>(a =>
        {
            body = a.gameObject.AddComponent<Renderer>();
            body.sharedMaterial = shared;
            (a.textureArray, a.rendererDelegate, a.AnimationSpeed, a.delayBetweenLoop) = (textures, body, 2.5f, 1f);
        });
        // This one does not auto start, so after 0.5 s the shared material still has no texture.
        Engine.Run(0.5f);
        Assert.Null(shared.mainTexture);
        // StartAnimation puts frame 0 on the shared material at once, which the other renderer
        // sees as well.
        flipX.StartAnimation();
        Assert.Same(textures[0], other.sharedMaterial.mainTexture);
        Drive(flipX, () => other.sharedMaterial.mainTexture, textures);
        // Without the shared material, the restart writes to the renderer's own material, which
        // shows frame 1 after 0.25 s. The shared material keeps frame 5, where Drive left it.
        flipX.useSharedMaterial = false;
        flipX.StopAnimation();
        flipX.StartAnimation();
        Engine.Run(0.25f);
        Assert.Same(textures[1], body.material.mainTexture);
        Assert.Same(textures[5], shared.mainTexture);
        flipX.gameObject.SetActive(false);
        Assert.Equal(FramesAnimationX.AnimationState.NONE, flipX.currentAnimationState);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void PopRotateWheelAndPrizeHandleMove()
    {
        // Starts at zero scale, is part-grown after 0.2 s and reaches the full factor of 2 by 0.6
        // s. Deactivating resets it to zero.
        OnOffAnimation pop = Place<OnOffAnimation>(a => a.ScaleFactor = 2f);
        Assert.Equal(Vector3.zero, pop.transform.localScale);
        Engine.Run(0.2f);
        Assert.InRange(pop.transform.localScale.x, 0.1f, 1.9f);
        Engine.Run(0.4f);
        Assert.Equal(new Vector3(2, 2, 2), pop.transform.localScale);
        pop.gameObject.SetActive(false);
        Assert.Equal(Vector3.zero, pop.transform.localScale);

        // At 90 degrees a second the object turns about 90 degrees in 1 s; the range allows for
        // frame-step drift.
        RotateObj spin = Place<RotateObj>(r => r._Speed = 90f);
        Engine.Run(1f);
        Assert.InRange(spin.transform.eulerAngles.z, 88f, 90.5f);

        // The wheel's speed must fall from 10 to between 1.01 and 9.9 after 0.5 s, reach exactly 0
        // within 30 s and leave the wheel at 89 to 90 degrees.
        RotateWheel wheel = Place<RotateWheel>(w => w._Speed = 10f);
        Engine.Run(0.5f);
        Assert.InRange(wheel._Speed, 1.01f, 9.9f);
        Assert.True(RunUntil(() => wheel._Speed == 0f, 30f));
        Assert.InRange(wheel.transform.eulerAngles.z, 89f, 90f);

        // The A key swings the handle from 90 to 70 degrees over 1 / speed = 10 s.
        GameObject handle = new GameObject("handle");
        randomPrize prize = Place<randomPrize>(p => p.movingHandle = handle);
        // One frame lets the prize set up. A simulated key press is seen only on the following
        // frame, hence the second Step.
        Engine.Step();
        Input.SimulateKeyDown(KeyCode.A);
        Engine.Step();
        Engine.Run(5f);
        // Halfway through the 10 s swing the handle is at 80 degrees, and 0.1 s past the end it
        // rests at 70.
        Assert.InRange(handle.transform.eulerAngles.z, 79.5f, 80.5f);
        Engine.Run(5.1f);
        Assert.Equal(70f, handle.transform.eulerAngles.z, 3);
        // A negative speed jumps straight to the end.
        prize.speed = -1f;
        // Reset to 0 degrees first, so that reaching 70 in a single frame shows a jump rather than
        // a swing.
        handle.transform.rotation = Quaternion.identity;
        Input.SimulateKeyDown(KeyCode.A);
        Engine.Step();
        Assert.Equal(70f, handle.transform.eulerAngles.z, 3);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void CanvasResizeResizeAndRepositionFollowTheScreen()
    {
        Scenes.StartScene(1);
        Engine.Step();
        // At the 1080 by 1920 default the scaler matches at 0.5.
        Assert.Equal(0.5f, Object.FindObjectOfType<CanvasScaler>().matchWidthOrHeight);
        // Screen size is static and shared across tests, so the finally block restores the default
        // even when an assertion fails.
        Screen.SetResolution(1080, 2340, true);
        try
        {
            SceneManager.LoadScene(1);
            Engine.Step();
            Engine.Step();
            // A taller 1080 by 2340 screen must give a match of 0.35 once the lobby has reloaded.
            Assert.Equal(0.35f, Object.FindObjectOfType<CanvasScaler>().matchWidthOrHeight, 4);

            // The lobby's camera shows one unit a pixel.
            Resize background = Place<Resize>();
            Assert.Equal(new Vector3(1080, 2340, 1), background.transform.localScale);
            Camera.main.orthographicSize = 5;
            background.Doresize();
            // With an orthographic size of 5 the view is 10 units high and 10 × 1080 / 2340, about
            // 4.615, units wide.
            Assert.Equal(new Vector3(10f * 1080 / 2340, 10, 1), background.transform.localScale);

            RepositionX moved = Place<RepositionX>(r => (r.Reposition, r.transform.localPosition) = (true, new Vector3(3, 7, 0)));
            RepositionX kept = Place<RepositionX>(r => r.transform.localPosition = new Vector3(3, 7, 0));
            Engine.Run(0.04f);
            // After 0.04 s the x position is still untouched.
            Assert.Equal(3f, moved.transform.localPosition.x);
            Engine.Run(0.04f);
            // By 0.08 s x is scaled by the aspect over 1.33333: 1080 / 2340 × 3 / 1.33333 is about
            // 1.038, while y stays at 7. A component without the flag keeps its position.
            Assert.Equal(new Vector3(1080f / 2340 * 3 / 1.33333f, 7, 0), moved.transform.localPosition);
            Assert.Equal(new Vector3(3, 7, 0), kept.transform.localPosition);
        }
        finally
        {
            Screen.SetResolution(1080, 1920, true);
        }
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void BezierSplineFillsItsLineAndCurvePointsDrawGizmos()
    {
        List<GameObject> points = new List<GameObject>();
        // Four control points, so three successive pairs whose midpoints the curve passes through.
        foreach (Vector2 at in new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 2), new Vector2(4, 2) })
        {
            points.Add(new GameObject("point"));
            points[points.Count - 1].transform.position = at;
        }
        LineRenderer line = null;
        Bezier_Spline spline = Place<Bezier_Spline>(b => (line, b.controlPoints, b.width) = (b.gameObject.AddComponent<LineRenderer>(), points, 0.5f));
        LineRenderer two = null;
        // A spline with only two control points must leave its line empty.
        Place<Bezier_Spline>(b => (two, b.controlPoints) = (b.gameObject.AddComponent<LineRenderer>(), points.GetRange(0, 2)));
        Engine.Step();
        Assert.Equal("Sprites/Default", line.material.shader.name);
        // 40 positions at the given width, 20 for each of the two curves between midpoints.
        Assert.Equal((40, 0.5f), (line.positionCount, line.startWidth));
        // Positions 0, 20 and 39 are the midpoints of the pairs (0,0)-(2,0), (2,0)-(2,2) and
        // (2,2)-(4,2).
        Assert.Equal(new Vector3(1, 0, 0), line.GetPosition(0));
        Assert.Equal(new Vector3(2, 1, 0), line.GetPosition(20));
        Assert.Equal(new Vector3(3, 2, 0), line.GetPosition(39));
        // Position 10 is halfway along the first curve from (1,0) through control (2,0) to (2,1):
        // 0.25 × (1,0) + 0.5 × (2,0) + 0.25 × (2,1) = (1.75, 0.25).
        Assert.Equal(new Vector3(1.75f, 0.25f, 0), line.GetPosition(10));
        Assert.Equal(0, two.positionCount);

        // A missing control point leaves the line as it was.
        Object.Destroy(points[0]);
        Engine.Step();
        points[3].transform.position = new Vector3(8, 2, 0);
        Engine.Step();
        Assert.Equal(new Vector3(3, 2, 0), line.GetPosition(39));
        // A point count of 1 is raised to 2, so the two curves give 4 positions.
        spline.numberOfPoints = 1;
        Engine.Step();
        Assert.Equal((2, 4), (spline.numberOfPoints, line.positionCount));

        CurvedLineRenderer curve = Place<CurvedLineRenderer>(c => c.gameObject.AddComponent<LineRenderer>());
        CurvedLinePoint shown = Place<CurvedLinePoint>(p => p.transform.position = new Vector3(1, 2, 0), curve.transform);
        // This point hides its gizmo, so across both broadcasts only the other point must draw a
        // single 0.1-radius sphere in its own colour.
        Place<CurvedLinePoint>(p => p.showGizmo = false, curve.transform);
        Engine.Broadcast("OnDrawGizmos", null);
        Engine.Broadcast("OnDrawGizmosSelected", null);
        Assert.Equal((new Vector3(1, 2, 0), 0.1f, shown.gizmoColor), Assert.Single(Gizmos.Spheres));
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void SmallSceneScriptsDoTheirOneThing()
    {
        List<string> log = new List<string>();
        // Collects every logged line. The handler is removed in the finally block, so later tests
        // do not feed this list.
        Debug.Logged += log.Add;
        try
        {
            List<Planet> planets = new List<Planet>();
            for (int i = 0; i < 3; i++)
            {
                planets.Add(new Planet { Planet3D = new GameObject("planet"), PlanetInfoUI = new GameObject("info") });
            }
            PlanetTest system = Place<PlanetTest>(p => p.Planets = planets);
            // Clicking 1 shows only planet 1 and its info. Clicking 3, past the last of indices 0
            // to 2, hides them all.
            system.PlanetClick(1);
            Assert.Equal(new[] { false, true, false }, planets.ConvertAll(p => p.Planet3D.activeSelf && p.PlanetInfoUI.activeSelf));
            system.PlanetClick(3);
            Assert.All(planets, p => Assert.False(p.Planet3D.activeSelf || p.PlanetInfoUI.activeSelf));

            Texture2D img = new Texture2D(2, 3);
            // Makes pixel (1,0) of the 2 by 3 image white.
            img.SetPixel(1, 0, Color.white);
            Place<PixelOperation>(p => p.img = img);
            Engine.Step();
            // The first frame logs the width and height.
            Assert.Equal(new[] { "2", "3" }, log);
            Engine.Run(4.9f);
            Assert.Equal(2, log.Count);
            Engine.Run(0.2f);
            // Between 4.9 s and 5.1 s one line is logged per pixel, six in all. Only the fourth is
            // white, which puts x in the outer loop: (0,0), (0,1), (0,2), (1,0).
            Assert.Equal(new[] { "Im Other", "Im Other", "Im Other", "Im white", "Im Other", "Im Other" }, log.GetRange(2, 6));

            List<Transform> rows = new List<Transform> { new GameObject("10").transform, new GameObject("2").transform, new GameObject("1").transform };
            SortDemo sort = Place<SortDemo>(s => s.transforms = rows);
            GameObject panel = new GameObject("panel");
            panel.transform.position = new Vector3(100, 0, 0);
            RectTransform rect = (RectTransform)new GameObject("rect").transform;
            rect.SetParent(panel.transform);
            rect.localPosition = new Vector3(5, 6, 0);
            Place<TestPos>(t => t.rect = rect);
            log.Clear();
            long before = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            Place<TimeTest>();
            Engine.Step();
            // The names sort by number, 1, 2, 10, where a text sort would give 1, 10, 2.
            Assert.Equal(new[] { "1", "2", "10" }, sort.transforms.ConvertAll(t => t.name));
            // The rect's world position includes the panel's offset of 100, then its local
            // position follows, each with two decimals. The third line is the current Unix time in
            // seconds.
            Assert.Equal(new[] { "(105.00, 6.00, 0.00)", "(5.00, 6.00, 0.00)" }, log.GetRange(0, 2));
            Assert.InRange(long.Parse(log[2]), before, before + 5);

            Place<BackgroundTest>();
            log.Clear();
            Engine.Broadcast("OnApplicationFocus", false);
            Engine.Broadcast("OnApplicationFocus", true);
            // Losing focus logs "Back False" and regaining it logs "Exit True".
            Assert.Equal(new[] { "Back False", "Exit True" }, log);

            ScoreElement row = Place<ScoreElement>(s =>
            {
                foreach (string child in new[] { "FirendName", "FirendScore" })
                {
                    new GameObject(child).AddComponent<Text>().transform.SetParent(s.transform);
                }
                new GameObject("FirendPic").AddComponent<Image>().transform.SetParent(s.transform);
            });
            // The row binds its name, score and picture fields to the children carrying these
            // exact names.
            Assert.Equal(new[] { "FirendName", "FirendScore", "FirendPic" }, new[] { row.UserName.name, row.UserScore.name, row.UserImage.name });
        }
        finally
        {
            Debug.Logged -= log.Add;
        }
        Assert.Empty(Engine.Exceptions);
    }
}
