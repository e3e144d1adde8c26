/*
 * Models a hand card in use: its identity, type, amounts and status flags, the room it is bound
 * to, and view state such as selection, visibility, a skin setting and several service and room
 * detail collections. Most setters call RaisePropertyChanged with the property's name. Two setters
 * change the value they store: TotalCount stores "0" as an empty string, and RoomName adds a
 * prefix. The class is marked Serializable, but the two hand card list fields are excluded from
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace Models.DtoModels
{

    [Serializable]
    public class t_handcard_infoDto : BaseModel
    {
        #region ctor
      
        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }
        public string handcardid { get; set; }
        public string handcardno { get; set; }
        public string handcardtypeid { get; set; }
        public string handcardtypename { get; set; }
        /// <summary>
        /// startamt and ActualPrice are separate values. Nothing here derives one from the other.
        /// </summary>
        public decimal startamt { get; set; }
        public string locknum { get; set; }

        #region 状态：0                未开启 1                启用 2 停用 3 已withdrawal
        private int m_handcardstatus;
        /// <summary>
        /// This int status code is separate from the nullable status below, and only handcardstatus
        /// notifies when it changes.
        /// </summary>
        public int handcardstatus
        {
            get { return m_handcardstatus; }
            set
            {
                m_handcardstatus = value;
                RaisePropertyChanged("handcardstatus");
            }
        }
        #endregion

        public string remark { get; set; }
        public int? status { get; set; }

        #region 停用标志 0未停用 1已停用

        private int m_stopflag;
        public int stopflag
        {
            get { return m_stopflag; }
            set
            {
                m_stopflag = value;
                RaisePropertyChanged("stopflag");
            }
        }
        #endregion

        #region 卡类型名称
        public string typename { get; set; }
        #endregion

        #region 实付金额
        private decimal m_ActualPrice;
        public decimal ActualPrice
        {
            get { return m_ActualPrice; }
            set
            {
                m_ActualPrice = value;
                RaisePropertyChanged("ActualPrice");
            }
        }
        #endregion

        #region 卡内总数量
        /// <summary>
        /// The count is held as a string, so any text can be stored, not only numbers.
        /// </summary>
        private string m_TotalCount;
        public string TotalCount
        {
            get { return m_TotalCount; }
            set
            {
                // Only the exact string "0" is blanked. Setting "0" reads back as "", while "5",
                // "0.0" or null are stored unchanged.
                if (value == "0")
                {
                    m_TotalCount = "";
                }
                else
                {
                    m_TotalCount = value;
                }
                RaisePropertyChanged("TotalCount");
            }
        }
        #endregion

        #region 是否选中
        private bool m_IsChecked;
        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
        #endregion

        #region 上一次是否选中
        private bool m_LastIsChecked;
        /// <summary>
        /// Nothing in this class copies IsChecked into LastIsChecked. Whoever tracks the previous
        /// selection must set this property itself.
        /// </summary>
        public bool LastIsChecked
        {
            get { return m_LastIsChecked; }
            set
            {
                m_LastIsChecked = value;
                RaisePropertyChanged("LastIsChecked");
            }
        }
        #endregion
      
        #region 房号
        private string m_RoomName;
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                // Non-blank values get the "房号:" prefix, so assigning "A1" stores "房号:A1". Null,
                // empty or whitespace values are stored as given. Assigning the getter's result
                // back would add the prefix a second time.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    m_RoomName = "房号:" + value;
                }
                else
                {
                    m_RoomName = value;
                }
                RaisePropertyChanged("RoomName");
            }
        }
        #endregion

        #region 房间服务Id
        /// <summary>
        /// roomid and the lowercase roomname are plain fields. Setting them neither changes
        /// RoomName nor raises a notice.
        /// </summary>
        public string roomid { get; set; }
        #endregion

        #region 开房时间
        private DateTime? m_OpenRoomDateTime;
        public DateTime? OpenRoomDateTime
        {
            get { return m_OpenRoomDateTime; }
            set
            {
                m_OpenRoomDateTime = value;
                RaisePropertyChanged("OpenRoomDateTime");
            }
        }
        #endregion

        #region 手卡区域显示数据集合（所有）
        /// <summary>
        /// [NonSerialized] sits on this public field. When the object is serialized this list is
        /// dropped, and it is null after deserialization.
        /// </summary>
        [NonSerialized]
        public ObservableCollection<AlHandCardDto> m_handcardList;
        public ObservableCollection<AlHandCardDto> handcardList
        {
            get { return m_handcardList; }
            set
            {
                m_handcardList = value;
                RaisePropertyChanged("handcardList");
            }
        }
        #endregion

        #region 手卡区域显示数据集合（根据绑定的房间id过滤） 用于手卡区域显示
        /// <summary>
        /// This list is also left out of serialization. Nothing in this class fills it or filters
        /// it from handcardList.
        /// </summary>
        [NonSerialized]
        public ObservableCollection<AlHandCardDto> m_DisplayHandcardList;
        public ObservableCollection<AlHandCardDto> DisplayHandcardList
        {
            get { return m_DisplayHandcardList; }
            set
            {
                m_DisplayHandcardList = value;
                RaisePropertyChanged("DisplayHandcardList");
            }
        }
        #endregion
      
        #region 全全屏显隐
        /// <summary>
        /// Until it is set, this holds Visibility.Visible, the enum's zero value.
        /// </summary>
        private Visibility m_AlHandCardVisibility;
        public Visibility AlHandCardVisibility
        {
            get { return m_AlHandCardVisibility; }
            set
            {
                m_AlHandCardVisibility = value;
                RaisePropertyChanged("AlHandCardVisibility");
            }
        }
        #endregion

        #region 是否上传服务器 0未上传 1已上传
        /// <summary>
        /// isupflag and snnum are plain auto-properties and raise no change notice.
        /// </summary>
        public int isupflag { get; set; }
        #endregion

        #region SN码
        public string snnum { get; set; }
        #endregion

        #region 手卡皮肤配置实体
        private t_appearancesettingDto m_SelectHandCardSkin;
        public t_appearancesettingDto SelectHandCardSkin
        {
            get { return m_SelectHandCardSkin; }
            set
            {
                m_SelectHandCardSkin = value;
                RaisePropertyChanged("SelectHandCardSkin");
            }
        }
        #endregion

        #region 关联服务集合（原始数据）
        private List<t_sale_serviceDto> m_SourceRoomServiceList;
        /// <summary>
        /// This is a plain List, so adding or removing items raises no collection events; only
        /// replacing the whole list notifies. It starts null.
        /// </summary>
        public List<t_sale_serviceDto> SourceRoomServiceList
        {
            get { return m_SourceRoomServiceList; }
            set
            {
                m_SourceRoomServiceList = value;
                RaisePropertyChanged("SourceRoomServiceList");
            }
        }
        #endregion

        #region 关联服务集合
        private ObservableCollection<t_sale_serviceDto> m_ServiceList;
        /// <summary>
        /// Nothing here builds this collection from SourceRoomServiceList. It is null until
        /// assigned.
        /// </summary>
        public ObservableCollection<t_sale_serviceDto> ServiceList
        {
            get { return m_ServiceList; }
            set
            {
                m_ServiceList = value;
                RaisePropertyChanged("ServiceList");
            }
        }
        #endregion

        #region 房间服务信息
        private ObservableCollection<RoomDetailsDto> m_RoomDetailsList;
        /// <summary>
        /// Unlike SourceRoomDetailsList below, this collection starts null.
        /// </summary>
        public ObservableCollection<RoomDetailsDto> RoomDetailsList
        {
            get { return m_RoomDetailsList; }
            set
            {
                m_RoomDetailsList = value;
                RaisePropertyChanged("RoomDetailsList");
            }
        }
        #endregion

        #region 房间服务信息(原始数据)
        /// <summary>
        /// It is created empty with each instance, so reads need no null check. A setter call can
        /// still replace it with null.
        /// </summary>
        private ObservableCollection<RoomDetailsDto> m_SourceRoomDetailsList = new ObservableCollection<RoomDetailsDto>();
        public ObservableCollection<RoomDetailsDto> SourceRoomDetailsList
        {
            get { return m_SourceRoomDetailsList; }
            set
            {
                m_SourceRoomDetailsList = value;
                RaisePropertyChanged("SourceRoomDetailsList");
            }
        }
        #endregion

        #region 客户编号
        public string vipno { get; set; }
        #endregion

        #region 感从房名
        public string roomname { get; set; }
        #endregion

        #endregion
    }
}
