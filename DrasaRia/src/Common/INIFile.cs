/*
 * Reads and writes key=value lines in Sys.ini beside the executable, and re-reads the whole file
 * on every call because nothing is cached. FindKey finds a section header and a key inside that
 * section. ReadValue always looks in [POS], while IniWriteValue replaces or inserts a line and
 * then rewrites the file as UTF-8 without a byte order mark. GetSysINIData collects all the POS
 * keys into one SysINIData and turns the port and the socket flag into typed values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace DrasaRia.Common
{
    /// <summary>
    /// Sys.ini中的键
    /// </summary>
    public enum INIType
    {
        /// <summary>
        /// Member names are written as the key text, so renaming a member changes the key that
        /// existing files are searched for.
        /// </summary>
        PosID,
        PosType,
        IsSocket,
        SocketClientIP,
        SocketPort,
        ConnectionString
    }

    /// <summary>
    /// Sys.ini中[POS]节的数据
    /// </summary>
    public class SysINIData
    {
        public string PosID { get; set; }
        public string PosType { get; set; }
        public bool IsSocket { get; set; }
        public string SocketClientIP { get; set; }
        public int SocketPort { get; set; }
        public string ConnectionString { get; set; }
    }

    /// <summary>
    /// 读写程序目录下的Sys.ini(托管代码,不用kernel32)
    /// </summary>
    public class INIFile
    {
        /// <summary>
        /// One shared instance holds only the file path, so every caller works on the same file.
        /// </summary>
        private static INIFile instance = new INIFile();
        private readonly string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sys.ini");

        public static INIFile GetInstance()
        {
            return instance;
        }

        private List<string> ReadLines()
        {
            // A missing file reads as an empty list, so lookups return "" and the first write
            // creates the file.
            return File.Exists(path) ? new List<string>(File.ReadAllLines(path, Encoding.UTF8)) : new List<string>();
        }

        /// <summary>
        /// 返回节中键所在的行,没有时返回-1;head为节名所在的行
        /// </summary>
        private int FindKey(List<string> lines, string section, INIType key, out int head)
        {
            head = -1;
            // Headers match case-insensitively. Once the wanted section has been found, the next
            // header ends the search, so keys are looked for only inside that section.
            for (int i = 0; i < lines.Count; i++)
            {
                // Lines are trimmed before matching, so indented headers and keys still match. A
                // key line must have '=' right after the name, so "PosID = P1" is not found.
                string line = lines[i].Trim();
                if (line.StartsWith("["))
                {
                    if (head >= 0)
                    {
                        break;
                    }
                    if (string.Equals(line, "[" + section + "]", StringComparison.OrdinalIgnoreCase))
                    {
                        head = i;
                    }
                }
                else if (head >= 0 && line.StartsWith(key + "=", StringComparison.OrdinalIgnoreCase))
                {
                    return i;
                }
            }
            // Returns -1 both when the section is missing (head stays -1) and when the section
            // exists without the key (head is set); IniWriteValue relies on head to tell these
            // cases apart.
            return -1;
        }

        private string ReadValue(List<string> lines, INIType key)
        {
            int head;
            int i = FindKey(lines, "POS", key, out head);
            // Takes everything after the first '=', so "ConnectionString=Data Source=x;" gives
            // "Data Source=x;". A missing key gives "".
            return i < 0 ? "" : lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
        }

        public void IniWriteValue(string section, INIType key, string value)
        {
            List<string> lines = ReadLines();
            int head;
            int i = FindKey(lines, section, key, out head);
            if (i >= 0)
            {
                // The existing line is replaced whole, which drops any indentation it had.
                lines[i] = key + "=" + value;
            }
            else
            {
                // If the section is absent, a header is added at the end of the file and the key
                // goes right after it.
                if (head < 0)
                {
                    head = lines.Count;
                    lines.Add("[" + section + "]");
                }
                // New keys go directly below the header. For "[POS]" followed by "PosID=P1",
                // writing SocketPort 9100 gives "[POS]", "SocketPort=9100", "PosID=P1".
                lines.Insert(head + 1, key + "=" + value);
            }
            File.WriteAllLines(path, lines.ToArray(), new UTF8Encoding(false));
        }

        public SysINIData GetSysINIData()
        {
            List<string> lines = ReadLines();
            int port;
            // A missing or non-numeric port leaves port at 0, because TryParse sets its out value
            // to 0 when it fails.
            int.TryParse(ReadValue(lines, INIType.SocketPort), out port);
            // IsSocket is true only for the exact text "1". Missing keys become empty strings.
            return new SysINIData
            {
                PosID = ReadValue(lines, INIType.PosID),
                PosType = ReadValue(lines, INIType.PosType),
                IsSocket = ReadValue(lines, INIType.IsSocket) == "1",
                SocketClientIP = ReadValue(lines, INIType.SocketClientIP),
                SocketPort = port,
                ConnectionString = ReadValue(lines, INIType.ConnectionString)
            };
        }
    }
}
