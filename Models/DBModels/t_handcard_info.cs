using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 手牌信息实体
    /// </summary>
    [LastUpdateDateTime("2024-07-01 10:30:00")]
    public class t_handcard_info : BaseModel
    {
        /// <summary>
        /// 加盟商ID
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 店铺ID
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 手牌ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string handcardid { get; set; }

        /// <summary>
        /// 手牌号
        /// </summary>
        [MaxLength(30)]
        public string handcardno { get; set; }

        /// <summary>
        /// 手牌类型(对应服务器 t_bi_sk_type 的 handcardtypeid)
        /// </summary>
        [MaxLength(20)]
        public string handcardtypeid { get; set; }

        /// <summary>
        /// 启用金额(设置手牌手牌类型启用金额)
        /// </summary>
        public decimal startamt { get; set; }

        /// <summary>
        /// 锁号
        /// </summary>
        [MaxLength(50)]
        public string locknum { get; set; }

        /// <summary>
        /// 手牌状态(0.未启用 1.计时中 2.计费暂停 3.暂停 4.维修 5.锁定 6.结账 7.停止使用)
        /// </summary>
        public int handcardstatus { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }

        /// <summary>
        /// 状态(1.正常 0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 停用标记（1 启用 0停用）
        /// </summary>
        public int stopflag { get; set; }

        /// <summary>
        /// 手牌列表通信字符串（Base64编码，包含：spid#sid#门店名称#inrequest#1#handcardid#handcardno#handcardtypename#status#1#status#handcardstatus#locknum#sendtime#0#会员ID#会员卡号#会员姓名#pwd#sendtime#会员类型名#已计费#已消费#剩余#stopflag#dpnolock2025-01-01 00:00:00#isenableelecsign#nosendflag#drtype#kft#月）
        /// </summary>
        public string handcardListstring { get; set; }

        /// <summary>
        /// 操作闭锁(1.操作中, 操作完成返回1)
        /// </summary>
        public int isupflag { get; set; } = 0;

        /// <summary>
        /// 门店手牌设备编号
        /// </summary>
        public string snnum { get; set; }

        /// <summary>
        /// 是否手牌不锁定，结账时锁定操作
        /// </summary>
        public int dpnolock { get; set; }
    }
}
