/*
 * Holds one seat's HUD references, such as the profile images, timer text, heart icons, dice
 * sprites and dice history. It offers small helpers to show or hide the timer and to draw
 * remaining lives. Other scripts fill and read these fields directly.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class PlayerUI : MonoBehaviour
{
    public GameObject Parent;
    public Image profilebg;
    public Image profilering;
    public RawImage ProfilePic;
    public Image profileboard;
    public Image Scorebg;
    public Text Timertext;
    public System.Collections.Generic.List<Image> Health;
    public Sprite HealthOn;
    public Sprite HealthOff;
    public System.Collections.Generic.List<Sprite> DiceVal;
    public System.Collections.Generic.List<Sprite> DiceAni;
    public Image DiceImage;
    public Sprite DefaultDiceSprite;
    public Text txtPlayerName;
    public Image LeftImage;
    public System.Collections.Generic.List<Image>imgDiceHistory;
    public ParticleSystem HomeParticle;
    

    void Start()
    {
    }

    private void Update()
    {
        
    }

    public  void showTimer()
    {
        // The text is cleared before it is shown, so a stale value never flashes on screen.
        Timertext.text = string.Empty;
        Timertext.enabled = true;
    }
    public  void hideTimer()
    {
        Timertext.enabled = false;
    }
    /// <summary>
    /// Sets the first lives hearts on and the rest off out of three; lives must stay in 0 to 3.
    /// </summary>
    public  void SetLife(int lives)
    {
        // One counter is shared by both loops, so the second loop continues where the first
        // stopped. With lives 2, hearts 0 and 1 turn on and heart 2 turns off. With a negative
        // value, all three turn off.
        int i = 0;
        for (i = 0;i<lives;i++)
        {
            Health[i].sprite = HealthOn;
        }
        for (;i<3;i++)
        {
            Health[i].sprite = HealthOff;
        }

    }
    
   
}
