using System;

namespace Table.Model
{
    /// <summary>
    /// 表结构更新状态：每张表一行，记录表的创建时间和最后升级时间。
    /// DBModelHelper 按名字 "Table.Model.t_tableupdate_state" 从 Models.dll 取到它并建表，
    /// 每个公有属性是一列。
    /// </summary>
    public class t_tableupdate_state
    {
        /// <summary>
        /// 表名
        /// </summary>
        public string TableName { get; set; }

        /// <summary>
        /// 最后更新时间
        /// </summary>
        public DateTime LastUpdateDateTime { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDateTime { get; set; }
    }
}
