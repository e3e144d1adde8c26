using System;
using System.Collections.Generic;
using Models.DtoModels;

namespace Models.WebApiDto
{
    /// <summary>
    /// 服务器返回的一个手牌（状态与消费明细）。
    /// MapperProfile 把它按同名属性映射成 t_handcard_infoDto，所以手牌的基本资料和状态字段沿用 t_handcard_infoDto 的名字和类型；
    /// opentime、handcardlist、handcardtypename 由 MapperProfile 显式映射到 OpenRoomDateTime、handcardList、typename。
    /// </summary>
    [Serializable]
    public class GetHandCardListDto
    {
        public int spid { get; set; }
        public int sid { get; set; }

        /// <summary>
        /// 手牌ID
        /// </summary>
        public string handcardid { get; set; }

        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno { get; set; }

        public string handcardtypeid { get; set; }

        /// <summary>
        /// 手牌类型名
        /// </summary>
        public string handcardtypename { get; set; }

        public decimal startamt { get; set; }
        public string locknum { get; set; }
        public int handcardstatus { get; set; }
        public string remark { get; set; }
        public int? status { get; set; }
        public int stopflag { get; set; }
        public int isupflag { get; set; }
        public string snnum { get; set; }
        public string vipno { get; set; }

        /// <summary>
        /// 所在房间
        /// </summary>
        public string roomid { get; set; }

        public string roomname { get; set; }

        /// <summary>
        /// 开牌时间
        /// </summary>
        public DateTime? opentime { get; set; }

        /// <summary>
        /// 联牌列表
        /// </summary>
        public List<AlHandCardDto> handcardlist { get; set; }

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

        public decimal depositAmt { get; set; }
        public string handcardroomid { get; set; }
        public int dpnolock { get; set; }
        public int returnbillflag { get; set; }
        public string memo { get; set; }
    }
}
