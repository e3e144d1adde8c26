/*
 * Carries one order id and the list of certificate numbers sent with it.
 */
using System.Collections.Generic;

namespace Models.DtoModels
{
    /// <summary>
    /// 行券请求类
    /// </summary>
    public class DouYinCertificateModel
    {

        /// <summary>
        ///抖音券订单id
        /// </summary>
        public string order_id
        {
            get;
            set;
        }
        
        /// <summary>
        ///行券编号列表
        /// </summary>
        public List<string> certificates
        {
            // certificates starts as an empty list, so callers can add to it without a null check.
            get;
            set;
        }=new List<string>();
    }
}
