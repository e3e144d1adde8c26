using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 控灯管理
    /// </summary>
    [Serializable]
    public class CtrlLightListDto
    {
        /// <summary>
        /// 房间ID
        /// </summary>
        public string roomid { get; set; } = "";

        /// <summary>
        ///  灯所在口号
        /// </summary>
        public int lampport
        {
            // lampport together with lampnum picks one lamp. roomid starts as an empty string
            // rather than null.
            get;
            set;
        }

        /// <summary>
        /// 灯口上面灯所在位置
        /// </summary>
        public int lampnum
        {
            get;
            set;
        }

        /// <summary>
        /// 灯状态 0 关灯，1 开灯,2 变灯
        /// </summary>
        public int lightstatus
        {
            // The default 0 means off.
            get;
            set;
        }

        /// <summary>
        /// 灯数量
        /// </summary>
        public int hasctrlflag
        {
            get;
            set;
        }
    }
}
