// The game's static helpers as their callers use them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class HelperTests : EngineTest
{
    [Fact]
    public void ExtensionMethodsSwapShuffleCropSplitAndFormat()
    {
        // The culture is saved here and restored in the finally block, so the number formats
        // asserted below come out the same on any machine.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        try
        {
            List<int> list = new List<int> { 1, 2, 3 };
            list.Swap(0, 2);
            Assert.Equal(new[] { 3, 2, 1 }, list);
            List<int> deck = Enumerable.Range(0, 20).ToList();
            bool moved = false;
            // A shuffle of twenty items can return the original order by chance, so up to five
            // shuffles are tried. The sorted comparison afterwards shows that no value was lost or
            // duplicated.
            for (int i = 0; i < 5 && !moved; i++)
            {
                deck.Shuffle();
                moved = !deck.SequenceEqual(Enumerable.Range(0, 20));
            }
            Assert.True(moved);
            Assert.Equal(Enumerable.Range(0, 20), deck.OrderBy(x => x));

            // A 6x4 picture keeps the circle of radius 2 around (3, 2).
            Texture2D source = new Texture2D(6, 4);
            source.SetPixels(Enumerable.Repeat(Color.red, 24).ToArray());
            Texture2D round = source.RoundCrop();
            // (4, 2) is one pixel from the centre (3, 2), so it stays red. (5, 2) is exactly 2
            // away, which equals the radius, and is cleared, so the boundary itself is cut. The
            // corner (0, 0) is about 3.6 away and is cut too. The source texture keeps its red
            // corner.
            Assert.Equal((Color.red, Color.red), (round.GetPixel(3, 2), round.GetPixel(4, 2)));
            Assert.Equal((Color.clear, Color.clear), (round.GetPixel(5, 2), round.GetPixel(0, 0)));
            Assert.Equal(Color.red, source.GetPixel(0, 0));
            Assert.Equal(1, round.ApplyCount);

            // With no separator the text between the first pair of double quotes comes back. With
            // ":" the text between the first two colons comes back, so "a:b:c" gives "b".
            Assert.Equal("name", "\"name\":1".JsonToString());
            Assert.Equal("b", "a:b:c".JsonToString(":"));

            // 12345678 / 10^7 = 1.23 gives "1.23Cr". 2550000 / 10^5 = 25.5 gives "25.5L". 1234
            // gives "1.2K". 999 has no suffix, and -5000 gets no suffix but is grouped as
            // "-5,000".
            Assert.Equal(new[] { "1.23Cr", "25.5L", "1.2K", "999", "-5,000" },
                new[] { 12345678, 2550000, 1234, 999, -5000 }.Select(a => a.ConvertToCurrency()));
            Assert.Equal(new[] { "2Cr", "1.5L", "1.5K", "999" }, new[] { 2e7f, 150000f, 1500.5f, 999.9f }.Select(a => a.ConvertToCurrency()));
            // Digits group as the last three, then pairs: 1234567 becomes 12,34,567. The int 1234
            // stays ungrouped. The float overload drops the fraction toward zero, so 12345.9 gives
            // 12,345 and -12.5 gives -12.
            Assert.Equal(new[] { "12,34,567", "1,23,456", "1234", "-12,34,567", "-123" },
                new[] { 1234567, 123456, 1234, -1234567, -123 }.Select(a => a.ConvertToIndian()));
            Assert.Equal(new[] { "12,345", "-1,23,456", "-12" }, new[] { 12345.9f, -123456.7f, -12.5f }.Select(a => a.ConvertToIndian()));

            // FromUnixTime reads milliseconds: 1000 is one second after the epoch, converted to
            // local time. The long and the string overloads must agree.
            DateTime second = new DateTime(1970, 1, 1, 0, 0, 1, DateTimeKind.Utc).ToLocalTime();
            Assert.Equal(second, 1000L.FromUnixTime());
            Assert.Equal(second, "1000".FromUnixTime());
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void RandomHelpersSkipExcludedAndRepeatedValues()
    {
        // Thirty draws give an excluded value many chances to show up. With GetRandomExpact(0, 4,
        // 2), 4 is not in the allowed set, so the upper bound is never returned.
        for (int i = 0; i < 30; i++)
        {
            Assert.Contains(GetRandomsExtension.GetRandomExpact(0, 4, 2), new[] { 0, 1, 3 });
            Assert.Contains(GetRandomsExtension.GetRandomExpact(0, 4, new List<int> { 0, 1 }), new[] { 2, 3 });
        }
        // Drawing five values from 0..4 can only give all of them once each, so a repeated value
        // would fail the comparison.
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, GetRandomsExtension.GetRandomList(0, 5, 5).OrderBy(x => x));
        // Four values from 0..5 with 1 and 2 excluded leave exactly 0, 3, 4 and 5.
        Assert.Equal(new[] { 0, 3, 4, 5 }, GetRandomsExtension.GetRandomExpactedList(0, 6, 4, new List<int> { 1, 2 }).OrderBy(x => x));
    }

    [Fact]
    public void GetIPGivesAnAddressOfEachFamilyAndStartLogsTheInterfaces()
    {
        Assert.Equal(AddressFamily.InterNetwork, IPAddress.Parse(IPManager.GetIP(ADDRESSFAM.IPv4)).AddressFamily);
        string v6 = IPManager.GetIP(ADDRESSFAM.IPv6);
        // When the OS has no IPv6 the lookup returns null. Otherwise an empty result is accepted,
        // and any other result must parse as an IPv6 address.
        if (!Socket.OSSupportsIPv6)
        {
            Assert.Null(v6);
        }
        else if (v6 != "")
        {
            Assert.Equal(AddressFamily.InterNetworkV6, IPAddress.Parse(v6).AddressFamily);
        }

        List<string> log = new List<string>();
        Debug.Logged += log.Add;
        // The component's start-up runs on the next step and logs the interfaces, at least one
        // line for each one the OS reports.
        new GameObject("IPManager").AddComponent<IPManager>();
        Engine.Step();
        Debug.Logged -= log.Add;
        Assert.True(log.Count >= NetworkInterface.GetAllNetworkInterfaces().Length);
        Assert.Empty(Engine.Exceptions);
    }
}
