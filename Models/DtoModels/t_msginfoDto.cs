/*
 * Holds one pushed message for the POS message list; the content setter turns simple HTML
 * paragraphs into plain text for display, and IsSelected is observable for list selection.
 */
using System;
using System.Linq;

namespace Models.DtoModels
{
    /// <summary>
    /// POS系统推送的消息列表
    /// </summary>
    public class t_msginfoDto:BaseModel
    {
        #region 字段
        private string m_comtent;
        private bool m_IsSelected;
        #endregion

        #region 属性
        public int id { get; set; }
        /// <summary>
        /// 是否已读
        /// </summary>
        public int readflag { get; set; }
        /// <summary>
        /// 下发时间
        /// </summary>
        public DateTime createtime { get; set; }
        public int agentType { get; set; }
        /// <summary>
        /// 消息类型名称
        /// </summary>
        public string msgtypename { get; set; }
        /// <summary>
        /// 消息Id
        /// </summary>
        public int messageid { get; set; }
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }
        /// <summary>
        /// 查看数量
        /// </summary>
        public int viewtotal { get; set; }
        /// <summary>
        /// 消息类型
        /// </summary>
        public string msgtype { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string content {
            get { return m_comtent; }
            // content raises no change notification, unlike IsSelected, so a bound view sees a new
            // value only when it reads the item again.
            set
            {
                // Conversion runs only when the text contains <p>; a null value, or text such as
                // a<br>b without <p>, is stored unchanged, <br> included.
                if (value != null && value.Contains("<p>"))
                {
                    value = value.Replace("<p>", "");
                    value = value.Replace("</p>", "");
                    // <p> and </p> are removed and each <br> becomes Environment.NewLine, so
                    // <p>A<br>B</p> is stored as A, a line break, B; any other tags stay in the
                    // text.
                    m_comtent = value.Replace("<br>", Environment.NewLine);
                }
                else
                {
                    m_comtent = value;
                }
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        public int status { get; set; }
        /// <summary>
        /// 消息列表项选中
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.m_IsSelected;
            }
            set
            {
                this.m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }
        #endregion
    }
}
