/*
 * Self-service voice prompt types, each stored as an int code.
 */
namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 自助语音播放类型
    /// </summary>
    public enum EnumSelfPlayVoiceType : int
    {
        None = 0,
        ScannBarcode = 101,
        SelectPayay = 102,
    }
}
