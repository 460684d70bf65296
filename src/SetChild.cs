/*
 * Lays out the tokens that share one board cell. It reads how many Player children a cell's
 * transform has and applies a preset position and scale from the list matching that count. Above
 * six tokens, or with none, it falls back to stacking tokens by PlayerID in four columns. SetScale
 * and SetLocalPosition store the values on each token, so later pulses return to this layout.
 * Instance is set only while enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class SetChild : MonoBehaviour
{
    public List<RectTransform> OnePlayer;
    public List<RectTransform> TwoPlayer;
    public List<RectTransform> ThreePlayer;
    public List<RectTransform> FourPlayer;
    public List<RectTransform> FivePlayer;
    public List<RectTransform> SixPlayer;
    public static SetChild Instance;

    public bool ISCheckGrid;
    public GridElement CheckGrid;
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
    /// Lets a designer test one cell's layout in the editor. Ticking ISCheckGrid runs SetGridChild
    /// on CheckGrid at the next gizmo draw, then clears the flag so it runs once.
    /// </summary>
    void OnDrawGizmos()
    {
        if (ISCheckGrid)
        {
            SetGridChild(CheckGrid);
            ISCheckGrid = false;
        }
    }

    /// <summary>
    /// Every child of the cell is assumed to carry a Player component. Each preset list needs at
    /// least as many entries as the count it serves; for example, ThreePlayer needs three.
    /// </summary>
    public void SetGridChild(GridElement grid)
    {
        int count = grid.transform.childCount;

        // Child i takes slot i of the matching preset, so the order of children in the hierarchy
        // decides which token sits where.
        if (count == 1)
        {
            
            var player = grid.transform.GetChild(0).GetComponent<Player>();
            player.SetLocalPosition(OnePlayer[0].localPosition);
            player.SetScale(OnePlayer[0].localScale);
        }
        else if (count == 2)
        {
            for (int i = 0; i < count; i++)
            {
                var player = grid.transform.GetChild(i).GetComponent<Player>();
                player.SetScale(TwoPlayer[i].localScale);
                player.SetLocalPosition(TwoPlayer[i].localPosition);
            }
        }
        else if (count == 3)
        {
            for (int i = 0; i < count; i++)
            {
                
                var player = grid.transform.GetChild(i).GetComponent<Player>();
                player.SetLocalPosition(ThreePlayer[i].localPosition);
                player.SetScale(ThreePlayer[i].localScale);
            }
        }
        else if (count == 4)
        {
            for (int i = 0; i < count; i++)
            {
                var player = grid.transform.GetChild(i).GetComponent<Player>();
                player.SetLocalPosition(FourPlayer[i].localPosition);
                player.SetScale(FourPlayer[i].localScale);
            }
        }
        else if (count == 5)
        {
            for (int i = 0; i < count; i++)
            {
                var player = grid.transform.GetChild(i).GetComponent<Player>();
                player.SetLocalPosition(FivePlayer[i].localPosition);
                player.SetScale(FivePlayer[i].localScale);
            }
        }
        else if (count == 6)
        {
            for (int i = 0; i < count; i++)
            {
                var player = grid.transform.GetChild(i).GetComponent<Player>();
                player.SetLocalPosition(SixPlayer[i].localPosition);
                player.SetScale(SixPlayer[i].localScale);
            }
        }
        else
        {

            // Stacked placement takes x and z from FourPlayer[id]. The y value starts at 21 for
            // ids 0 and 1 and at -21 for ids 2 and 3.
            float nextY0 = 21;
            float nextY1 = 21;
            float nextY2 = -21;
            float nextY3 = -21;

            // A count of zero also reaches this branch, and the loop then does nothing. Tokens
            // whose PlayerID is not 0 to 3 are left where they are.
            for (int i = count - 1; i >= 0; i--)
            {
                var playerId = grid.transform.GetChild(i).GetComponent<Player>().PlayerID;
                if (playerId == 0)
                {
                    var pos = FourPlayer[0].localPosition;
                    pos.y = nextY0;
                    // Each later token of the same id sits 5 higher. Going from the last child
                    // back, three id-0 tokens get y values of 21, 26 and 31.
                    nextY0 += 5;
                    var player = grid.transform.GetChild(i).GetComponent<Player>();
                    player.SetLocalPosition(pos);
                    player.SetScale(FourPlayer[0].localScale);
                }
                else if (playerId == 1)
                {
                    
                    var pos = FourPlayer[1].localPosition;
                    pos.y = nextY1;
                    nextY1 += 5;
                    var player = grid.transform.GetChild(i).GetComponent<Player>();
                    player.SetLocalPosition(pos);
                    player.SetScale(FourPlayer[1].localScale);
                }
                else if (playerId == 2)
                {
                    var pos = FourPlayer[2].localPosition;
                    pos.y = nextY2;
                    nextY2 += 5;
                    var player = grid.transform.GetChild(i).GetComponent<Player>();
                    player.SetLocalPosition(pos);
                    player.SetScale(FourPlayer[2].localScale);
                }
                else if (playerId == 3)
                {
                    var pos = FourPlayer[3].localPosition;
                    pos.y = nextY3;
                    nextY3 += 5;
                    var player = grid.transform.GetChild(i).GetComponent<Player>();
                    player.SetLocalPosition(pos);
                    player.SetScale(FourPlayer[3].localScale);
                }
            }
        }
    }
}
