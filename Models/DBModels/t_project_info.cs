using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using Model.Attributes;
using Models.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// 门店项目信息实体
    /// </summary>
    [LastUpdateDateTime("2024-06-04 16:00:00")]
    public class t_project_info : BaseModel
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
        /// 项目ID
        /// </summary>
        [MaxLength(20)]
        [Unique]
        [PrimaryKey]
        public string projectid { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        [MaxLength(20)]
        public string code { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        [MaxLength(30)]
        public string name { get; set; }

        /// <summary>
        /// 项目类型ID(0.球局,1.棋牌,2.活动,3.台球,4.拉杆球)
        /// </summary>
        [MaxLength(20)]
        public string projecttypeid { get; set; }

        /// <summary>
        /// 大类ID
        /// </summary>
        [MaxLength(20)]
        public string dtypeid { get; set; }

        /// <summary>
        /// 停用标记
        /// </summary>
        public int stopflag { get; set; }

        /// <summary>
        /// 是否折扣项目(1.是0.否)
        /// </summary>
        public int isdiscount { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal dsc { get; set; }

        /// <summary>
        /// 合作商ID
        /// </summary>
        public int bsid { get; set; }

        /// <summary>
        /// 是否按时取整
        /// </summary>
        public int ctflag { get; set; }

        /// <summary>
        /// 球局上钟最低分钟数
        /// </summary>
        public int lmin { get; set; }

        /// <summary>
        /// 台球上钟最低分钟数
        /// </summary>
        public int smin { get; set; }

        /// <summary>
        /// 象棋上钟最低分钟数
        /// </summary>
        public int xmin { get; set; }

        /// <summary>
        /// 麻将上钟最低分钟数
        /// </summary>
        public int dmin { get; set; }

        /// <summary>
        /// 纸牌上钟最低分钟数
        /// </summary>
        public int cmin { get; set; }

        /// <summary>
        /// 军棋上钟最低分钟数
        /// </summary>
        public int jmin { get; set; }

        /// <summary>
        /// 球局每段钟价
        /// </summary>
        public decimal lprice { get; set; }

        /// <summary>
        /// 象棋每段钟价
        /// </summary>
        public decimal xprice { get; set; }

        /// <summary>
        /// 麻将每段钟价
        /// </summary>
        public decimal dprice { get; set; }

        /// <summary>
        /// 纸牌每段钟价
        /// </summary>
        public decimal cprice { get; set; }

        /// <summary>
        /// 军棋每段钟价
        /// </summary>
        public decimal jprice { get; set; }

        /// <summary>
        /// 宣传图片相对路径
        /// </summary>
        [MaxLength(200)]
        public string images { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [MaxLength(100)]
        public string remark { get; set; }

        /// <summary>
        /// 状态(1.正常0.删除)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int? status { get; set; }

        /// <summary>
        /// 计价方式(0.不收费,1.按时,2.按段)台球选择按时计价需要输入上钟最低分钟数，台球选择按段计价需要输入每段计价金额，棋牌、球局、活动选择不收费不需输入金额，其他计价方式需输出每段计价金额
        /// </summary>
        public int ptype { get; set; }

        /// <summary>
        /// 是否允许客户端兑换抵值(1.是 0.否)
        /// </summary>
        [DefaultValue("1")]
        [Default]
        public int tsflag { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        public int isort { get; set; }

        /// <summary>
        /// 是否允许开红单(1.是0.否)
        /// </summary>
        public int recordingordersflag { get; set; }

        /// <summary>
        /// 快捷键
        /// </summary>
        public string helpcode { get; set; }
    }
}
