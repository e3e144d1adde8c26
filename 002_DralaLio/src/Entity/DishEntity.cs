namespace DralaLio.Entity
{
    // 菜品识别接口的请求/返回对象（ByDishDetectService 按 JSON 序列化/反序列化）。
    // 目前没有调用方读取其中的字段，故不声明成员。

    /// <summary>
    /// 菜品入库/删除的返回结果
    /// </summary>
    public class dishAddResult
    {
    }

    /// <summary>
    /// 菜品入库时的摘要信息（brief，检索时原样带回）
    /// </summary>
    public class dishBriefInfo
    {
    }

    /// <summary>
    /// 菜品检索的返回结果
    /// </summary>
    public class DishDetectInfo
    {
    }

    /// <summary>
    /// 图像主体检测的返回结果
    /// </summary>
    public class objectDetectInfo
    {
    }

    /// <summary>
    /// 称重识别（byingredient）的返回结果
    /// </summary>
    public class imageDetectInfo
    {
    }
}
