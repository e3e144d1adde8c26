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
    }
}
