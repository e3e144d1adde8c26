using System;

namespace Models.PrintModels
{
    /// <summary>
    /// 小票模板的一个打印项
    /// </summary>
    [Serializable]
    public class PrnItemSet
    {
        /// <summary>
        /// 项目名（模板不设时为空串）
        /// </summary>
        public string sItemName { get; set; } = "";

        /// <summary>
        /// 项目值
        /// </summary>
        public string sItemValue { get; set; }

        /// <summary>
        /// 自定义显示名
        /// </summary>
        public string sUserDefStr { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string sMemo { get; set; }

        /// <summary>
        /// 字号（模板不设时为正文的 8 号）
        /// </summary>
        public int? iPrnFontNo { get; set; } = 8;

        /// <summary>
        /// 项目宽度
        /// </summary>
        public int? iItemWidth { get; set; }

        /// <summary>
        /// 自动换行（1是 0否）
        /// </summary>
        public int? iAutoWordrap { get; set; }

        /// <summary>
        /// 粗体（1是 0否；模板不设时为 0）
        /// </summary>
        public int? iSolid { get; set; } = 0;

        /// <summary>
        /// 是否打印项目名（1是 0否）
        /// </summary>
        public int? iItemNamePrnYN { get; set; }

        /// <summary>
        /// 项目值类型
        /// </summary>
        public int? iItemValueType { get; set; }

        /// <summary>
        /// 打印顺序
        /// </summary>
        public int? iPrnSortNo { get; set; }

        /// <summary>
        /// 超宽处理方式
        /// </summary>
        public int? iOverWidth { get; set; }

        /// <summary>
        /// 所在区域（1头部 2中部 3尾部）
        /// </summary>
        public int? iAreaSort { get; set; }

        /// <summary>
        /// 对齐方式（模板不设时为 0，居左）
        /// </summary>
        public int? iPrnAlign { get; set; } = 0;

        /// <summary>
        /// 小数位数（模板不设时为 2 位）
        /// </summary>
        public int? iItemDigits { get; set; } = 2;

        /// <summary>
        /// 倍高（模板不设时为 0，不倍高）
        /// </summary>
        public int? iHeigtTimes { get; set; } = 0;

        /// <summary>
        /// 当前打印项
        /// </summary>
        public int? iPrnCurrentItem { get; set; }
    }
}
