/*
 * Stores and finds cash terminals in the POSClientMaster table through SQLHelper, using one shared
 * instance. Writes report success only when the database changed a row.
 */
using System.Collections.Generic;
using System.Data;
using DrasaRia.SysManage.Entity;
using DrasaRia.TData;

namespace DrasaRia.SysManage.BLL
{
    public class POSClientBLL
    {
        private static POSClientBLL instance = new POSClientBLL();

        public static POSClientBLL GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 按MAC地址查找终端
        /// </summary>
        public List<POSClientMaster> GetModelListByCUP(string cup)
        {
            List<POSClientMaster> list = new List<POSClientMaster>();
            // Several terminals can share a MAC. The list is empty when none match, and database
            // errors propagate to the caller.
            foreach (DataRow row in SQLHelper.ExecuteDataTable("SELECT POSId, CUP, POSIP FROM POSClientMaster WHERE CUP = @p0", cup).Rows)
            {
                list.Add(new POSClientMaster { POSId = row["POSId"].ToString(), CUP = row["CUP"].ToString(), POSIP = row["POSIP"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// 更新终端的IP地址
        /// </summary>
        public ExecuteResult Update(POSClientMaster model)
        {
            // IsSuccess is false when no row has that POSId.
            return SQLHelper.ExecuteNonQuery("UPDATE POSClientMaster SET POSIP = @p0 WHERE POSId = @p1", model.POSIP, model.POSId);
        }

        public ExecuteResult Add(POSClientMaster model)
        {
            // A failing insert, such as a repeated POSId, is logged and gives IsSuccess false.
            return SQLHelper.ExecuteNonQuery("INSERT INTO POSClientMaster (POSId, CUP, POSIP) VALUES (@p0, @p1, @p2)", model.POSId, model.CUP, model.POSIP);
        }
    }
}
