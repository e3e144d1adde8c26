
/*
 * Describes a bed inside a room, tied to it by roomid and roomname. It derives from
 * NotificationObject rather than BaseModel. Only bedstatus calls RaisePropertyChanged when set, so
 * the other fields raise no notice.
 */
namespace Models.DtoModels
{
    public class t_room_bedDto : NotificationObject
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int sid { get; set; }
        public int spid { get; set; }
        /// <summary>
        /// The nullable status is separate from the int bedstatus below. Changing status does not
        /// affect bedstatus.
        /// </summary>
        public int? status { get; set; }
        public string bedid { get; set; }
        public string name { get; set; }
        public string roomid { get; set; }
        public string roomname { get; set; }

        #region 床位状态
        private int m_bedstatus;
        public int bedstatus
        {
            get { return m_bedstatus; }
            set
            {
                m_bedstatus = value;
                RaisePropertyChanged("bedstatus");
            }
        }
        #endregion

        #endregion
    }
}
