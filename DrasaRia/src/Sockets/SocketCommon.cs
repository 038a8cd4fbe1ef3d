/*
 * Returns the local IPv4 address from SysConfig, or "" when there is none.
 */
using DrasaRia.Common;

namespace DrasaRia.Sockets
{
    public static class SocketCommon
    {
        public static string GetIP()
        {
            return SysConfig.GetLocalIP();
        }
    }
}
