namespace Models
{
    /// <summary>
    /// 字段长度定义
    /// </summary>
    public static class LenDefine
    {
        /// <summary>
        /// 编号类字段长度，与 DB 模型中同名字段的 MaxLength(20) 一致
        /// </summary>
        public const int IDLen = 20;
    }
}
