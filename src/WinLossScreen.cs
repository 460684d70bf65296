/*
 * Fills the end-of-match panel: the win panel when the local player placed, or otherwise the loss
 * panel with up to four player slots. ShowLocalWinnerLosser takes an ordered list of winner player
 * ids for local play. The two online variants take server GameData entries carrying rank and
 * amount, and show the room code read from OnLineGameManager or TwoTokenGame. When the local
 * player did not place, unranked entries are given ranks, the list is sorted, and it is mapped
 * onto the losser slots. Slots that a smaller game does not use are hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static OnlinePlayClasses;

public class WinLossScreen : MonoBehaviour
{
    /// <summary>
    /// Set in OnEnable and cleared in OnDisable, so it is null whenever this object is inactive.
    /// </summary>
    public static WinLossScreen Instance;
    [Header("Win")]
    public GameObject WinUI;
    public Text txtwinuserrank;
    public Text txtwinuseramount;
    public Text txtwinroomcode;
    public Text txtwintotalwin;
    public Text txtwintotalloss;
    public Image WinCoin;
    public List<Sprite> WinSprite;
    public ParticleSystem WinParticle;


    [Header("Loss")]
    public GameObject LossUI;
    public List<LosserUI> lossers;
    public Text txtlossroomcode;

    private void OnEnable()
    {
        Instance = this;
    }
    private void OnDisable()
    {
        Instance = null;
    }
    void Start()
    {

    }

    /// <summary>
    /// place counts from 1 and picks WinSprite[place - 1]. A place below 1 or above the sprite
    /// count throws, and a place above 3 leaves the rank text unchanged with no particles. This
    /// method does not activate WinUI. The totals come from PlayerPrefs and read 0 when the keys
    /// are missing.
    /// </summary>
    public void ShowWinner(int place, int amount, string roomid)
    {
        WinCoin.sprite = WinSprite[place - 1];
        switch (place)
        {
            case 1:
                txtwinuserrank.text = "1st Winner";
                WinParticle.Play();
                break;
            case 2:
                txtwinuserrank.text = "2nd Winner";
                WinParticle.Play();
                break;
            case 3:
                txtwinuserrank.text = "3rd Winner";
                WinParticle.Play();
                break;
        }

        txtwinuseramount.text = "you've won " + amount.ToString() + " coins";
        txtwintotalwin.text = PlayerPrefs.GetInt("totalwin").ToString();
        txtwintotalloss.text = PlayerPrefs.GetInt("totalloss").ToString();
    }
    /// <summary>
    /// A player's index in winners is their place. If the local id is found at index 0 to 2, the
    /// win panel is shown and the method returns. In 2- and 3-player games, first place reads "You
    /// are Winner" instead of "1st Winner".
    /// </summary>
    public void ShowLocalWinnerLosser(List<int> winners, int LOCALPLAYERID,List<PlayerUI> UIPlayer,int noofplayer = 2)
    {
        txtwinuseramount.text = "";
        txtwinroomcode.text = "";
        for (int w = 0; w < lossers.Count; w++)
        {
            lossers[w].txtWinamount.text = "";
        }
        for (int i = 0; i < winners.Count; i++)
        {
            if (LOCALPLAYERID == winners[i])
            {
                if (i == 0)
                {
                    WinUI.SetActive(true);
                    if (noofplayer == 2 || noofplayer == 3)
                    {
                        txtwinuserrank.text = "You are Winner";
                    }
                    else
                    {
                        txtwinuserrank.text = "1st Winner";
                    }

                    WinParticle.Play();
                    return;
                }
                else if (i == 1)
                {
                    WinUI.SetActive(true);
                    txtwinuserrank.text = "2nd Winner";
                    WinParticle.Play();
                    return;
                }
                else if (i == 2)
                {
                    WinUI.SetActive(true);
                    txtwinuserrank.text = "3rd Winner";
                    WinParticle.Play();
                    return;
                }
            }
        }
        LossUI.SetActive(true);
        txtlossroomcode.text = "";
        // Games with fewer than four players use only slots 0 and 3.
        if(noofplayer != 4)
        {
            lossers[1].Parent.SetActive(false);
            lossers[2].Parent.SetActive(false);
        }
        // With one winner, slot 0 shows the winner and slot 3 shows the local player. Otherwise
        // the winners fill slots from 0 in order, and slot 3 gets only the local player's picture,
        // not the name. UIPlayer is indexed directly by player id.
        if (winners.Count == 1)
        {
            lossers[0].txtName.text = UIPlayer[winners[0]].txtPlayerName.text;
            
            lossers[3].txtName.text = UIPlayer[LOCALPLAYERID].txtPlayerName.text;
            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
            lossers[0].ProfilePic.texture = UIPlayer[winners[0]].ProfilePic.texture;
        }
        else
        {
            for(int i=0;i<winners.Count;i++)
            {
                lossers[i].txtName.text = UIPlayer[winners[i]].txtPlayerName.text;
                lossers[i].ProfilePic.texture = UIPlayer[winners[i]].ProfilePic.texture;
            }
            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
        }
        txtlossroomcode.text = "";
    }
    /// <summary>
    /// Rank 0 means the player has not placed. The local player wins on rank 1 or 3, and on rank 2
    /// only in a 4-player game.
    /// </summary>
    public void ShowLocalWinnerLosserOnline(List<GameData> gamedata, int LOCALPLAYERID, List<PlayerUI> UIPlayer, int noofplayer = 2)
    {
        txtwinuseramount.text = "";
        txtwinroomcode.text = "Room Code : "+ OnLineGameManager.Instance.rootObject.table.room;
        for (int w = 0; w < lossers.Count; w++)
        {
            lossers[w].txtWinamount.text = "";
        }
        for (int i = 0; i < gamedata.Count; i++)
        {
            if (LOCALPLAYERID == gamedata[i].player_index && gamedata[i].rank!=0)
            {
                if (gamedata[i].rank == 1)
                {
                    WinUI.SetActive(true);
                    if (noofplayer == 2 || noofplayer == 3)
                    {
                        txtwinuserrank.text = "You are Winner";
                    }
                    else
                    {
                        txtwinuserrank.text = "1st Winner";
                    }
                    txtwinuseramount.text = "You are a winner of " + gamedata[i].amount + " credits";

                    WinParticle.Play();
                    return;
                }
                else if (gamedata[i].rank == 2)
                {
                    // In 2- or 3-player games, second place is not a win. The break leaves the
                    // search loop and falls through to the loss panel.
                    if(noofplayer ==2 || noofplayer==3)
                    {
                        break;
                    }
                    WinUI.SetActive(true);
                    txtwinuserrank.text = "2nd Winner";
                    txtwinuseramount.text = "You are a winner of " + gamedata[i].amount + " credits";
                    WinParticle.Play();
                    return;
                }
                else if (gamedata[i].rank == 3)
                {
                    WinUI.SetActive(true);
                    txtwinuserrank.text = "3rd Winner";
                    txtwinuseramount.text = "You are a winner of " + gamedata[i].amount + " credits";
                    WinParticle.Play();
                    return;
                }
            }
        }

        LossUI.SetActive(true);
        txtlossroomcode.text = "Room Code : "+OnLineGameManager.Instance.rootObject.table.room;

        // Unranked entries get ranks counting up from the player count, in list order. For
        // example, with 4 players and ranks 1, 2, 0, 0, the two zero entries become 4 and 5.
        // GameData must be a reference type for this field assignment to compile, so the caller's
        // objects are changed too.
        int rankloser = noofplayer;

        for (int i=0;i<gamedata.Count;i++)
        {
            if (gamedata[i].rank == 0)
            {
                gamedata[i].rank = rankloser++;
            }
        }

        // OrderBy is stable, so entries with equal ranks keep their list order.
        gamedata = gamedata.OrderBy(x => x.rank).ToList();

        // Slots are filled in rank order, one per entry, so this case needs no more entries than
        // there are slots.
        if (noofplayer == 4)
        {
            for(int i=0;i<gamedata.Count;i++)
            {
                lossers[i].txtName.text = gamedata[i].name;
                lossers[i].txtWinamount.text = gamedata[i].amount.ToString();
                lossers[i].ProfilePic.texture = UIPlayer[gamedata[i].player_index].ProfilePic.texture;
            }
        }
        else if(noofplayer == 3)
        {
            // Drops the fourth sorted entry and leaves out slot 1, so the slots 0, 2 and 3 take
            // positions 0 to 2. lossers itself keeps all four slots for later calls.
            gamedata.RemoveAt(3);
            lossers[1].Parent.SetActive(false);
            List<LosserUI> slots = lossers.Where((slot, n) => n != 1).ToList();

            for (int i=0;i< gamedata.Count;i++)
            {
                Debug.Log(gamedata[i].name);
                slots[i].txtName.text = gamedata[i].name;
                slots[i].txtWinamount.text = gamedata[i].amount.ToString();
                slots[i].ProfilePic.texture = UIPlayer[gamedata[i].player_index].ProfilePic.texture;
            }
        }
        else
        {
            for (int i = 0; i < gamedata.Count; i++)
            {
                Debug.Log(gamedata[i].name + " " + gamedata[i].rank);
            }
            // Removing index 2 twice keeps the two lowest-ranked entries, so the list needs at
            // least four entries. Slot 0 shows the top-ranked entry. Slot 3 shows the local player
            // using GameDefaults.USERNAME and the second entry's amount.
            gamedata.RemoveAt(2);
            gamedata.RemoveAt(2);
            lossers[1].Parent.SetActive(false);
            lossers[2].Parent.SetActive(false);
            lossers[3].Parent.SetActive(true);

            lossers[0].txtName.text = gamedata[0].name;
            lossers[0].txtWinamount.text = gamedata[0].amount.ToString();
            lossers[0].ProfilePic.texture = UIPlayer[gamedata[0].player_index].ProfilePic.texture;
            lossers[3].txtName.text = GameDefaults.USERNAME;
            lossers[3].txtWinamount.text = gamedata[1].amount.ToString();
            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
        }
    }
    /// <summary>
    /// Follows the same pattern as the online method, except that only rank 1 counts as a win. The
    /// rank text is set only for two players, so otherwise it keeps its previous text. The loss
    /// panel is filled only when noofplayer is 2.
    /// </summary>
    public void ShowTwoTokenWinnerLosserOnline(List<GameData> gamedata, int LOCALPLAYERID, List<PlayerUI> UIPlayer, int noofplayer = 2)
    {
        txtwinuseramount.text = "";
        txtwinroomcode.text = "Room Code : " + TwoTokenGame.Instance.rootObject.table.room;
        for (int w = 0; w < lossers.Count; w++)
        {
            lossers[w].txtWinamount.text = "";
        }
        for (int i = 0; i < gamedata.Count; i++)
        {
            if (LOCALPLAYERID == gamedata[i].player_index && gamedata[i].rank != 0)
            {
                if (gamedata[i].rank == 1)
                {
                    WinUI.SetActive(true);
                    if (noofplayer == 2 )
                    {
                        txtwinuserrank.text = "1st Winner";
                    }
                    txtwinuseramount.text = "You are a winner of " + gamedata[i].amount + " credits";

                    WinParticle.Play();
                    return;
                }
            }
        }

        LossUI.SetActive(true);
        txtlossroomcode.text = "Room Code : " + TwoTokenGame.Instance.rootObject.table.room;

        int rankloser = noofplayer;

        for (int i = 0; i < gamedata.Count; i++)
        {
            if (gamedata[i].rank == 0)
            {
                gamedata[i].rank = rankloser++;
            }
        }

        gamedata = gamedata.OrderBy(x => x.rank).ToList();

        if (noofplayer == 2)
        {
            for (int i = 0; i < gamedata.Count; i++)
            {
                Debug.Log(gamedata[i].name + " " + gamedata[i].rank);
            }
            gamedata.RemoveAt(2);
            gamedata.RemoveAt(2);
            lossers[1].Parent.SetActive(false);
            lossers[2].Parent.SetActive(false);
            lossers[3].Parent.SetActive(true);

            lossers[0].txtName.text = gamedata[0].name;
            lossers[0].txtWinamount.text = gamedata[0].amount.ToString();
            lossers[0].ProfilePic.texture = UIPlayer[gamedata[0].player_index].ProfilePic.texture;
            lossers[3].txtName.text = GameDefaults.USERNAME;
            lossers[3].txtWinamount.text = gamedata[1].amount.ToString();
            lossers[3].ProfilePic.texture = UIPlayer[LOCALPLAYERID].ProfilePic.texture;
        }
    }
}
