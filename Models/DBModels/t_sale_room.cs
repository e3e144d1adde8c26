/*
 * Links a sale, by saleid, to a room and the hand card used there, with the room name, a quantity
 * and a remark, inheriting from BaseModel.
 */
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// qty is an int here, while t_sale_service and t_sale_project hold quantities as decimal.
    /// bedid has no MaxLength, unlike bedid in t_sale_bed.
    /// </summary>
    public class t_sale_room: BaseModel
    {
        ////
        //// Summary:
        ////     服务主键ID
        public int spid { get; set; }
        //
        // Summary:
        //     服务门店区分
        public int sid { get; set; }
        //
        // Summary:
        //     服务登记流水号
        [MaxLength(20)]
        public string saleid { get; set; }
        //
        // Summary:
        //     服务房间编码
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // Summary:
        //     服务手牌编码
        [MaxLength(20)]
        public string handcardid { get; set; }
        //
        // Summary:
        //     服务房间名称
        [MaxLength(30)]
        public string roomname { get; set; }
        //
        // Summary:
        //     服务房间数量
        public int qty { get; set; }
        //
        // Summary:
        //     服务备注
        [MaxLength(100)]
        public string remark { get; set; }
        //
        // Summary:
        //     服务床位信息
        public string bedid { get; set; }

    }
}
