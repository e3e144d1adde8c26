using System;
using System.Collections.Generic;

namespace Models.WebApiDto
{
    /// <summary>
    /// Marked for binary serialization. Every member is a plain auto-property, so productlist stays
    /// null unless the caller assigns a list, and isretrun defaults to false.
    /// </summary>
    [Serializable]
    public class SetProductListDto
    {
        /// <summary>
        /// 流水单ID
        /// </summary>
        public string roomid { get; set; }

        /// <summary>
        /// 房间
        /// </summary>
        public string roomname { get; set; }

        /// <summary>
        /// 手牌ID
        /// </summary>
        public string handcardid { get; set; }

        /// <summary>
        /// 手环号
        /// </summary>
        public string handcardno { get; set; }

        /// <summary>
        /// 床位ID
        /// </summary>
        public string bedid { get; set; }

        /// <summary>
        /// 床位
        /// </summary>
        public string bedname { get; set; }

        /// <summary>
        /// 开单人ID
        /// </summary>
        public string refid { get; set; }

        /// <summary>
        /// 开单人名称
        /// </summary>
        public string refname { get; set; }

        /// <summary>
        /// 服务身份ID
        /// </summary>
        public string refjobid { get; set; }

        /// <summary>
        ///开单人牌号
        /// </summary>
        public string reftlid { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 是否退轮钟
        /// </summary>
        public Boolean isretrun { get; set; }

        /// <summary>
        /// 指定明细集合
        /// </summary>
        public List<SetProductInfoDto> productlist { get; set; }

        /// <summary>
        /// 房间账单
        /// </summary>
        public string batchid { get; set; }
    }
}
