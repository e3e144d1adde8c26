/*
 * Holds one room as a plain serializable object: its basic fields, open and expected end times,
 * guest count, linked rooms, project, product and service lines, and pricing details. It has no
 * logic and raises no change notifications, so any view bound to it sees only the values present
 * when it binds.
 */
using System;
using System.Collections.Generic;
using Models.DtoModels;

namespace Models.WebApiDto
{
    /// <summary>
    /// 服务器返回的一个房间（房态、消费明细、计费信息）。
    /// MapperProfile 把它按同名属性映射成 t_room_infoDto，所以房间的基本资料和状态字段沿用 t_room_infoDto 的名字和类型；
    /// opentime、qty、roomlist 由 MapperProfile 显式映射到 OpenRoomDateTime、guestqty、roomidlist。
    /// </summary>
    [Serializable]
    public class GetRoomListDto
    {
        /// <summary>
        /// These ids are non-nullable ints, so one that is never assigned reads as 0.
        /// </summary>
        public int spid { get; set; }
        public int sid { get; set; }
        public int bsid { get; set; }

        /// <summary>
        /// 房间ID
        /// </summary>
        public string roomid { get; set; }

        /// <summary>
        /// 房间名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// Plain auto-properties with no notification. startamt is decimal, and locknum, lampnum
        /// and lampport are kept as strings rather than numbers.
        /// </summary>
        public string roomtypeid { get; set; }
        public string roomtypename { get; set; }
        public int bedqty { get; set; }
        public decimal startamt { get; set; }
        public string locknum { get; set; }
        public string lampnum { get; set; }
        public string lampport { get; set; }

        /// <summary>
        /// 房间状态
        /// </summary>
        public int roomstatus { get; set; }

        /// <summary>
        /// Unlike roomstatus, status is nullable, so it can hold no value at all instead of
        /// defaulting to 0.
        /// </summary>
        public int? status { get; set; }
        public int isupflag { get; set; }
        public int nightflag { get; set; }
        public string vipno { get; set; }

        /// <summary>
        /// 技师状态（换技师等操作返回房间时带回）
        /// </summary>
        public int userstatus { get; set; }

        /// <summary>
        /// 开房时间
        /// </summary>
        public DateTime? opentime { get; set; }

        /// <summary>
        /// 客人数
        /// </summary>
        public decimal qty { get; set; }

        /// <summary>
        /// 预计结束时间
        /// </summary>
        public DateTime? yjendtime { get; set; }

        /// <summary>
        /// 服务器时间，客户端取到后填入
        /// </summary>
        public DateTime SystemDateTime { get; set; }

        /// <summary>
        /// 联房列表
        /// </summary>
        public List<AlRoomDto> roomlist { get; set; }

        /// <summary>
        /// 项目消费
        /// </summary>
        public List<RoomProjectDto> projectlist { get; set; }

        /// <summary>
        /// 商品消费
        /// </summary>
        public List<RoomProductDto> productlist { get; set; }

        /// <summary>
        /// 服务
        /// </summary>
        public List<t_sale_serviceDto> servicelist { get; set; }

        /// <summary>
        /// These four pricing values are stored as given. Nothing in this class relates them to
        /// pricinglist or PricingInfo.
        /// </summary>
        public int pricingmodeflag { get; set; }
        public int pricingflag { get; set; }
        public int pricingminss { get; set; }
        public string pricingmodeid { get; set; }

        /// <summary>
        /// 计费时段
        /// </summary>
        public List<DateTime> pricinglist { get; set; }

        /// <summary>
        /// 计费方式
        /// </summary>
        public ReplacementChargeDto PricingInfo { get; set; }

        /// <summary>
        /// wxopenpricingmin is a nullable double, unlike the decimal amounts elsewhere in this
        /// class.
        /// </summary>
        public DateTime? wxopenpricingtime { get; set; }
        public double? wxopenpricingmin { get; set; }
        public string roomhandcardid { get; set; }
        public string snnum { get; set; }
        public int returnbillflag { get; set; }
        public string memo { get; set; }
    }
}
