using System;

namespace Model.Attributes
{
    /// <summary>
    /// 主键列（DBModelHelper 建表时读取）
    /// </summary>
    public class PrimaryKeyAttribute : Attribute
    {
    }

    /// <summary>
    /// 有默认值的列，默认值本身由 System.ComponentModel.DefaultValue 给出
    /// </summary>
    public class DefaultAttribute : Attribute
    {
    }

    /// <summary>
    /// 自增列：DBModelHelper 对 id 列加 AUTOINCREMENT
    /// </summary>
    public class IdentityAttribute : Attribute
    {
    }

    /// <summary>
    /// 表结构最后修改日期，DBModelHelper 与 t_tableupdate_state 比较后升级表
    /// </summary>
    public class LastUpdateDateTimeAttribute : Attribute
    {
        public LastUpdateDateTimeAttribute(string dateTime)
        {
            DateTime = dateTime;
        }

        public string DateTime { get; set; }
    }

    /// <summary>
    /// 表名
    /// </summary>
    public class TableAttribute : Attribute
    {
        public TableAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; set; }
    }
}
