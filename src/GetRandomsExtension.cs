/*
 * Draws integers with Unity's Random.Range, whose end is exclusive, and redraws any value that is
 * excluded or already picked.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GetRandomsExtension
{
    /// <summary>
    /// Example: start 0, end 4, expact 2 returns 0, 1 or 3; if expact is the only value in range
    /// the loop never exits.
    /// </summary>
    public static int GetRandomExpact(int start, int end, int expact)
    {
        int temp = Random.Range(start, end);
        while (temp == expact)
            temp = Random.Range(start, end);

        return temp;
    }

    public static int GetRandomExpact(int start, int end, List<int> expact)
    {
        int temp = Random.Range(start, end);
        while (expact.Contains(temp))
            temp = Random.Range(start, end);

        return temp;
    }

    /// <summary>
    /// Returns totalno distinct values, so totalno must not exceed end - start, less any exclusions
    /// in GetRandomExpactedList, or the loop never ends.
    /// </summary>
    public static List<int> GetRandomList(int start, int end, int totalno)
    {
        List<int> finallist = new List<int>();
        int temp;
        for (int i = 0; i < totalno; i++)
        {
            temp = Random.Range(start, end);
            while (finallist.Contains(temp))
                temp = Random.Range(start, end);
            finallist.Add(temp);
        }
        return finallist;
    }

    public static List<int> GetRandomExpactedList(int start, int end, int totalno, List<int> expact)
    {
        List<int> finallist = new List<int>();
        int temp;
        for (int i = 0; i < totalno; i++)
        {
            temp = Random.Range(start, end);
            while ((finallist.Contains(temp)) || (expact.Contains(temp)))
                temp = Random.Range(start, end);
            finallist.Add(temp);
        }
        return finallist;
    }
}
