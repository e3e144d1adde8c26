namespace Table.Model
{
    /// <summary>
    /// 表的一列，由 PRAGMA table_info（SQLite）或 information_schema.columns（MsSql）查询得到
    /// </summary>
    public class TableColumnList
    {
        /// <summary>
        /// 列名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 列类型，如 "VARCHAR (20)"
        /// </summary>
        public string type { get; set; }

        /// <summary>
        /// 类型与长度，MsSql 分支用它与 ConvetDbType 的结果比较
        /// </summary>
        public string typelength { get; set; }
    }
}
