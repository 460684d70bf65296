// The lobby's and boot's components as their scenes place them: sounds, the warning dialog, the loading HUD,
// the swipe menu, and the layout helpers on a canvas.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ComponentTests : EngineTest
{
    static Button Tap(Component parent, string name)
    {
        Button button = parent.transform.Find(name).GetComponent<Button>();
        button.onClick.Invoke();
        return button;
    }

    [Fact]
    public void SoundManagerKeepsOneInstanceAndPlaysEachClipOnItsSource()
    {
        Scenes.StartScene(1);
        SoundManager sound = SoundManager.Instance;
        Assert.True(sound.BG.isPlaying);
        SceneManager.LoadScene(1);
        Engine.Step();
        Assert.Same(sound, SoundManager.Instance);
        Assert.True(sound != null);

        // A second manager (a later boot load) destroys itself.
        GameObject copy = new GameObject("SoundManager 2");
        copy.SetActive(false);
        SoundManager second = copy.AddComponent<SoundManager>();
        second.BG = copy.AddComponent<AudioSource>();
        copy.SetActive(true);
        Engine.Step();
        Assert.True(copy == null);
        Assert.Same(sound, SoundManager.Instance);

        sound.PlayTapSound();
        Assert.Equal("ClickSounds", sound.ADSButtons.clip.name);
        sound.PlayDiceSound();
        Assert.Equal("clipDice", sound.ADSSling.clip.name);
        sound.PlayPlayerMove();
        Assert.Equal("clipMove", sound.ADSPlayerMove.clip.name);
        sound.PlayPlayerKill();
        Assert.Equal("clipKill", sound.ADSPlayerKill.clip.name);
        sound.PlayYourTurn();
        Assert.Equal(("clipYourTurn", 0.2f), (sound.ADSExtra.clip.name, sound.ADSExtra.volume));
        sound.PlayOtherTurn();
        Assert.Equal(("clipOtherTurn", 0.7f), (sound.ADSExtra.clip.name, sound.ADSExtra.volume));
        var vocals = new (System.Action play, string clip)[]
        {
            (sound.PlayYouMissIt, "clipYouMissit"), (sound.Play6Dice1, "clipSoGood"), (sound.Play6Dice2, "clipSoGood2"),
            (sound.PlayOhNo, "clipOhNo"), (sound.PlayBeQuick, "clipBeQuick"), (sound.PlayTokenTurn, "clipTokenTurn")
        };
        foreach (var v in vocals)
        {
            v.play();
            Assert.Equal(v.clip, sound.ADSVocal.clip.name);
        }
        Assert.Equal(6, sound.ADSVocal.PlayCount);

        sound.PlayHome();
        Engine.Run(0.06f);
        Assert.Equal("clipDice", sound.ADSSling.clip.name);
        Engine.Run(0.1f);
        Assert.Equal("clipHome", sound.ADSSling.clip.name);
        Assert.Equal(2, sound.ADSSling.PlayCount);

        sound.TimerSoundOn();
        Assert.True(sound.ADSClock.loop && sound.ADSClock.isPlaying);
        Assert.Equal("clipclock", sound.ADSClock.clip.name);
        Engine.Run(3f);
        Assert.True(sound.ADSClock.isPlaying);
        sound.TimerSoundoff();
        Assert.False(sound.ADSClock.isPlaying);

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
        Assert.False(warning.canvas.enabled);
        List<string> ran = new List<string>();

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
        Assert.True(warning.canvas.enabled);
        Tap(warning, "Ok");
        Assert.False(warning.canvas.enabled);
        Assert.Equal(new[] { "a", "b" }, ran);
        Assert.Equal(4, SoundManager.Instance.ADSButtons.PlayCount);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HudTimesOutToBootUnlessHiddenOrShownWithExtraText()
    {
        Scenes.StartScene(1);
        OBTATIAHud hud = OBTATIAHud.Instance;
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
        hud.ShowHud("Wait", true, "Reconnecting");
        Assert.True(hud.extraMessage.gameObject.activeSelf);
        Assert.Equal(("Wait", "Reconnecting"), (hud.HudMessage.text, hud.extraMessage.text));
        Engine.Run(22f);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(hud.Hud.activeSelf);

        // Each hide cancels the time-out.
        var hides = new (System.Action hide, string text)[] { (hud.HudHide, "Again"), (hud.HudHideFailed, "Failed"), (hud.HudHideSuccess, "Sccuess") };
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
        Assert.True(copy == null);
        Assert.Same(hud, OBTATIAHud.Instance);
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void HudTimeOutOnTheTwoTokenGameKeepsTheOverlay()
    {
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
        Engine.Step();
        Assert.False(menu.PrvButton.interactable);
        Assert.Same(menu.spriteDisable, menu.PrvButton.image.sprite);
        Assert.Same(menu.SpriteActiveDots, menu.Dots[0].sprite);

        menu.NextButton.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.Equal(menu.PosLeft.position, menu.Cards[0].position);
        Assert.Equal(menu.PosCenter.position, menu.Cards[1].position);
        Assert.True(menu.PrvButton.interactable && menu.NextButton.interactable);
        Assert.Same(menu.spriteEnable, menu.PrvButton.image.sprite);
        Assert.Equal(new[] { menu.SpriteDeactiveDots, menu.SpriteActiveDots, menu.SpriteDeactiveDots }, menu.Dots.ConvertAll(d => d.sprite));

        menu.NextButton.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.False(menu.NextButton.interactable);
        Assert.Same(menu.spriteDisable, menu.NextButton.image.sprite);
        Assert.Same(menu.SpriteActiveDots, menu.Dots[2].sprite);

        menu.PrvButton.onClick.Invoke();
        Engine.Run(0.6f);
        Assert.Equal(menu.PosRight.position, menu.Cards[2].position);
        Assert.Equal(menu.PosCenter.position, menu.Cards[1].position);
        Assert.True(menu.NextButton.interactable);
        Assert.Same(menu.SpriteActiveDots, menu.Dots[1].sprite);
        Assert.Equal(3, SoundManager.Instance.ADSButtons.PlayCount);
        Assert.Empty(Engine.Exceptions);
    }
}
