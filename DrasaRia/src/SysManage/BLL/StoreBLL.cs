/*
 * Reads and adds the store's record in StoreMaster through SQLHelper, using one shared instance.
 */
using System.Data;
using DrasaRia.SysManage.Entity;
using DrasaRia.TData;

namespace DrasaRia.SysManage.BLL
{
    public class StoreBLL
    {
        private static StoreBLL instance = new StoreBLL();

        public static StoreBLL GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 本店资料,没有时返回null
        /// </summary>
        public StoreMaster GetSysStore()
        {
            // The query has no ORDER BY, so when there are several rows, the one returned is
            // whichever the database gives first.
            DataTable dt = SQLHelper.ExecuteDataTable("SELECT StoreId, StoreName FROM StoreMaster");
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            return new StoreMaster { StoreId = dt.Rows[0]["StoreId"].ToString(), StoreName = dt.Rows[0]["StoreName"].ToString() };
        }

        public ExecuteResult Add(StoreMaster model)
        {
            // When the insert fails, IsSuccess is false and the error is logged.
            return SQLHelper.ExecuteNonQuery("INSERT INTO StoreMaster (StoreId, StoreName) VALUES (@p0, @p1)", model.StoreId, model.StoreName);
        }
    }
}
