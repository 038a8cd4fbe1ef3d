/*
 * Runs parameterized SQL against SQL Server or SQLite, chosen by the static DBType, and opens a
 * new connection per call using the static ConnectionString. Both fields must be set before the
 * first call, and DBType defaults to SQLServer.
 */
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Microsoft.Data.Sqlite;
using DrasaRia.TLog;

namespace DrasaRia.TData
{
    public enum DBSQLType
    {
        SQLServer,
        SQLite
    }

    /// <summary>
    /// Only records whether a write changed at least one row.
    /// </summary>
    public class ExecuteResult
    {
        public bool IsSuccess { get; set; }
    }

    public static class SQLHelper
    {
        public static DBSQLType DBType;
        public static string ConnectionString;

        /// <summary>
        /// 按DBType打开连接,参数依次命名为@p0,@p1...
        /// </summary>
        private static DbCommand CreateCommand(string sql, object[] values)
        {
            // Any DBType other than SQLite opens a SqlConnection.
            DbConnection conn = DBType == DBSQLType.SQLite ? (DbConnection)new SqliteConnection(ConnectionString) : new SqlConnection(ConnectionString);
            conn.Open();
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            // Values are bound by position: the first becomes @p0, so the SQL must name its
            // parameters @p0, @p1 and so on in the same order.
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = values[i];
                cmd.Parameters.Add(p);
            }
            // The connection is returned open and belongs to the caller, which must dispose it
            // along with the command.
            return cmd;
        }

        /// <summary>
        /// 执行写操作,有行受影响才算成功;数据库错误记入日志
        /// </summary>
        public static ExecuteResult ExecuteNonQuery(string sql, params object[] values)
        {
            ExecuteResult result = new ExecuteResult();
            try
            {
                // Disposing both the command and its connection closes the connection even when an
                // error is thrown.
                using (DbCommand cmd = CreateCommand(sql, values))
                using (cmd.Connection)
                {
                    // Zero affected rows counts as failure, for example an UPDATE whose WHERE
                    // matches nothing.
                    result.IsSuccess = cmd.ExecuteNonQuery() > 0;
                }
            }
            catch (DbException ex)
            {
                // Database errors are logged and leave IsSuccess false; other exceptions
                // propagate.
                Log.SaveLogByError(ex.Message);
            }
            return result;
        }

        public static DataTable ExecuteDataTable(string sql, params object[] values)
        {
            using (DbCommand cmd = CreateCommand(sql, values))
            using (cmd.Connection)
            {
                DataTable dt = new DataTable();
                // Load reads every row before the connection is disposed. Unlike ExecuteNonQuery,
                // this method lets errors propagate to the caller.
                dt.Load(cmd.ExecuteReader());
                return dt;
            }
        }
    }
}
