/*
 * Models a paged response listing promotions. Root wraps the call's metadata and a Data page, and
 * Data holds the page numbers and a list of PromotionDto. Each PromotionDto carries a promotion's
 * rules, its time windows (TimelistItem) and its amount thresholds (FulldecrementlistItem). It
 * also has bindable fields for selection and computed amounts. DisplayBillType turns the numeric
 * billtype into display text.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Models.DtoModels
{
    /// <summary>
    /// One time window of a promotion, linked to it through mbillid and ordered by isort.
    /// </summary>
    public class TimelistItem
    {
        public string mbillid { get; set; }
        public DateTime endtime { get; set; }
        public int isort { get; set; }
        public int id { get; set; }
        public DateTime starttime { get; set; }
        public int spid { get; set; }
        public int sid { get; set; }
    }

    /// <summary>
    /// One spend threshold and the amount taken off when it is reached, linked through mbillid and
    /// ordered by isort.
    /// </summary>
    public class FulldecrementlistItem
    {
        public string mbillid { get; set; }
        public decimal mjamt { get; set; }
        public int isort { get; set; }
        public int id { get; set; }
        public int spid { get; set; }
        public int sid { get; set; }
        public decimal meamt { get; set; }
    }
    /// <summary>
    /// One promotion record from the server, together with fields a view fills in while the
    /// promotion is applied.
    /// </summary>
    public class PromotionDto: BaseModel
    {
        public int checking { get; set; }
        public int usescope3 { get; set; }
        public string viptypeid { get; set; }
        public int usescope2 { get; set; }
        public int usescope1 { get; set; }
        public int expendflag { get; set; }
        public string remark { get; set; }
        public DateTime startdate { get; set; }
        public int spid { get; set; }
        public decimal minamt { get; set; }
        public int sid { get; set; }
        public int stopflag { get; set; }
        public List<TimelistItem> timelist { get; set; }
        public int billtype { get; set; }
        /// <summary>
        /// Maps billtype to a label: 1 gives "折扣促销", 2 gives "礼券促销" and 3 gives "满减促销". Any other
        /// value, including 0, gives an empty string.
        /// </summary>
        public string DisplayBillType {
            get {
                if (billtype == 1)
                {
                    return "折扣促销";
                }
                else if (billtype == 2)
                {
                    return "礼券促销";
                }
                else if (billtype == 3)
                {
                    return "满减促销";
                }
                else
                    return "";
            }
            set {

                RaisePropertyChanged("IsSelected");
            }
        }
        public string billid { get; set; }
        public int id { get; set; }
        public string effectday { get; set; }
        public int pcflag { get; set; }
        public int PAGE_ROW_NUMBER { get; set; }
        public int bsidbsid { get; set; }
        public int discountflag { get; set; }
        public List<FulldecrementlistItem> fulldecrementlist { get; set; }
        public decimal faceamt { get; set; }
        public List<ProductItem> productlist { get; set; }
        public int effectflag { get; set; }
        public List<ProjectItem> projectlist { get; set; }
        public DateTime enddate { get; set; }
        public int itemtype { get; set; }
        public int salebound { get; set; }
        public string validflag { get; set; }
        public string name { get; set; }
        public string billno { get; set; }
        public int status { get; set; }
        /// <summary>
        /// 是否选择
        /// </summary>
        private bool m_IsSelected;
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// 房类详情
        /// </summary>
        private List<RoomDetailsDto> m_roomInfoDetailsDtos = new List<RoomDetailsDto>();
        /// <summary>
        /// Starts as an empty list, so readers do not need a null check unless null is assigned.
        /// The setter raises no notification.
        /// </summary>
        public List<RoomDetailsDto> roomInfoDetailsDtos
        {
            get { return m_roomInfoDetailsDtos; }
            set
            {
                m_roomInfoDetailsDtos = value;
            }
        }


        /// <summary>
        /// 优惠金额
        /// </summary>
        private decimal m_CalcAmount;
        /// <summary>
        /// Discount computed for this promotion; it notifies bound views when it changes.
        /// </summary>
        public decimal CalcAmount
        {
            get { return m_CalcAmount; }
            set
            {
                m_CalcAmount = value;
                RaisePropertyChanged("CalcAmount");
            }
        }

        /// <summary>
        /// 账面余额
        /// </summary>
        private decimal m_Amount;
        /// <summary>
        /// Book balance shown beside the promotion; it notifies views when it changes.
        /// </summary>
        public decimal Amount
        {
            get { return m_Amount; }
            set
            {
                m_Amount = value;
                RaisePropertyChanged("Amount");
            }
        }

        /// <summary>
        /// 使用次数
        /// </summary>
        private decimal m_CalcQty;
        /// <summary>
        /// Number of uses applied; each assignment raises a notification.
        /// </summary>
        public decimal CalcQty { get { return m_CalcQty; }set { m_CalcQty = value;RaisePropertyChanged("CalcQty"); } }


    }
    /// <summary>
    /// One page of results. The fields give the page number, size, totals and neighbouring pages.
    /// The has/is flags are strings and must be parsed before use as booleans.
    /// </summary>
    public class Data
    {
        public int endRow { get; set; }
        public int firstPage { get; set; }
        public string hasNextPage { get; set; }
        public string hasPreviousPage { get; set; }
        public string isFirstPage { get; set; }
        public string isLastPage { get; set; }
        public int lastPage { get; set; }
        /// <summary>
        /// The promotions on this page.
        /// </summary>
        public List<PromotionDto> list { get; set; }
        public int navigateFirstPage { get; set; }
        public int navigateLastPage { get; set; }
        public int navigatePages { get; set; }
        public List<int> navigatepageNums { get; set; }
        public int nextPage { get; set; }
        public int pageNum { get; set; }
        public int pageSize { get; set; }
        public int pages { get; set; }
        public int prePage { get; set; }
        public int size { get; set; }
        public int startRow { get; set; }
        public int total { get; set; }
    }

    /// <summary>
    /// Outer response envelope holding the request and response metadata, a return code and
    /// message, and the page of data.
    /// </summary>
    public class Root
    {
        public Data data { get; set; }
        public int dbid { get; set; }
        public string otherdata { get; set; }
        public string requesttime { get; set; }
        public string responsetime { get; set; }
        public int retcode { get; set; }
        public string retmsg { get; set; }
        public int runtime { get; set; }
        public string server { get; set; }
        public int sid { get; set; }
        public int spid { get; set; }
        public string uri { get; set; }
        public string uuid { get; set; }
    }
}
