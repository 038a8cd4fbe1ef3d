/*
 * One row of POSClientMaster: the terminal's POS number, MAC address and IP.
 */
namespace DrasaRia.SysManage.Entity
{
    /// <summary>
    /// 收银终端,CUP为其MAC地址
    /// </summary>
    public class POSClientMaster
    {
        public string POSId { get; set; }
        public string CUP { get; set; }
        public string POSIP { get; set; }
    }
}
