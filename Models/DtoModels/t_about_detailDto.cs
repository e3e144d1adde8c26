/*
 * Holds one appointment detail row for data binding: ids and names for room, bed, project,
 * technician and referrer, plus non-serialized option lists for the pickers. Three setters carry
 * logic. Choosing a hand card copies its number into NewHandCardNo and sets IsOpen to false.
 * Assigning HandCardList tries to select a card matching NewHandCardNo. Setting tsflag switches
 * UserVisibility. NewHandCardNo must be set before HandCardList for that selection to run.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace Models.DtoModels
{
    /// <summary>
    /// 预约明细
    /// </summary>
    [Serializable]
    public class t_about_detailDto : BaseModel
    {
        public int sid { get; set; }
        public int spid { get; set; }
        public string billid { get; set; }
        public string projectid { get; set; }
        public string tid { get; set; }

        private string m_roomid;
        public string roomid
        {
            get { return m_roomid; }
            set { m_roomid = value; RaisePropertyChanged("roomid"); }
        }
        public int ctype { get; set; }

        public string tlid { get; set; }

        /// <summary>
        /// Starts at 2 and, unlike most setters here, raises no change notification.
        /// </summary>
        private int m_sex=2;
        public int sex
        {
            get { return m_sex; }
            set { m_sex = value; }
        }
        public string refid { get; set; }
        public string bedid { get; set; }
        public string remark { get; set; }

        private string m_projectname;

        public string projectname
        {
            get { return m_projectname; }
            set { m_projectname = value; RaisePropertyChanged("projectname"); }
        }

        private string m_roomname;

        public string roomname
        {
            get { return m_roomname; }
            set { m_roomname = value; RaisePropertyChanged("roomname"); }
        }

        public string bedname { get; set; }
        public string headcardid { get; set; }

        public string headcardno { get; set; }
        private string m_tname;

        public string tname
        {
            get { return m_tname; }
            set { m_tname = value; RaisePropertyChanged("tname"); }
        }

        public string refname { get; set; }

        /// <summary>
        /// Both fields default to Collapsed; their public properties are declared further down.
        /// </summary>
        private Visibility m_BedVisibility = Visibility.Collapsed;


        private Visibility m_HandCardVisibility = Visibility.Collapsed;


        /// <summary>
        /// Marked NonSerialized, so serialization leaves out these lists and Selectbed, and they
        /// come back null after deserialization.
        /// </summary>
        [NonSerialized]
        private ObservableCollection<object> m_RoomList;
        public ObservableCollection<object> RoomList
        {
            get { return m_RoomList; }
            set { m_RoomList = value; RaisePropertyChanged("RoomList"); }
        }

        [NonSerialized]
        private ObservableCollection<object> m_BedList;
        public ObservableCollection<object> BedList
        {
            get { return m_BedList; }
            set { m_BedList = value; RaisePropertyChanged("BedList"); }
        }

        [NonSerialized]
        private object m_Selectbed;
        public object Selectbed
        {
            get { return m_Selectbed; }
            set { m_Selectbed = value; RaisePropertyChanged("Selectbed"); }
        }


        /// <summary>
        /// Unlike Selectbed, this selected bed id has no NonSerialized mark, so it is kept when the
        /// object is serialized.
        /// </summary>
        private string m_SelectBedId;
        public string SelectBedId
        {
            get { return m_SelectBedId; }
            set { m_SelectBedId = value; RaisePropertyChanged("SelectBedId"); }
        }


        [NonSerialized]
        private ObservableCollection<object> m_ProjectList;
        public ObservableCollection<object> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value; RaisePropertyChanged("ProjectList"); }
        }

        [NonSerialized]
        private ObservableCollection<object> m_TList;
        public ObservableCollection<object> TList
        {
            get { return m_TList; }
            set { m_TList = value; RaisePropertyChanged("TList"); }
        }
        public string tcode { get; set; }
        public string min { get; set; }
        public string refjobid { get; set; }
        public decimal price { get; set; }

        public string waitingtime { get; set; }

        private string m_NewHandCardNo;

        public string NewHandCardNo
        {
            get { return m_NewHandCardNo; }
            set { m_NewHandCardNo = value; RaisePropertyChanged("NewHandCardNo"); }
        }

        private bool m_IsOpen;

        public bool IsOpen
        {
            get { return m_IsOpen; }
            set { m_IsOpen = value; RaisePropertyChanged("IsOpen"); }
        }

        private t_handcard_infoDto m_SelectHandCard;

        public t_handcard_infoDto SelectHandCard
        {
            get { return m_SelectHandCard; }
            set
            {
                m_SelectHandCard = value;
                // A null selection only stores null and notifies; NewHandCardNo and IsOpen keep
                // their values. NewHandCardNo is set first, so its notification comes before those
                // of IsOpen and SelectHandCard.
                if (value != null)
                {
                    NewHandCardNo = value.handcardno;
                    IsOpen = false;
                }
                RaisePropertyChanged("SelectHandCard");
            }
        }
        [NonSerialized]
        private ObservableCollection<t_handcard_infoDto> m_HandCardList;

        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                // Selects a card only when NewHandCardNo is not blank and exactly one card
                // contains it in snnum or handcardno. Zero or several matches leave SelectHandCard
                // unchanged. With a non-blank NewHandCardNo, the new list must not be null, and
                // any card whose snnum does not match needs a non-null handcardno, or the check
                // throws.
                if (!string.IsNullOrWhiteSpace(NewHandCardNo) && m_HandCardList.Where(i => (i.snnum != null && i.snnum.Contains(NewHandCardNo)) || i.handcardno.Contains(NewHandCardNo)).Count() == 1)
                {
                    // This pick uses exact equality, not the substring test above. Example:
                    // NewHandCardNo "12" with a single card numbered "012" passes the count but
                    // matches nothing here, so SelectHandCard is set to null. A card numbered "12"
                    // would be selected, and IsOpen would become false.
                    SelectHandCard = m_HandCardList.FirstOrDefault(i => i.snnum == NewHandCardNo || i.handcardno == NewHandCardNo);
                }
                RaisePropertyChanged("HandCardList");

            }
        }

        /// <summary>
        /// A separate plain list, not linked to HandCardList; assigning one does not change the
        /// other.
        /// </summary>
        public List<t_handcard_infoDto> handCardList { get; set; }
        /// <summary>
        /// 床位可见性
        /// </summary>
        public Visibility BedVisibility
        {
            get { return m_BedVisibility; }
            set { m_BedVisibility = value; RaisePropertyChanged("BedVisibility"); }
        }


        /// <summary>
        /// 手牌可见性
        /// </summary>
        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set { m_HandCardVisibility = value; RaisePropertyChanged("HandCardVisibility"); }
        }

        private int m_tsflag;

        public int tsflag
        {
            get { return m_tsflag; }
            set
            {
                m_tsflag = value;

                // Only 0 collapses UserVisibility; any other value, negatives included, makes it
                // Visible.
                if (value == 0)
                {
                    UserVisibility = Visibility.Collapsed;
                }
                else
                {
                    UserVisibility = Visibility.Visible;
                }
                
                RaisePropertyChanged("tsflag");
            }
        }

        /// <summary>
        /// Starts at the default Visibility value, Visible, while m_tsflag starts at 0.
        /// UserVisibility therefore reads Visible until tsflag is first assigned.
        /// </summary>
        private Visibility m_UserVisibility;
        /// <summary>
        /// 用户可见性
        /// </summary>
        public Visibility UserVisibility
        {
            get { return m_UserVisibility; }
            set { m_UserVisibility = value; RaisePropertyChanged("UserVisibility"); }
        }
    }
}
