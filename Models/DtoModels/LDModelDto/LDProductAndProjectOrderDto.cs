/*
 * Groups one combined order: hand card, the ref fields, room, batch and remark, plus a project
 * list and a product list.
 */
using System.Collections.Generic;
using Models.WebApiDto;

namespace Models.DtoModels.LDModelDto
{
    /// <summary>
    /// 消费两用单，产品和项目
    /// </summary>
    public class LDProductAndProjectOrderDto
    {
        /// <summary>
        /// 手牌ID
        /// </summary>
        public string? handcardid { get; set; }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno { get; set; }
        /// <summary>
        /// The ref fields are plain optional strings carried alongside the hand card.
        /// </summary>
        public string? refid { get; set; }
        public string? refname { get; set; }
        public string? refjobid { get; set; }
        public string? reftlid { get; set; }
        public string? remark { get; set; }
        /// <summary>
        /// 房态ID
        /// </summary>
        public string? roomid { get; set; }
        /// <summary>
        /// Neither list is initialized here, so both stay null until a caller assigns them.
        /// </summary>
        public List<SetProjectInfo> projectlist { get; set; }
        public List<SetProductInfoDto> productlist { get; set; }
        public string? batchid { get; set; }
    }
}
