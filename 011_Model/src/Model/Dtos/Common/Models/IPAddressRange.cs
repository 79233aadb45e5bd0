/*
 * Tests whether an IP address lies between two inclusive bounds by comparing address bytes from
 * the most significant to the least.
 */
using System.Net;
using System.Net.Sockets;

public class IPAddressRange
{
    private readonly AddressFamily addressFamily;
    private readonly byte[] lowerBytes;
    private readonly byte[] upperBytes;

    public IPAddressRange(IPAddress lower, IPAddress upper)
    {
        addressFamily = lower.AddressFamily;
        lowerBytes = lower.GetAddressBytes();
        upperBytes = upper.GetAddressBytes();
    }

    public bool IsInRange(IPAddress address)
    {
        if (address.AddressFamily != addressFamily)
        {
            return false;
        }

        var addressBytes = address.GetAddressBytes();
        var onLowerBound = true;
        var onUpperBound = true;

        for (var i = 0; i < lowerBytes.Length && (onLowerBound || onUpperBound); i++)
        {
            if ((onLowerBound && addressBytes[i] < lowerBytes[i]) ||
                (onUpperBound && addressBytes[i] > upperBytes[i]))
            {
                return false;
            }

            onLowerBound &= addressBytes[i] == lowerBytes[i];
            onUpperBound &= addressBytes[i] == upperBytes[i];
        }

        return true;
    }
}
