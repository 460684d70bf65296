/*
 * Runs a paged card carousel. Next slides the current card off to the left and brings the
 * following card in from the right. Previous does the reverse. Each move ends with CheckButton,
 * which disables the button at either end, keeps both button sprites in step and marks the dot for
 * the current page. currentIndex stays within range only because those end buttons are disabled.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using DG.Tweening;
using UnityEngine.Serialization;

public class SwipeMenu : MonoBehaviour
{
    public Sprite spriteEnable;
    public Sprite spriteDisable;

    private int currentIndex = 0;

    public List<Transform> Cards;
    public Transform PosLeft;
    public Transform PosRight;
    public Transform PosCenter;

    public Button NextButton;
    public Button PrvButton;
    
    
    public List<Image> Dots;
    public Sprite SpriteActiveDots;
    public Sprite SpriteDeactiveDots;

    // Start is called before the first frame update
    void Start()
    {
        // Only the controls are set here; the first card is expected to be at the centre already.
        CheckButton();
    }
    


    public void Action_Next()
    {
        Cards[currentIndex].DOMove(PosLeft.position, 0.5f);
        currentIndex++;
            // The incoming card is snapped to the right anchor first, so it always slides in from
            // that side wherever it was left.
            Cards[currentIndex].position = PosRight.position;
        Cards[currentIndex].DOMove(PosCenter.position, 0.5f);
       
        CheckButton();
        
        SoundManager.Instance.PlayTapSound();
    }

    public void Action_Prv()
    {
            Cards[currentIndex].DOMove(PosRight.position, 0.5f);
        currentIndex--;
        // The mirror of Next: the incoming card snaps to the left anchor and the outgoing card
        // leaves to the right.
        Cards[currentIndex].position = PosLeft.position;
            Cards[currentIndex].DOMove(PosCenter.position, 0.5f);
            CheckButton();
      
      SoundManager.Instance.PlayTapSound();
    }

    

    public void CheckButton()
    {
        if (currentIndex == 0)
        {
            PrvButton.interactable = false;
            PrvButton.image.sprite = spriteDisable;
        }
        else
        {
            PrvButton.image.sprite = spriteEnable;
            PrvButton.interactable = true;
        }

        // With four cards, Next is disabled at index 3 and Previous at index 0.
        if (currentIndex == Cards.Count - 1)
        {
            NextButton.image.sprite = spriteDisable;
            NextButton.interactable = false;
        }
        else
        {
            NextButton.interactable = true;
            NextButton.image.sprite = spriteEnable;
        }

        // The dots are matched by index alone, so any dot beyond the card count is never
        // highlighted.
        for (int i = 0; i < Dots.Count; i++)
        {
            if (currentIndex == i)
                Dots[i].sprite = SpriteActiveDots;
            else
                Dots[i].sprite = SpriteDeactiveDots;
        }
    }
}
