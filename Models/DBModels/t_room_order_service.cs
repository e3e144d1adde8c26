/*
 * Describes one service request tied to a room, bed or hand card, inheriting from BaseModel. It
 * holds the service code and name, a decimal quantity, a status code and an app-call flag, plus
 * the notifier and the time of notice. status carries DefaultValue("1") together with the Default
 * attribute, so a new row is marked normal unless set otherwise.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    [LastUpdateDateTime("2023-03-22 15:20:00")]
    public class t_room_order_service : BaseModel
    {
        ////
        //// 摘要:
        ////     门店区分主键
        public int spid { get; set; }
        //
        // 摘要:
        //     门店编码
        public int sid { get; set; }
        /// <summary>
        /// roomname has no MaxLength attribute, unlike the other text columns here, and neither
        /// does onlyid.
        /// </summary>
        public string roomname { get; set; }
        //
        // 摘要:
        //     服务编号
        [MaxLength(30)]
        public string serviceid { get; set; }
        //
        // 摘要:
        //     服务名称
        [MaxLength(30)]
        public string servicename { get; set; }
        //
        // 摘要:
        //     服务数量
        public decimal qty { get; set; }
        //
        // 摘要:
        //     服务状态 900排队叫钟 990正在服务 1已结账
        public int servicestatus { get; set; }
        //
        // 摘要:
        //     备注
        [MaxLength(100)]
        public string remark { get; set; }
        //
        // 摘要:
        //     房间编号
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // 摘要:
        //     床位编号
        [MaxLength(20)]
        public string bedid { get; set; }
        //
        // 摘要:
        //     床位名称
        [MaxLength(50)]
        public string bedname { get; set; }
        //
        // 摘要:
        //     手牌编码
        [MaxLength(20)]
        public string handcardid { get; set; }
        //
        // 摘要:
        //     是否自助点钟标识
        public int callbyappflag { get; set; }
        //
        // 摘要:
        //     通知人ID
        [MaxLength(20)]
        public string CourierID { get; set; }
        //
        // 摘要:
        //     通知人姓名
        [MaxLength(30)]
        public string CourierName { get; set; }
        //
        // 摘要:
        //     通知时间
        public DateTime? CourierTime { get; set; }
        //
        // 摘要:
        //     状态：1=正常；0=删除
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// t_sale_product also has an onlyid, and there it is limited to 20 characters.
        /// </summary>
        public string onlyid { get; set; }
    }
}
