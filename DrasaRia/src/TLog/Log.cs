/*
 * Appends timestamped error lines to a per-day file in a Log folder under the program directory.
 */
using System;
using System.IO;

namespace DrasaRia.TLog
{
    public static class Log
    {
        private static readonly object locker = new object();

        /// <summary>
        /// 把错误信息追加到程序目录下Log文件夹中当天的日志文件
        /// </summary>
        public static void SaveLogByError(string message)
        {
            string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            // The lock serializes writes from different threads in this process, so their lines do
            // not interleave.
            lock (locker)
            {
                Directory.CreateDirectory(dir);
                // The file is named after the day in yyyyMMdd form, and each line starts with a
                // yyyy-MM-dd HH:mm:ss timestamp.
                File.AppendAllText(Path.Combine(dir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + message + Environment.NewLine);
            }
        }
    }
}
