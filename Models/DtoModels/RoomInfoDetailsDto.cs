/*
 * Holds the live order state of one room card: room, technician code, clock type and timing
 * fields. Two computed strings are produced from these fields, ctypeString for the short
 * clock-type label and waitContent for waiting, remaining or overtime minutes measured against the
 * current clock. Their setters ignore the value and only raise a notification, so an outside
 * caller has to assign them to make views read them again, for example on a timer.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 房间订单实时信息
    /// </summary>
    public class RoomInfoDetailsDto : NotificationObject
    {
        /// <summary>
        /// 房间编号
        /// </summary>
        public string roomid { get; set; }
        /// <summary>
        /// 房间名
        /// </summary>
        public string roomname { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public int roomstatus { get; set; }
        /// <summary>
        /// 技师编号
        /// </summary>
        private string m_tcode;

        public string tcode
        {
            get { return m_tcode; }
            set
            {
                m_tcode = value;
                RaisePropertyChanged("tcode");
            }
        }
        /// <summary>
        /// 钟类型
        /// </summary>
        private string m_ctype;

        public string ctype
        {
            get { return m_ctype; }
            set
            {
                m_ctype = value;
                RaisePropertyChanged("ctype");
            }
        }
        /// <summary>
        /// 是否出钟标识
        /// </summary>
        public int tsflag { get; set; }
        /// <summary>
        /// 感应加钟
        /// </summary>
        public int addclockoutflag { get; set; }
        /// <summary>
        /// 登钟订单
        /// </summary>
        public string refbillid { get; set; }
        /// <summary>
        /// 技师钟
        /// </summary>
        public string ctypeString
        {
            get
            {
                // Uses the same mapping as the ctypeString of RoomDetailsDto: it is empty when
                // tsflag is 0 or the code is not one of "1" to "5".
                if (tsflag == 0)
                {
                    return "";
                }
                else
                {
                    string blockType = string.Empty;
                    switch (this.ctype)
                    {
                        case "1":
                            blockType = "(轮)";
                            break;
                        case "2":
                            blockType = "(选)";
                            break;
                        case "3":
                            blockType = "(点)";
                            break;
                        case "4":
                            blockType = "(call)";
                            break;
                        case "5":
                            blockType = "(加)";
                            break;
                    }
                    return blockType;
                }
            }
            set
            {
                // The value is discarded, and the assignment only triggers a refresh.
                RaisePropertyChanged("ctypeString");
            }
        }
        /// <summary>
        /// 开钟时间
        /// </summary>
        public DateTime? startDateTime { get; set; }
        /// <summary>
        /// 下单状态
        /// </summary>
        public int State { get; set; }
        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime orderDateTime { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        public decimal Min { get; set; }
        /// <summary>
        /// 等待时间/剩余时间/超时
        /// </summary>
        public string waitContent
        {
            get
            {
                // State 0 shows the minutes since orderDateTime, and "#0" rounds to a whole
                // number, so 14.6 shows as "等待:15′".
                if (State == 0)
                {
                    return "等待:" + (DateTime.Now - orderDateTime).TotalMinutes.ToString("#0") + "′";
                }
                else if (startDateTime != null && State == 1)
                {
                    // Only State 1 with a start time gets here. For example, with Min 60, a start
                    // 75 minutes ago means the service has run over.
                    if ((DateTime.Now - startDateTime.Value).TotalMinutes > Convert.ToDouble(Min))
                    {
                        // An addclockoutflag of 2 or a non-blank refbillid shows "剩余:0" instead of
                        // overtime.
                        if (addclockoutflag == 2 || !string.IsNullOrWhiteSpace(refbillid))
                        {
                            return "剩余:0";
                        }
                        // Continuing the example above, the text is "超时:15′".
                        return "超时:" + ((DateTime.Now - startDateTime.Value).TotalMinutes - Convert.ToDouble(Min)).ToString("#0") + "′";
                    }
                }
                if (startDateTime != null && State == 1)
                {
                    // Covers a running service that has not passed Min, so a start 20 minutes ago
                    // with Min 60 gives "剩余:40′". Any other state, or a missing start time, gives
                    // an empty string.
                    return "剩余:" + (Convert.ToDouble(Min) - (DateTime.Now - startDateTime.Value).TotalMinutes).ToString("#0") + "′";
                }
                return "";
            }
            set
            {
                RaisePropertyChanged("waitContent");
            }
        }

        private t_appearancesettingDto m_SelectRoomCardSkin;
        /// <summary>
        /// 当前选择的外观设置
        /// </summary>
        public t_appearancesettingDto SelectRoomCardSkin
        {
            get { return m_SelectRoomCardSkin; }
            set
            {
                m_SelectRoomCardSkin = value;
                RaisePropertyChanged("SelectRoomCardSkin");
            }
        }
    }
}
