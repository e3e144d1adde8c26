/*
 * Links a sale, by saleid, to one hand card, with its code handcardid, its displayed number
 * handcardno, the room and a remark. As in t_sale_bed, saleid is not Unique. handcardno is 30 wide
 * against 20 for handcardid, the same widths used in t_sale_product.
 */
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_sale_handcard:BaseModel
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
        //     服务手牌编码
        [MaxLength(20)]
        public string handcardid { get; set; }
        //
        // Summary:
        //     服务手牌号
        [MaxLength(30)]
        public string handcardno { get; set; }
        //
        // Summary:
        //     服务房间编号
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // Summary:
        //     服务备注
        [MaxLength(100)]
        public string remark { get; set; }
    }
}
