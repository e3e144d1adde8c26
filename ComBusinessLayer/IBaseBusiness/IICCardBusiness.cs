namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 读卡业务层
    /// </summary>
    public interface IICCardBusiness
    {
        /// <summary>
        /// 读卡
        /// </summary>
        /// <returns></returns>
        string ReadCard();
    }
}
