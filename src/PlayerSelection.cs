/*
 * Arranges the board around the local player's colour. It rotates the colour list so seat 0 shows
 * the player's colour and turns the GameBoard by 90° per colour step. It also shifts
 * OnLineGameManager's Game list and UIPlayer by LOCALPLAYERID, then renumbers token PlayerIDs and
 * rewires each dice button. Instance is valid only while the component is enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameManager = OnLineGameManager;

public class PlayerSelection : MonoBehaviour
{
    public List<Sprite> PlayerSprite;
  
    public GameObject GameBoard;
    public List<PlayerUI> UIPlayer;
    
    public List<PlayerColor> playerscolors;

    public static PlayerSelection Instance;

    public int LOCALPLAYERID;
    
    public static int MYCOLORID;

    [Header("MultiplayerData")]
    public List<PlayerImage> playerImages;


    private void OnEnable()
    {
        Instance = this;
    }

    private void OnDisable()
    {
        Instance = null;
    }

    

    /// <summary>
    /// Hides the tokens of Game[1] and Game[3] when the player count is not 4, then seats the
    /// player. The online switch has no cases, so it has no effect.
    /// </summary>
    private void StartX()
    { 
        MYCOLORID = TitleScreen.LocalColor;
        
        LOCALPLAYERID = 1;
        
        if (TitleScreen.NoOfPlayer != 4)
        {
            for(int i=0;i<4;i++)
                {
                   
                    GameManager.Instance.Game[1].Player[i].gameObject.SetActive(false);
                    GameManager.Instance.Game[3].Player[i].gameObject.SetActive(false);
                   
                }
            }
            if (TitleScreen.GameMode == GAMEMODE.ONLINE)
            {
                switch (TitleScreen.NoOfPlayer)
                {
                }
            }

        SetMySeat();
    }

   
    public void SetMySeat()
    {
        Debug.Log("Seat call");
        // temp is the same list object as playerscolors, so this rotation reorders playerscolors
        // itself. With MYCOLORID 2, the list [A,B,C,D] becomes [C,D,A,B], and seat 0 takes colour
        // C.
        List<PlayerColor> temp = playerscolors;
        for (int j = 0; j < MYCOLORID; j++)
        {
            var val = temp[0];
            temp.RemoveAt(0);
            temp.Add(val);
        }
        
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {

                playerImages[i].image[j].sprite = temp[i].PlayerCoucki;
            }

            UIPlayer[i].profilebg.sprite = temp[i].PlayerBG;
            UIPlayer[i].Scorebg.sprite = temp[i].PlayerTimerBg;
        }

        // A MYCOLORID outside 0 to 3 leaves the board's rotation unchanged.
        if (MYCOLORID == 0)
        {
            GameBoard.transform.eulerAngles=new Vector3(0,0,0);
            
        }
        else if (MYCOLORID == 1)
        {
            
            GameBoard.transform.eulerAngles=new Vector3(0,0,90);
        }
        else if (MYCOLORID == 2)
        {
            GameBoard.transform.eulerAngles=new Vector3(0,0,180);
        }
        else if (MYCOLORID == 3)
        {
            GameBoard.transform.eulerAngles=new Vector3(0,0,270);
        }
        
        // Each pass moves the last entry to the front, so with LOCALPLAYERID 1, [G0,G1,G2,G3]
        // becomes [G3,G0,G1,G2]. UIPlayer is rotated the same way so the panels stay paired with
        // their games.
        for (int i = 0; i < LOCALPLAYERID; i++)
        { 
            var lastGame = GameManager.Instance.Game[GameManager.Instance.Game.Count - 1];
            GameManager.Instance.Game.RemoveAt(GameManager.Instance.Game.Count - 1);
            GameManager.Instance.Game.Insert(0, lastGame);

            var lastUI = UIPlayer[UIPlayer.Count - 1];
            UIPlayer.RemoveAt(UIPlayer.Count - 1);
            UIPlayer.Insert(0, lastUI);
        }
        
        // After the shift, every token's PlayerID equals its game's new list index. SetChild
        // relies on this when it stacks tokens.
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 4; j++)
            {
                GameManager.Instance.Game[i].Player[j].PlayerID=i;
            }
        }

        for (int i = 0; i < UIPlayer.Count; i++)
        {
            UIPlayer[i].Timertext.text = i.ToString();
            GameManager.Instance.Game[i].Dice.onClick.RemoveAllListeners();
            // The loop index is copied into a local so each listener keeps its own dice number (1
            // to 4) rather than sharing the loop variable.
            int diceNumber = i + 1;
            GameManager.Instance.Game[i].Dice.onClick.AddListener(() =>
            {
                GameManager.Instance.DiceThrow(diceNumber);
                    
            });
        }
    }
}
