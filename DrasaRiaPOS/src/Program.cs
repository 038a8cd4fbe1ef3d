/*
 * Starts the cashier POS program and hands control to the login form. The steps run in a fixed
 * order: claim the single-instance mutex, choose and prepare the database, then either run
 * first-time store setup or start the socket thread. Next it resolves this machine's POS id from
 * the MAC address, or asks the user for one, and writes it to the INI file and SysConfig. Every
 * failed step shows a message or cancels and returns from Main before the login form opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;
using System.Windows.Forms;
using DrasaRia.TLog;
using DrasaRia.Common;
using DrasaRia.SysManage.BLL;
using DrasaRia.SysManage.Entity;
using DrasaRia.Reg;
using DrasaRia.Sockets;
using DrasaRia.TData;
using DrasaRia.MainMenu;

namespace DrasaRia.POS
{

    internal static class Program
    {
        //同时只能执行一个实例
        static System.Threading.Mutex mutex;

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The mutex is taken first, so a second copy exits before any database, INI or dialog step.
            mutex = new Mutex(true, "DrasaRia");
            if (!mutex.WaitOne(0, false))
            {
                MessageBox.Show("悦享收银已经启动,如果没有找到请按Ctrl+Alt+Delete键," + Environment.NewLine + "进入Windows任务管理器，在[进程]中找到AiBao.exe并且结束进程.", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Application.Exit();
                return;
            }

            //设置数据库连接方式
            SQLHelper.DBType = DBSQLType.SQLite;
            SysConfig.G_POSCategory = POSCategory.Cashier;
            FrmConfige frmconfige = null;
            // For SQL Server, PosType comes from the INI data, and only "A", compared
            // case-insensitively (so "a" also counts), turns AutoPOS on. A null form falls back to
            // "M", which means manual.
            if (SQLHelper.DBType == DBSQLType.SQLServer)
            {
                frmconfige = new FrmConfige();
                frmconfige.SetConfigeData(INIFile.GetInstance().GetSysINIData());
                if (string.Compare(frmconfige == null ? "M" : frmconfige.PosType, "A", true) == 0)
                {
                    SysConfig.AutoPOS = true;
                }
                else
                {
                    SysConfig.AutoPOS = false;
                }
            }
            else
            {
                SysConfig.AutoPOS = false;
            }
            //如果是收银管理机,不需要打开收银界面使用的数据库,因此不需要将其保存为自动打开
            if (SysConfig.G_POSCategory == POSCategory.POSManage)
            {
                SysConfig.AutoPOS = false;
            }
            //测试数据库,如果数据库不通就修改参数
            if (SQLHelper.DBType == DBSQLType.SQLServer)
            {

                // Tests the connection again after each configuration dialog until it succeeds.
                // Answering No, or cancelling the dialog, ends the program.
                while (frmconfige != null)
                {
                    if (!frmconfige.TestConection())
                    {
                        if (DrasaRiaMessageBox.ShowConfirmMsg("连接数据库失败！是否进行配置", "温馨提示") == DialogResult.Yes)
                        {
                            frmconfige.StartPosition = FormStartPosition.CenterScreen;
                            frmconfige.ShowDialog();

                            if (frmconfige.DialogResult == DialogResult.Cancel)
                            {
                                Application.ExitThread();
                                Application.Exit();
                                return;
                            }
                        }
                        else
                        {
                            Application.ExitThread();
                            Application.Exit();
                            return;
                        }
                    }
                    else
                    {

                        break;
                    }
                }
            }
            else if (SQLHelper.DBType == DBSQLType.SQLite)
            {
                string strPath = Application.StartupPath;
                string filePath = Path.Combine(strPath, "AppData", "POS.db");
                string dbPath = Path.Combine(strPath, "AppData", "POS_Init.db");
                // If POS.db is missing, it is copied from the POS_Init.db template in the same
                // AppData folder, overwriting any existing file. With neither file present,
                // startup stops.
                if (!File.Exists(filePath))
                {
                    //不存在数据库
                    if (File.Exists(dbPath))
                    {
                        File.Copy(dbPath, filePath, true);
                    }
                    else
                    {
                        //什么都不存在,就需要退出.
                        if (!File.Exists(filePath))
                        {
                            MessageBox.Show("数据库文件不存在,不能启动程序.", "温馨提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                            Application.Exit();
                            return;
                        }
                    }
                }
                // Pooling keeps connections open for reuse across the many short SQLHelper calls.
                SQLHelper.ConnectionString = string.Format("Data Source={0};Pooling=true;", filePath);
                SysConfig.POSDBName = "sqlite";

            }
            // A missing store record means first-time setup, shown as a modal dialog. The socket
            // thread starts only when a store already exists.
            if (StoreBLL.GetInstance().GetSysStore() == null)
            {
                Form form = new FrmStartConfig();
                form.StartPosition = FormStartPosition.CenterParent;
                form.ShowDialog();

            }
            else
            {
                Thread t = new Thread(Socket);
                // A background thread does not keep the process alive after the login form closes.
                t.IsBackground = true;
                t.Start();

            }

            SoftReg soft = new SoftReg();
            // The MAC address is read once for the registration object and again below, where it
            // is the key for finding this machine's POS client records.
            string mac = SysConfig.GetMacAddress();
            soft.GetMachineNumByMac(mac);
            //判断当前的POS是否有注册
            //获得MAC地址;
            string posCUP = SysConfig.GetMacAddress();
            List<POSClientMaster> posclients = POSClientBLL.GetInstance().GetModelListByCUP(posCUP);
            // Only the first matching record is used. Its POS id is saved under the INI "POS"
            // section and its IP is refreshed. A failed update is only logged, and startup
            // continues.
            if (posclients != null && posclients.Count > 0)
            {
                INIFile.GetInstance().IniWriteValue("POS", INIType.PosID, posclients[0].POSId);
                posclients[0].POSIP = SysConfig.GetLocalIP();
                if (!POSClientBLL.GetInstance().Update(posclients[0]).IsSuccess)
                {
                    Log.SaveLogByError(string.Format("更新[{0}]IP地址失败!", posclients[0].POSId));
                }
                SysConfig.POSId = posclients[0].POSId;
            }
            else
            {
                //否则还有输入一个POSID
                FrmPOSIdEdit frmposid = new FrmPOSIdEdit();
                frmposid.StartPosition = FormStartPosition.CenterScreen;
                frmposid.SetData(Environment.MachineName);
                if (frmposid.ShowDialog() == DialogResult.OK)
                {
                    INIFile.GetInstance().IniWriteValue("POS", INIType.PosID, frmposid.GetData());
                    SysConfig.POSId = frmposid.GetData();
                }
                else
                {
                    Application.Exit();
                    return;
                }
            }

            //登录
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            Application.Run(new FrmLogin());
        }

        /// <summary>
        /// Writes one error log entry with the machine name, every host address joined by ";", the
        /// Windows user, the startup folder, and the exception's message and stack trace. Only the
        /// first inner exception is added.
        /// </summary>
        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            //记录日志
            IPHostEntry heserver = Dns.GetHostEntry(Dns.GetHostName());
            string ipAddress = string.Join(";", heserver.AddressList.Select(p => p.ToString()).ToArray());
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("机器名:{0}", Environment.MachineName);
            sb.AppendLine();
            sb.AppendFormat("IP:{0} ", ipAddress);
            sb.AppendLine();
            sb.AppendFormat("Windows User Name:{0}", Environment.UserName);
            sb.AppendLine();
            sb.AppendFormat("Startup Location:{0}", Application.StartupPath);
            sb.AppendLine();
            sb.Append(e.Exception.Message);
            sb.AppendLine();
            sb.Append(e.Exception.StackTrace);
            if (e.Exception.InnerException != null)
            {
                sb.AppendLine();
                sb.Append(e.Exception.InnerException.Message);
                sb.AppendLine();
                sb.Append(e.Exception.InnerException.StackTrace);
            }
            Log.SaveLogByError(sb.ToString());
        }


        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject.ToString() already includes the type, message and stack trace, so no
            // extra formatting is done here.
            Log.SaveLogByError(e.ExceptionObject.ToString());

        }


        /// <summary>
        /// Runs on the background thread started in Main and first refreshes SysConfig.SysINIData
        /// from the INI file. With sockets on and a client IP set, it connects as a client. With
        /// sockets on and no client IP, it opens a server on the local IP, but only if
        /// SocketCommon.GetIP returns one. With sockets off, it closes the server.
        /// </summary>
        public static void Socket()
        {
            SysConfig.SysINIData = INIFile.GetInstance().GetSysINIData();
            // The client-IP check reads the INI data again, while the connection itself uses
            // SysConfig.SocketClienIP and SysConfig.SocketPort.
            if (SysConfig.SysINIData.IsSocket && !string.IsNullOrEmpty(INIFile.GetInstance().GetSysINIData().SocketClientIP))
            {
                SocketClient.CreteClient(SysConfig.SocketClienIP, SysConfig.SocketPort);
            }
            else if (SysConfig.SysINIData.IsSocket)
            {
                string ip = SocketCommon.GetIP();
                if (!string.IsNullOrEmpty(ip))
                {
                    SocketServe.CreateServe(ip, SysConfig.SocketPort);
                }
            }
            else
            {
                SocketServe.Close();
            }
        }
    }
}
