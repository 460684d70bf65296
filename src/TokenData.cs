/*
 * The cells of one user's tokens, from the make_diceroll and tokenList events. tokenTiles serves
 * the four-token game and Two_tokenTiles the two-token game.
 */
using System;

[Serializable]
public class TokenData
{
    public string userId;
    public int[] tokenTiles = new int[4];
    public int[] Two_tokenTiles = new int[2];
}
