/*
 * Carries a room's id and name as plain properties, with a visibility setting that notifies bound
 * views through NotificationObject each time it is assigned.
 */
using System;
using System.Windows;


namespace Models.DtoModels
{
    /// <summary>
    /// 房间号处理
    /// </summary>
    [Serializable]
    public class AlRoomDto : NotificationObject
    {
        /// <summary>
        /// 房间Id
        /// </summary>
        public string roomid
        {
            get;
            set;
        }

        /// <summary>
        /// 房间名
        /// </summary>
        public string roomname
        {
            get;
            set;
        }

        /// <summary>
        /// 显示隐藏
        /// </summary>

        private Visibility m_visibility;
        /// <summary>
        /// Only visibility raises change notifications, so later edits to roomid or roomname do not
        /// refresh a bound view.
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
    }
}
