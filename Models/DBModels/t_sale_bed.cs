/*
 * Links a sale, by saleid, to one bed in a room, with the bed name and a remark. saleid has no
 * Unique attribute here, so one sale can own several bed rows. The saleid and roomid widths match
 * those in t_sale_handcard.
 */
using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    public class t_sale_bed : BaseModel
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
        //     服务床位编码
        [MaxLength(20)]
        public string bedid { get; set; }
        //
        // Summary:
        //     服务房间编号
        [MaxLength(20)]
        public string roomid { get; set; }
        //
        // Summary:
        //     服务床位名称
        [MaxLength(30)]
        public string bedname { get; set; }
        //
        // Summary:
        //     服务备注
        [MaxLength(100)]
        public string remark { get; set; }
    }
}
