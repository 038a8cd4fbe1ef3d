/*
 * One row of StoreMaster: the store id and name.
 */
namespace DrasaRia.SysManage.Entity
{
    public class StoreMaster
    {
        public string StoreId { get; set; }
        public string StoreName { get; set; }
    }
}
