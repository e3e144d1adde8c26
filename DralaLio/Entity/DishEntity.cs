using System.Collections.Generic;

namespace DralaLio.Entity
{
    // 菜品识别接口的请求/返回对象（ByDishDetectService 按 JSON 序列化/反序列化），属性名即百度返回的字段名。

    /// <summary>
    /// 百度接口返回的公共字段：出错时有 error_code、error_msg
    /// </summary>
    public class baiduResult
    {
        /// <summary>
        /// 唯一的 log id，用于问题定位
        /// </summary>
        public ulong log_id { get; set; }

        public int error_code { get; set; }

        public string error_msg { get; set; }
    }

    /// <summary>
    /// 菜品入库/删除的返回结果
    /// </summary>
    public class dishAddResult : baiduResult
    {
        /// <summary>
        /// 入库图片的签名，删除时可用（dishDelete 的 cont_sign）；删除的返回没有此字段
        /// </summary>
        public string cont_sign { get; set; }
    }

    /// <summary>
    /// 菜品入库时的摘要信息（brief，检索时原样带回）
    /// </summary>
    public class dishBriefInfo
    {
        /// <summary>
        /// 本地菜品编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string name { get; set; }
    }

    /// <summary>
    /// 菜品检索的返回结果
    /// </summary>
    public class DishDetectInfo : baiduResult
    {
        /// <summary>
        /// 检出的菜品数（result 的元素个数）
        /// </summary>
        public int result_num { get; set; }

        public List<dishSearchResult> result { get; set; }
    }

    /// <summary>
    /// 图中检出的一个菜品：位置和库中相似的菜品
    /// </summary>
    public class dishSearchResult
    {
        public dishLocation location { get; set; }

        public List<dishSearchItem> dishes { get; set; }
    }

    /// <summary>
    /// 库中相似的菜品
    /// </summary>
    public class dishSearchItem
    {
        /// <summary>
        /// 入库时的 brief（dishBriefInfo 的 JSON 文本）
        /// </summary>
        public string brief { get; set; }

        /// <summary>
        /// 相似度，0-1
        /// </summary>
        public double score { get; set; }
    }

    /// <summary>
    /// 图中的位置（像素）
    /// </summary>
    public class dishLocation
    {
        public int left { get; set; }

        public int top { get; set; }

        public int width { get; set; }

        public int height { get; set; }
    }

    /// <summary>
    /// 图像主体检测的返回结果
    /// </summary>
    public class objectDetectInfo : baiduResult
    {
        /// <summary>
        /// 主体的位置
        /// </summary>
        public dishLocation result { get; set; }
    }

    /// <summary>
    /// 称重识别（byingredient）的返回结果
    /// </summary>
    public class imageDetectInfo : baiduResult
    {
        public List<imageDetectItem> results { get; set; }
    }

    /// <summary>
    /// 识别出的一个物体
    /// </summary>
    public class imageDetectItem
    {
        public string name { get; set; }

        /// <summary>
        /// 置信度，0-1
        /// </summary>
        public double score { get; set; }

        public dishLocation location { get; set; }
    }
}
