/*
 * Runs a TCP server that accepts terminals on a background thread and gives each connection its
 * own background thread. A terminal's first line is its POS number, and its connection is kept in
 * Clients under that number until it disconnects or Close is called. Close stops the listener,
 * which ends the accept loop, and then closes every held connection.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace DrasaRia.Sockets
{
    /// <summary>
    /// 同步服务端:接收终端连接,按POS号保存
    /// </summary>
    public static class SocketServe
    {
        private static TcpListener listener;

        /// <summary>
        /// 已连接的终端,键为POS号
        /// </summary>
        public static readonly ConcurrentDictionary<string, TcpClient> Clients = new ConcurrentDictionary<string, TcpClient>();

        public static void CreateServe(string ip, int port)
        {
            // IPAddress.Parse and Start throw on a bad address or a port already in use, and these
            // exceptions are not caught here.
            TcpListener server = new TcpListener(IPAddress.Parse(ip), port);
            server.Start();
            listener = server;
            // The loop uses the local server rather than the field, so Close setting the field to
            // null does not affect it.
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Blocks until a terminal connects. After Stop this call throws, and the
                        // loop exits through the catch below.
                        TcpClient client = server.AcceptTcpClient();
                        new Thread(() => Receive(client)) { IsBackground = true }.Start();
                    }
                }
                catch (Exception ex) when (ex is SocketException || ex is ObjectDisposedException)
                {
                    //Close()后结束
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 第一行是终端的POS号,之后读到断开为止
        /// </summary>
        private static void Receive(TcpClient client)
        {
            string posId = null;
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                posId = reader.ReadLine();
                if (posId == null)
                {
                    // If the stream ends before any line arrives, nothing is registered.
                    return;
                }
                // A reconnect under the same POS number replaces the older entry. The old
                // connection stays open until its peer disconnects.
                Clients[posId] = client;
                // Later lines are read and thrown away only so that a disconnect can be detected.
                while (reader.ReadLine() != null)
                {
                }
            }
            catch (Exception ex) when (ex is IOException || ex is ObjectDisposedException)
            {
                //连接已断开
            }
            finally
            {
                TcpClient held;
                //同一POS号重连后,旧连接断开时不移除新连接
                if (posId != null && Clients.TryGetValue(posId, out held) && held == client)
                {
                    Clients.TryRemove(posId, out held);
                }
                client.Close();
            }
        }

        public static void Close()
        {
            // Calling Close before CreateServe, or calling it twice, does nothing.
            if (listener == null)
            {
                return;
            }
            listener.Stop();
            listener = null;
            foreach (TcpClient client in Clients.Values)
            {
                // Closing a connection makes its Receive thread's read fail, so that thread ends
                // as well.
                client.Close();
            }
            Clients.Clear();
        }
    }
}
