using Models.DBModels;
using Models.DtoModels;
using System.Windows;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// 快捷键类型
    /// </summary>
    public enum ShortCutKeyType
    {
        /// <summary>
        /// Explicit values 0 and 1 also fit ReplaceShortCutKey, which takes the key type as an int.
        /// </summary>
        ZMmain = 0,
        Pay = 1,
        /// <summary>
        /// 主界面（房间、技师）快捷键的其它叫法，同 ZMmain
        /// </summary>
        MainView = ZMmain,
        Room = ZMmain,
        R = ZMmain,
        预约收银 = ZMmain,
        /// <summary>
        /// 付款方式快捷键的其它叫法，同 Pay
        /// </summary>
        PayWayType = Pay,
        PAYMENT = Pay,
    }
}
