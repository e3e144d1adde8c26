/*
 * Records a service attached to a sale by saleid. It holds the service code and name, a decimal
 * quantity, a status code, a remark, placement by room, bed and hand card, and an optional
 * operation time.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// The columns mirror t_room_order_service, with the same servicestatus codes and the same
    /// widths for the shared fields. That class has roomname, bedname, app-call, notifier, status
    /// and onlyid fields, and lacks saleid and opertime.
    /// </summary>
    [LastUpdateDateTime("2022-10-14 18:07:00")]
    public class t_sale_service : BaseModel
    {
        ////
        //// Summary:
        ////     登记服务流水主键
        public int spid { get; set; }
        //
        // Summary:
        //     门店编码
        public int sid { get; set; }
        //
        // Summary:
        //     登记流水号
        [MaxLength(20)]
        public string saleid { get; set; }
        //
        // Summary:
        //     服务编号
        [MaxLength(30)]
        public string serviceid { get; set; }
        //
        // Summary:
        //     服务名称
        [MaxLength(30)]
        public string servicename { get; set; }
        //
        // Summary:
        //     服务数量
        public decimal qty { get; set; }
        //
        // Summary:
        //     服务状态 900排队叫钟 990正在服务 1已结账
        public int servicestatus { get; set; }
        //
        // Summary:
        //     备注
        [MaxLength(100)]
        public string remark { get; set; }
        //
        // Summary:
        //     房间编码
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // Summary:
        //     床位编码
        [MaxLength(20)]
        public string bedid { get; set; }
        //
        // Summary:
        //     手牌主键
        [MaxLength(20)]
        public string handcardid { get; set; }
        //
        // Summary:
        //     操作时间
        public DateTime? opertime { get; set; }
    }
}
