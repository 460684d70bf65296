/*
 * Plays the game's music and sound effects from one persistent instance, with a separate
 * AudioSource per category. Clips on different sources overlap, while a new clip on the same
 * source cuts off the one before it. Static setters switch background music through BG volume and
 * all audio through AudioListener.volume. They reach BG through Instance, so the first Awake must
 * have run before they are called.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SoundManager : MonoBehaviour
{
    static SoundManager instance = null;
    public static SoundManager Instance;
    public AudioClip ClickSounds;
    public AudioSource ADSButtons;
    public AudioSource ADSParticles;
    public AudioSource ADSSling;
    public AudioSource ADSExtra;
    public AudioSource ADSPlayerMove;
    public AudioSource ADSPlayerKill;
    public AudioSource ADSVocal;
    public AudioSource ADSClock;
    public AudioSource BG;
    [Header("SFX")]
    public AudioClip TitleBg;

    
    public AudioClip GameBg;
    public AudioClip clipDice;
    public AudioClip clipKill;
    public AudioClip clipMove;
    public AudioClip clipYourTurn;
    public AudioClip clipOtherTurn;
    public AudioClip clipHome;
    public AudioClip clipclock;
    [Header("Vocal")]
    public AudioClip clipOhNo;
    public AudioClip clipSoGood;
    public AudioClip clipSoGood2;
    public AudioClip clipCheer;
    public AudioClip clipWow;
    public AudioClip clipBeQuick;
    public AudioClip clipYouMissit;
    public AudioClip clipYoupeee;
    public AudioClip clipTokenTurn;

    /// <summary>
    /// Only SetSoundStateBG updates this; it changes BG volume and saves nothing.
    /// </summary>
    public static bool SoundStateBG = true;
    public static bool SoundStateMusic;

    public string currentLevel;
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        // Called on every Awake, including on a duplicate that is about to be destroyed.
        BG.Play();
    }
    public static void SetSoundStateBG(bool value)
    {
        if (value)
        {
            Instance.BG.volume = 1;
            SoundStateBG = true;

        }
        else
        {
            Instance.BG.volume = 0;
            SoundStateBG = false;
        }
    }
    public static void SetSoundStateMusic(bool value)
    {
        if (value)
        {
            SoundStateMusic = true;
            // AudioListener.volume is global, so 0 silences every source, BG included; the choice
            // is saved under SoundStateMusic in PlayerPrefs.
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("SoundStateMusic", 1);
        }
        else
        {
            AudioListener.volume = 0;
            SoundStateMusic = false;
            PlayerPrefs.SetInt("SoundStateMusic", 0);
        }
        PlayerPrefs.Save();
    }
    public void PlayTapSound()
    {
        ADSButtons.clip = ClickSounds;
        ADSButtons.Play();
    }

    public void PlayDiceSound()
    {
        ADSSling.clip = clipDice;
        ADSSling.Play();
    }

    public void PlayPlayerMove()
    {
        ADSPlayerMove.clip = clipMove;
        ADSPlayerMove.Play();
    }

    public void PlayPlayerKill()
    {
        ADSPlayerKill.clip = clipKill;
        ADSPlayerKill.Play();
    }
    public void PlayYourTurn()
    {
        // Both turn sounds share ADSExtra, so its volume is set on every call: 0.2 for your turn,
        // 0.7 for the other player's.
        ADSExtra.volume = 0.2f;
        ADSExtra.clip = clipYourTurn;
        ADSExtra.Play();
    }
    public void PlayOtherTurn()
    {
        ADSExtra.volume = 0.7f;
        ADSExtra.clip = clipOtherTurn;
        ADSExtra.Play();
    }
    public void PlayHome()
    {
        // The clip assignment and Play run inside the callback given to
        // CallBackDelay.Instace.LateCall with 0.1f, not at call time.
        CallBackDelay.Instace.LateCall(0.1f, () => {
            ADSSling.clip = clipHome;
            ADSSling.Play();
        });
    }

    public void PlayYouMissIt()
    {
        // All vocal lines share ADSVocal, so a new vocal cuts off one still playing.
        ADSVocal.clip = clipYouMissit;
        ADSVocal.Play();
    }
    public void Play6Dice1()
    {
        ADSVocal.clip = clipSoGood;
        ADSVocal.Play();
    }
    public void Play6Dice2()
    {
        ADSVocal.clip = clipSoGood2;
        ADSVocal.Play();
    }
    public void PlayOhNo()
    {
        ADSVocal.clip = clipOhNo;
        ADSVocal.Play();
    }
    public void PlayBeQuick()
    {
        ADSVocal.clip = clipBeQuick;
        ADSVocal.Play();
    }
    public void TimerSoundOn()
    {
        // Looping keeps the clock ticking until TimerSoundoff pauses the source.
        ADSClock.loop = true;
        ADSClock.clip = clipclock;
        ADSClock.Play();
    }

    public void TimerSoundoff()
    {
        ADSClock.Pause();
    }

    public void PlayTokenTurn()
    {
        ADSVocal.clip = clipTokenTurn;
        ADSVocal.Play();
    }


    void Update()
    {
        
    }
}
