/*
 * Resolves the local host name via DNS and returns its first IPv4 address as text, or a fallback
 * message otherwise.
 */
using System.Net;
using System.Net.Sockets;

public static class IPAddressUtility
{
    public static string GetLocalIPAddress()
    {
        var host = Dns.GetHostEntry(Dns.GetHostName());

        foreach (var ip in host.AddressList)
        {
            if (ip.AddressFamily == AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }

        return "No address found!";
    }
}
