/*
 * Checks login credentials against UserMaster.
 */
using DrasaRia.TData;

namespace DrasaRia.SysManage.BLL
{
    public class UserBLL
    {
        private static UserBLL instance = new UserBLL();

        public static UserBLL GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// 用户名和密码(库中存MD5)都对时返回true
        /// </summary>
        public bool Login(string userId, string password)
        {
            // The password is passed through SoftReg.ToMD5String and then compared with the stored
            // Password column. Any matching row counts as a successful login.
            string md5 = new SoftReg().ToMD5String(password);
            return SQLHelper.ExecuteDataTable("SELECT UserId FROM UserMaster WHERE UserId = @p0 AND Password = @p1", userId, md5).Rows.Count > 0;
        }
    }
}
