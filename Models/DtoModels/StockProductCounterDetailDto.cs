using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 库存专柜产品Dto
    /// </summary>
    [Serializable]
    public class StockProductCounterDetailDto : BaseModel
    {
        #region Properties

        /// <summary>
        /// 专柜ID
        /// </summary>
        public string counterid { get; set; }

        /// <summary>
        /// 专柜名称
        /// </summary>
        public string countername { get; set; }

        /// <summary>
        /// 类别编码
        /// </summary>
        public string typecode { get; set; }

        /// <summary>
        /// 类别名称
        /// </summary>
        public string typename { get; set; }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string productid { get; set; }

        /// <summary>
        /// 产品名称
        /// </summary>
        public string productname { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string productsize { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty { get; set; }

        #endregion Properties
    }
}
