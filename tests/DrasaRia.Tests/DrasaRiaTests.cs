/*
 * Exercises settings, logging, data access, login, socket registration and the register numbers.
 * The constructor runs before each test, copies the seed POS_Init.db from AppData to a fresh temp
 * file and points SQLHelper at it as SQLite, so every database test starts from the same data.
 * Sys.ini and the Log folder are the real ones in the test output directory, so the INI tests
 * change that file.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DrasaRia.Common;
using DrasaRia.POS;
using DrasaRia.Sockets;
using DrasaRia.SysManage.BLL;
using DrasaRia.SysManage.Entity;
using DrasaRia.TData;
using DrasaRia.TLog;
using Xunit;

namespace DrasaRia.Tests
{
    // 共用Sys.ini和SQLHelper的静态设置,所以放在一个类里顺序执行
    public class DrasaRiaTests
    {
        public DrasaRiaTests()
        {
            // 每个测试用一份新的POS_Init.db
            string db = Path.GetTempFileName();
            // Overwriting is allowed because GetTempFileName has already created an empty file at
            // that path.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AppData", "POS_Init.db"), db, true);
            SQLHelper.DBType = DBSQLType.SQLite;
            SQLHelper.ConnectionString = string.Format("Data Source={0};Pooling=true;", db);
        }

        [Fact]
        public void IniValueWrittenIsReadBack()
        {
            // Values are written as text and read back typed, so "9100" becomes the int 9100.
            INIFile.GetInstance().IniWriteValue("POS", INIType.SocketClientIP, "10.1.2.3");
            INIFile.GetInstance().IniWriteValue("POS", INIType.SocketPort, "9100");
            SysINIData data = INIFile.GetInstance().GetSysINIData();
            Assert.Equal("10.1.2.3", data.SocketClientIP);
            Assert.Equal(9100, data.SocketPort);
        }

        [Fact]
        public void ErrorIsAppendedToTodaysLog()
        {
            // A fresh GUID makes the text unique, so finding it proves this call appended it.
            string text = Guid.NewGuid().ToString();
            Log.SaveLogByError(text);
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log", DateTime.Now.ToString("yyyyMMdd") + ".log");
            Assert.Contains(text, File.ReadAllText(file));
        }

        [Fact]
        public void StoreIsAbsentUntilAdded()
        {
            // This relies on the seed database having no StoreMaster row.
            Assert.Null(StoreBLL.GetInstance().GetSysStore());
            Assert.True(StoreBLL.GetInstance().Add(new StoreMaster { StoreId = "S1", StoreName = "一店" }).IsSuccess);
            Assert.Equal("一店", StoreBLL.GetInstance().GetSysStore().StoreName);
        }

        [Fact]
        public void TerminalIsFoundByMacAndItsIPUpdated()
        {
            POSClientMaster pos = new POSClientMaster { POSId = "P1", CUP = "AABBCC", POSIP = "1.1.1.1" };
            Assert.True(POSClientBLL.GetInstance().Add(pos).IsSuccess);
            // 同一个POS号不能再注册
            Assert.False(POSClientBLL.GetInstance().Add(pos).IsSuccess);
            pos.POSIP = "2.2.2.2";
            // The update succeeds because a row with POSId P1 now exists.
            Assert.True(POSClientBLL.GetInstance().Update(pos).IsSuccess);
            // The MAC lookup returns the updated row.
            Assert.Equal("2.2.2.2", POSClientBLL.GetInstance().GetModelListByCUP("AABBCC")[0].POSIP);
        }

        [Fact]
        public void LoginChecksPassword()
        {
            // This relies on the seed data holding user admin with a stored password that matches
            // 123456 after conversion.
            Assert.True(UserBLL.GetInstance().Login("admin", "123456"));
            Assert.False(UserBLL.GetInstance().Login("admin", "654321"));
        }

        [Fact]
        public void ClientTerminalIsHeldByServer()
        {
            // Binding to port 0 lets the OS pick a free port, which is then released for the
            // server to take.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            INIFile ini = INIFile.GetInstance();
            ini.IniWriteValue("POS", INIType.IsSocket, "1");
            ini.IniWriteValue("POS", INIType.SocketClientIP, "127.0.0.1");
            ini.IniWriteValue("POS", INIType.SocketPort, port.ToString());
            ini.IniWriteValue("POS", INIType.PosID, "P9");
            SocketServe.CreateServe("127.0.0.1", port);
            try
            {
                // The assertion below expects this call to get P9 registered with the server,
                // using the INI values written above.
                Program.Socket();
                // Registration happens on the server's threads, so the test polls up to 50 times
                // at 100 ms, about 5 seconds in all.
                for (int i = 0; i < 50 && !SocketServe.Clients.ContainsKey("P9"); i++)
                {
                    Thread.Sleep(100);
                }
                Assert.True(SocketServe.Clients.ContainsKey("P9"));
            }
            finally
            {
                // Close runs even if the assertion fails, which frees the port; afterwards Clients
                // must be empty.
                SocketServe.Close();
            }
            Assert.Empty(SocketServe.Clients);
        }

        [Fact]
        public void FailedSqlServerTestKeepsConnectionString()
        {
            SQLHelper.ConnectionString = "kept";
            FrmConfige frm = new FrmConfige();
            // Port 1 on loopback with a 2-second timeout makes the open fail quickly.
            frm.SetConfigeData(new SysINIData { ConnectionString = "Data Source=127.0.0.1,1;Connect Timeout=2" });
            Assert.False(frm.TestConection());
            Assert.Equal("kept", SQLHelper.ConnectionString);
        }

        [Fact]
        public void MachineAndRegisterNumbersAreStable()
        {
            SoftReg soft = new SoftReg();
            // Pins the outputs for fixed inputs, so any change in how SoftReg computes these
            // numbers makes the test fail.
            Assert.Equal("36170141524310899716", soft.GetMachineNumByMac("02FC00000001"));
            Assert.Equal("49182884361262339238", soft.GetRegisterNum("36170141524310899716"));
        }
    }
}
