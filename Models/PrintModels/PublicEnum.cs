namespace Models.PrintModels
{
    /// <summary>
    /// 打印用的公共枚举
    /// </summary>
    public class PublicEnum
    {
        /// <summary>
        /// 商品或项目的标识类型（paytype）
        /// </summary>
        public enum ProductOrProjectPaytype
        {
            /// <summary>
            /// 正常销售
            /// </summary>
            normal = 0,
        }
    }
}
