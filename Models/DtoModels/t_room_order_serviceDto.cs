/*
 * Holds one service line ordered for a room and bed, with setters that notify so a bound view
 * picks up derived text. roombedname is built from the roomname and bedname backing fields, so
 * each of those setters also calls RaisePropertyChanged for roombedname. servicestatus does the
 * same for servicestatusText.
 */
using System;
using System.ComponentModel.DataAnnotations;
namespace Models.DtoModels
{
    public class t_room_order_serviceDto : BaseModel
    {
        #region Service
        public int spid { get; set; }
        public int sid { get; set; }
        private string m_roomname;
        /// <summary>
        /// Setting the room name also notifies roombedname, because that property reads m_roomname
        /// directly.
        /// </summary>
        public string roomname
        {
            get
            {
                return m_roomname;
            }

            set
            {
                m_roomname = value;
                this.RaisePropertyChanged("roomname");
                this.RaisePropertyChanged("roombedname");
            }
        }
        public string serviceid { get; set; }
        public string servicename { get; set; }
        public decimal qty { get; set; }
        private int m_servicestatus;
        public int servicestatus
        {
            get { return m_servicestatus; }
            set {
                m_servicestatus = value;
                this.RaisePropertyChanged("servicestatus");
                this.RaisePropertyChanged("servicestatusText");
            }
        }

        /// <summary>
        /// Read-only label derived from m_servicestatus: exactly 1 gives 已配送 (delivered), and any
        /// other value, including the default 0, gives 未配送 (not delivered).
        /// </summary>
        public string servicestatusText
        {
            get
            {
                if (m_servicestatus == 1)
                {
                    return "已配送";
                }
                else
                {
                    return "未配送";
                }
            }
        }
        public string remark { get; set; }
        public string roomid { get; set; }
        public string bedid { get; set; }

        private string m_bedname;

        public string bedname {
            get { return m_bedname; }
            set {
                 m_bedname = value;
                this.RaisePropertyChanged("bedname");
                this.RaisePropertyChanged("roombedname");
            }
        }

        /// <summary>
        /// Joins room and bed as room(bed); for example, roomname "A01" and bedname "2" give
        /// "A01(2)". A null part becomes empty text in the concatenation, so a missing bed yields
        /// "A01()".
        /// </summary>
        public string roombedname {
            get
            {
                return m_roomname + "(" + m_bedname + ")";
            }
            
        }

        public string handcardid { get; set; }
        
        public string handcardno { get; set; }
        public int callbyappflag { get; set; }

        /// <summary>
        /// Calls RaisePropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private bool m_IsSelected;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                this.RaisePropertyChanged("IsSelected");
            }
        }

        public DateTime? opertime { get; set; }

        #endregion

        public string onlyid { get; set; }
    }
}
