/*
 * Holds one hand card's id, number and chip value as plain auto-properties. It also has two
 * bindable flags, visibility and IsChecked, that raise change notifications through the inherited
 * NotificationObject so a bound view refreshes.
 */
using System;
using System.Windows;

namespace Models.DtoModels
{
    /// <summary>
    /// 手牌
    /// </summary>
    [Serializable]
    public class AlHandCardDto : NotificationObject
    {
        /// <summary>
        /// id
        /// </summary>
        public string handcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno
        {
            get;
            set;
        }
        /// <summary>
        /// 手牌芯片
        /// </summary>
        public string snnum
        {
            get;
            set;
        }

        /// <summary>
        /// 显示隐藏
        /// </summary>

        private Visibility m_visibility;
        /// <summary>
        /// Only this property and IsChecked notify, so edits to handcardid, handcardno or snnum
        /// after binding do not refresh a bound view.
        /// </summary>
        public Visibility visibility
        {
            get
            {
                return m_visibility;
            }
            set
            {
                m_visibility = value;
                RaisePropertyChanged("visibility");
            }
        }

        /// <summary>
        /// 是不是选中
        /// </summary>
        private bool m_IsChecked;
        public bool IsChecked
        {
            get
            {
                return m_IsChecked;
            }
            set
            {
                m_IsChecked = value;
                // The notification fires on every assignment, even when the value is unchanged.
                RaisePropertyChanged("IsChecked");
            }
        }
    }
}
