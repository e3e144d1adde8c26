using System;

namespace Models
{
    /// <summary>
    /// 模型基类：属性变更通知和公共审计列。
    /// DBModelHelper 把 Models.DBModels 中每个类的全部公有属性（含这里继承的）建成表的列，
    /// 所以从它派生的每张表都有 id（整数主键）和创建、修改、操作人及时间这几列；
    /// 不从它派生的表（如 t_project_setmeal_master）自己声明要用的列。
    /// </summary>
    [Serializable]
    public class BaseModel : NotificationObject
    {
        /// <summary>
        /// 主键，建表时为 INTEGER 主键
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime createtime { get; set; }

        /// <summary>
        /// 创建人ID
        /// </summary>
        public string createid { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createname { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public DateTime updatetime { get; set; }

        /// <summary>
        /// 修改人ID
        /// </summary>
        public string updateid { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string updatename { get; set; }

        /// <summary>
        /// 操作人ID
        /// </summary>
        public string operid { get; set; }

        /// <summary>
        /// 操作人
        /// </summary>
        public string opername { get; set; }

        /// <summary>
        /// 给字段赋值并通知属性变更
        /// </summary>
        /// <typeparam name="T">字段类型</typeparam>
        /// <param name="field">字段</param>
        /// <param name="value">新值</param>
        /// <param name="propertyName">属性名</param>
        protected void SetPropertyValue<T>(ref T field, T value, string propertyName)
        {
            field = value;
            RaisePropertyChanged(propertyName);
        }
    }
}
