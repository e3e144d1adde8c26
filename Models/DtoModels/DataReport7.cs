/*
 * Report row carrying one integer member count.
 */
namespace Models.DtoModels
{
    public class DataReport7
    {
        /// <summary>
        /// 会员数
        /// </summary>
        public int vipqty { get; set; }
    }
}
