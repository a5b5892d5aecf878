/*
 * Sends one ICMP echo to a host name or address and returns true only for a successful reply. The
 * timeout is in milliseconds, and any exception, such as a name that cannot be resolved, yields
 * false.
 */
using System.Net.NetworkInformation;

namespace Shared.Other
{
    public class PingHelper
    {
        public static bool Ping(string ip, int timeout)
        {
            try
            {
                using var pingSender = new Ping();
                var reply = pingSender.Send(ip, timeout);
                if (reply != null && reply.Status == IPStatus.Success)
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }
    }
}
