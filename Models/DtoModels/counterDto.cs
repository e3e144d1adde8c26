/*
 * Describes a counter and a product's total quantity there, with a separate display name kept
 * apart from countername; all fields are plain auto-properties.
 */
using Models.DtoModels;
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class counterDto
    {
        /// <summary>
        /// 柜台名
        /// </summary>
        public string countername
        {
            get;
            set;
        }

        /// <summary>
        /// 总数量
        /// </summary>
        public decimal sumqty
        {
            // sumqty is decimal, so fractional quantities are kept as given.
            get;
            set;
        }

        /// <summary>
        /// 柜台ID
        /// </summary>
        public string counterid
        {
            get;
            set;
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string productid
        {
            get;
            set;
        }

        /// <summary>
        /// 展示的柜台名
        /// </summary>
        public string displaycountername
        {
            get;
            set;
        }
    }
}
