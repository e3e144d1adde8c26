using System;

namespace Models.PrintModels
{
    /// <summary>
    /// 小票上的一行：文字行，或 sPrnLogoPath 指向的图片
    /// </summary>
    [Serializable]
    public class PrnTicketInfo
    {
        /// <summary>
        /// 打印的文字
        /// </summary>
        public string sPrnLineStr { get; set; }

        /// <summary>
        /// 字号
        /// </summary>
        public int? iPrnFontNo { get; set; }

        /// <summary>
        /// 粗体（1是 0否）
        /// </summary>
        public int? iSolid { get; set; }

        /// <summary>
        /// 倍高
        /// </summary>
        public int? iHeigtTimes { get; set; }

        /// <summary>
        /// 下划线（1是 0否）
        /// </summary>
        public int? iUnderLine { get; set; }

        /// <summary>
        /// 图片路径，非空时这一行打印图片
        /// </summary>
        public string sPrnLogoPath { get; set; }

        /// <summary>
        /// 图片高度
        /// </summary>
        public int imageheigth { get; set; }

        /// <summary>
        /// 图片宽度
        /// </summary>
        public int imagewidth { get; set; }
    }
}
