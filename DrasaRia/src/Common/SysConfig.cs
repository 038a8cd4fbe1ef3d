/*
 * Holds process-wide settings in static fields and reports this machine's MAC and first IPv4
 * address. SysINIData must be assigned before SocketClienIP or SocketPort is read, because both
 * properties dereference it.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace DrasaRia.Common
{
    public enum POSCategory
    {
        Cashier,
        POSManage
    }

    /// <summary>
    /// 全局设置
    /// </summary>
    public static class SysConfig
    {
        public static POSCategory G_POSCategory;
        public static bool AutoPOS;
        public static string POSDBName;
        public static string POSId;
        public static SysINIData SysINIData;

        public static string SocketClienIP => SysINIData.SocketClientIP;
        public static int SocketPort => SysINIData.SocketPort;

        /// <summary>
        /// 第一个已启用且不是回环的网卡的MAC地址
        /// </summary>
        public static string GetMacAddress()
        {
            // Interfaces are checked in the order the OS lists them. PhysicalAddress.ToString
            // gives hex digits with no separators.
            NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces().FirstOrDefault(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            // Returns "" when no non-loopback interface is up.
            return nic == null ? "" : nic.GetPhysicalAddress().ToString();
        }

        /// <summary>
        /// 本机的第一个IPv4地址
        /// </summary>
        public static string GetLocalIP()
        {
            IPAddress ip = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
            // Returns "" when the host has no IPv4 address.
            return ip == null ? "" : ip.ToString();
        }
    }
}
