/*
 * Opens a TCP connection to the sync server and sends this terminal's PosID as one line, which is
 * the first line SocketServe.Receive reads to register a terminal.
 */
using System;
using System.IO;
using System.Net.Sockets;
using DrasaRia.Common;
using DrasaRia.TLog;

namespace DrasaRia.Sockets
{
    /// <summary>
    /// 同步客户端:连接服务端并发送本机POS号
    /// </summary>
    public static class SocketClient
    {
        private static TcpClient client;

        public static void CreteClient(string ip, int port)
        {
            try
            {
                client = new TcpClient(ip, port);
                // The writer is not disposed, because disposing it would also close the network
                // stream the static client keeps open.
                StreamWriter writer = new StreamWriter(client.GetStream());
                writer.WriteLine(SysConfig.SysINIData.PosID);
                writer.Flush();
            }
            catch (Exception ex)
            {
                // Connection and send failures are logged instead of thrown.
                Log.SaveLogByError(string.Format("连接同步服务器{0}:{1}失败:{2}", ip, port, ex.Message));
            }
        }
    }
}
