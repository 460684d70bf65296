/*
 * Reads the device's network interfaces through System.Net.NetworkInformation, either logging
 * addresses at start or returning one address of a chosen family.
 */
using System.Net.NetworkInformation;
using System.Net.Sockets;
using UnityEngine;

public enum ADDRESSFAM
{
    IPv4,
    IPv6
}
public class IPManager : MonoBehaviour
{
    /// <summary>
    /// Logs each interface's gateway collection, then each IPv4 unicast address of Wi-Fi and
    /// Ethernet interfaces only.
    /// </summary>
    void Start()
    {
        foreach (NetworkInterface n in NetworkInterface.GetAllNetworkInterfaces())
        {
            Debug.Log(n.GetIPProperties().GatewayAddresses);
            if (n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || n.NetworkInterfaceType == NetworkInterfaceType.Ethernet)
            {
                foreach (UnicastIPAddressInformation ip in n.GetIPProperties().UnicastAddresses)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        Debug.Log(ip.Address);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scans interfaces of every type, loopback included, and overwrites output on each match, so
    /// the last matching address found wins; returns an empty string when nothing matches and null
    /// for IPv6 on an OS without IPv6 support.
    /// </summary>
    public static string GetIP(ADDRESSFAM Addfam)
    {
        //Return null if ADDRESSFAM is Ipv6 but Os does not support it
        if (Addfam == ADDRESSFAM.IPv6 && !Socket.OSSupportsIPv6)
        {
            return null;
        }

        string output = "";

        foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
        {
            foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
            {
                if (Addfam == ADDRESSFAM.IPv4)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                    {
                        output = ip.Address.ToString();
                    }
                }
                else if (Addfam == ADDRESSFAM.IPv6)
                {
                    if (ip.Address.AddressFamily == AddressFamily.InterNetworkV6)
                    {
                        output = ip.Address.ToString();
                    }
                }
            }
        }
        return output;
    }
}
