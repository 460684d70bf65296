/*
 * Gathers extension helpers: list swap and in-place shuffle, a circular texture crop, string
 * splitting, compact amounts with Cr/L/K suffixes, Indian-style digit grouping, and conversion of
 * Unix times in milliseconds to local time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public static class ExtensionMethods
{
    /// <summary>
    /// Both indices must be valid, or the list indexer throws; equal indices leave the list
    /// unchanged.
    /// </summary>
    public static void Swap<T>(this List<T> list, int index1, int index2)
    {
        T tmp = list[index1];
        list[index1] = list[index2];
        list[index2] = tmp;
    }

    /// <summary>
    /// Returns a new texture in which pixels inside a circle centred on the image keep their colour
    /// and all others become transparent, while the source is untouched. The source must be
    /// readable for GetPixels to work.
    /// </summary>
    public static Texture2D RoundCrop(this Texture2D sourceTexture)
    {
        int width = sourceTexture.width;
        int height = sourceTexture.height;
        // The radius is half the shorter side, so a 200x100 image gets radius 50 around (100,50),
        // and pixel (10,50), at distance 90, becomes clear.
        float radius = width < height ? width / 2f : height / 2f;   //实心圆半径
        float radiusOut = width / 2f;   //整圆半径
        float heightOut = height / 2f;
        Vector2 center = new Vector2(radiusOut, heightOut);

        Color[] colors = sourceTexture.GetPixels(0, 0, width, height);  //复制原图的像素
        Color[] colorsCopy = new Color[width * height];   //创建新图片
        for (int j = 0; j < height; j++)
        {
            for (int i = 0; i < width; i++)
            {
                // Row-major index, matching the order GetPixels returns and SetPixels expects.
                int index = j * width + i;
                if (Vector2.Distance(new Vector2(i, j), center) < radius)  //距离小，实心圆，圆内的点设置为原图的点
                {
                    colorsCopy[index] = colors[index];
                }
                else
                {
                    colorsCopy[index] = Color.clear;
                }
            }
        }
        Texture2D CircleTex = new Texture2D(width, height);
        CircleTex.SetPixels(colorsCopy);
        CircleTex.Apply();
        return CircleTex;
    }

    /// <summary>
    /// s is a regex pattern, so metacharacters must be escaped; the method returns the text between
    /// the first and second match, e.g. "a:b:c" split on ":" gives "b", and it throws when s is not
    /// found.
    /// </summary>
    public static string JsonToString(this string target, string s)
    {
        return Regex.Split(target, s)[1];
    }


    /// <summary>
    /// An in-place Fisher-Yates shuffle; lists with fewer than two items are left as they are.
    /// </summary>
    public static void Shuffle<T>(this IList<T> ts)
    {
        var count = ts.Count;
        Debug.Log("Shuffle count are " + count);
        var last = count - 1;
        for (var i = 0; i < last; ++i)
        {
            // The integer Range excludes its maximum, so r falls in i..count-1 and an item may
            // stay where it is.
            var r = UnityEngine.Random.Range(i, count);
            var tmp = ts[i];
            ts[i] = ts[r];
            ts[r] = tmp;
        }
    }

    /// <summary>
    /// Amounts of 10,000,000 and up become Cr with 2 decimals, from 100,000 L with 2, from 1,000 K
    /// with 1; e.g. 2,550,000 gives "25.5L" and 1,234 gives "1.2K".
    /// </summary>
    public static string ConvertToCurrency( this int amount)
    {
        double output = 0;
        if (amount >= 10000000)
        {
            output = Math.Round((amount / 10000000.0f), 2);
            return output + "Cr";
        }
        else if (amount >= 100000)
        {
            output = Math.Round((amount / 100000.0f), 2);
            return output + "L";
        }
        else if (amount >= 1000)
        {
            output = Math.Round((amount / 1000.0f), 1);
            return output + "K";
        }

        // Below 1,000, including all negatives, the amount is printed whole with culture digit
        // grouping.
        return amount.ToString("N0");
    }

    /// <summary>
    /// Uses the same thresholds as the int overload.
    /// </summary>
    public static string ConvertToCurrency( this float amount)
    {
        double output = 0;
        if (amount >= 10000000)
        {
            output = Math.Round((amount / 10000000.0f), 2);
            return output + "Cr";
        }
        else if (amount >= 100000)
        {
            output = Math.Round((amount / 100000.0f), 2);
            return output + "L";
        }
        else if (amount >= 1000)
        {
            output = Math.Round((amount / 1000.0f), 1);
            return output + "K";
        }

        // Below 1,000 the fraction is truncated, so 999.9 prints "999".
        return ((int)amount).ToString("N0");
    }

    /// <summary>
    /// Groups the last three digits, then pairs: 1234567 gives "12,34,567" and 123456 gives
    /// "1,23,456". The sign is stripped before grouping and restored at the end.
    /// </summary>
    public static string ConvertToIndian(this int amount)
    {
        string output = amount.ToString();
        if(amount < 0)
        {
            output = output.Substring(1);
        }
        int new_length = output.Length;

        string second_half = "";
        string str = output;
        // Numbers of up to four digits get no comma, so 1234 stays "1234".
        if (output.Length > 4)
        {
            int i;
            for (i = 0; i < new_length - 3; i++)
            {
                // The length parity sets where pair commas fall; with odd length 7 they go before
                // indices 2 and 4 of the leading digits.
                if (new_length % 2 == 1)
                {
                    if ((i % 2 == 0) && (i > 0))
                    {
                        second_half = second_half + ",";
                    }
                }
                else
                {
                    if ((i % 2 == 1) && (i > 0))
                    {
                        second_half = second_half + ",";
                    }
                }
                second_half = second_half + str[i];
            }
            // After the loop i equals length-3, so this appends the final three-digit group.
            second_half = second_half + "," + str[i] + str[i + 1] + str[i + 2];

            if(amount < 0)
            {
                return "-" + second_half;
            }
            
            return second_half;
        }
        else
        {
            
            if(amount < 0)
            {
                return "-" + output;
            }
           
            return output;
        }
    }

    /// <summary>
    /// Works like the int overload on the truncated value, so 12345.9 gives "12,345".
    /// </summary>
    public static string ConvertToIndian(this float amount)
    {
        int newAmount = (int)amount;
        string output = newAmount.ToString();

        if(newAmount < 0)
        {
            output = output.Substring(1);
        }
        
        int new_length = output.Length;

        string second_half = "";
        string str = output;

        if(output.Length > 4)
        {
            int i;
            for(i = 0;i<new_length - 3;i++)
            {
                if(new_length%2 == 1)
                {
                    if((i%2 == 0) && (i>0))
                    {
                        second_half = second_half + ",";
                    }
                }
                else
                {
                    if((i%2 == 1) && (i>0))
                    {
                        second_half = second_half + ",";
                    }
                }
                second_half = second_half + str[i];
            }
            second_half = second_half + "," + str[i] + str[i+1] + str[i+2];

            if(newAmount < 0)
            {
                return "-" + second_half;
            }

            return second_half;
        }
        else
        {
            if(newAmount < 0)
            {
                return "-" + output;
            }
            return output;
        }
    }

    /// <summary>
    /// Treats the value as milliseconds since the Unix epoch in UTC and returns it in device local
    /// time, so 1000 is one second past the epoch.
    /// </summary>
    public static System.DateTime FromUnixTime(this long unixTime)
    {
        System.DateTime unixStart = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return unixStart.AddMilliseconds(unixTime).ToLocalTime();
    }


    /// <summary>
    /// Int64.Parse throws on text that is not a whole number.
    /// </summary>
    public static System.DateTime FromUnixTime(this string unixTime)
    {
        System.DateTime unixStart = new DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
        return unixStart.AddMilliseconds(Int64.Parse(unixTime)).ToLocalTime();
    }

    /// <summary>
    /// Returns the text between the first and second double quote, e.g. "name" from "\"name\":1";
    /// it throws when there is no quote.
    /// </summary>
    public static string JsonToString(this string target)
    {
        return Regex.Split(target, "\"")[1];
    }
}
