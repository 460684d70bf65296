/*
 * One cell of the board. The tokens standing on it are listed in Players and parented under it,
 * so its only children are tokens.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridElement : MonoBehaviour
{
    public List<Player> Players = new List<Player>();
    public bool CheckPoint;
}
