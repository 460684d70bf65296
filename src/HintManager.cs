/*
 * Shows where each of a player's pieces can move after a dice roll by copying board cell positions
 * along that player's path into one LineRenderer per piece, then asking its CurvedLineRenderer to
 * smooth it. ClearHint hides all the lines again. Instance is only set in Start, so callers must
 * run after that.
 */
using System.Collections.Generic;
using UnityEngine;
using GameManager = OnLineGameManager;

public class HintManager : MonoBehaviour
{
    public static  HintManager Instance;

    /// <summary>
    /// Indexed in step with the Startpos list passed to ShowHint, so it needs at least as many
    /// entries.
    /// </summary>
    public List<LineRenderer> Lrs;

    void Start()
    {
        Instance = this;
    }

    // Update is called once per frame
    void Update()
    {

        
    }
    public void ShowHint(int id,List<int> Startpos,int DiceTotal)
    {
        List<GridElement> Way=GameManager.Instance.Game[id].Way;
        for(int i=0;i<Startpos.Count;i++)
        {
            // A start position of -1 means that piece gets no hint, and its line is left as it
            // was.
            if(Startpos[i]!=-1)
            {
                Lrs[i].gameObject.SetActive(true);
                // The start cell and each cell up to start+DiceTotal are included, so a piece at
                // cell 5 with a roll of 3 uses cells 5 to 8, which is 4 positions.
                Lrs[i].positionCount=DiceTotal+1;
                int j=0;
                for (int pos=Startpos[i]; pos <=Startpos[i]+DiceTotal; pos++)
                {
                    // z is forced to 0 so the line lies flat in the board plane whatever depth the
                    // cells have.
                    Vector3 vec=new Vector3(Way[pos].transform.position.x,Way[pos].transform.position.y,0);
                    Lrs[i].SetPosition(j,vec);
                    j++;
                    Debug.Log("ShowHint "+i);
                      
                }
                Lrs[i].GetComponent<CurvedLineRenderer>().SetHint();
            }
        }
    }
    public void ClearHint()
    {
        for (int i = 0; i < Lrs.Count; i++)
        {
            Lrs[i].gameObject.SetActive(false);
            // Two is the smallest count a LineRenderer needs to draw a segment.
            Lrs[ i].positionCount=2;
        }
    }
}
