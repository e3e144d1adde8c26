using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
    /// <summary>
    /// (t_project_setmeal_master)组合项目登记表
    /// </summary>
    public class t_project_setmeal_master
    {
        #region   Properties

        /// <summary>
        /// Plain class outside BaseModel, so setters raise no change notifications. Several flags
        /// here are strings, while stopflag, status and equaltflag are ints.
        /// </summary>
        public string payautoflag { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public System.DateTime createtime { get; set; }

        public string projectnames { get; set; }

        /// <summary>
        /// 商品项目标志
        /// </summary>
        public string productflag { get; set; }

        /// <summary>
        /// 项目标志
        /// </summary>
        public string projectflag { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 组织机构
        /// </summary>
        public int spid { get; set; }

        /// <summary>
        /// 组织机构数据
        /// </summary>
        public int sid { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createname { get; set; }

        /// <summary>
        /// 停止标志
        /// </summary>
        public int stopflag { get; set; }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public string updateid { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 创建人id
        /// </summary>
        public string createid { get; set; }

        /// <summary>
        /// 项目编码
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// 是否点钟检查
        /// </summary>
        public int recordingordersflag { get; set; }

        public string thirdcode { get; set; }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// isort is a string, so ordering by it is textual: "10" sorts before "9" unless it is
        /// parsed to a number first.
        /// </summary>
        public string isort { get; set; }

        public int id { get; set; }

        /// <summary>
        /// updatetime and createtime are non-nullable, so an unset value reads as
        /// DateTime.MinValue.
        /// </summary>
        public System.DateTime updatetime { get; set; }

        public string updatename { get; set; }

        public string helpcode { get; set; }

        /// <summary>
        /// 是否均钟
        /// </summary>
        public int equaltflag { get; set; }

        /// <summary>
        /// 使用状态(1=使用 2=停用)
        /// </summary>
        public int status { get; set; }
        #endregion
    }
}
