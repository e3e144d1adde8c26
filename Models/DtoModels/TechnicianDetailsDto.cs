/*
 * Holds one line of a technician service order for data binding. Most setters store a value and
 * raise a change notification under the property name. A few setters also update a dependent
 * property: Discount pushes its text into DiscountDispaly, DiscountPrice recomputes ActualPrice
 * from OriginalPrice, and IsGiving switches IsGivingText. The two read-only keys are built on each
 * read from the bed, room, product and project ids.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class TechnicianDetailsDto : NotificationObject
    {
        private string m_Name;

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; RaisePropertyChanged("Name"); }
        }

        /// <summary>
        /// Count, SellPrice and OriginalPrice are plain auto-properties, so changing them raises no
        /// notification and does not recompute ActualPrice.
        /// </summary>
        public decimal Count { get; set; }
        public decimal SellPrice { get; set; }
        public decimal OriginalPrice { get; set; }
        /// <summary>
        /// Starts at 100, the value DiscountDispaly treats as no discount. The field initializer
        /// bypasses the setter, so DiscountDispaly stays null until Discount is assigned.
        /// </summary>
        private decimal m_Discount = 100;

        public decimal Discount
        {
            get { return m_Discount; }
            // Passes the number as text to DiscountDispaly, so the display is always rebuilt by
            // that setter's rules. The display notification is raised before the Discount one.
            set { m_Discount = value; DiscountDispaly = value.ToString(); RaisePropertyChanged("Discount"); }
        }
        private string m_DiscountDispaly;

        public string DiscountDispaly
        {
            get { return m_DiscountDispaly; }
            set
            {

                // Text that does not parse as a decimal is ignored, and the stored display and its
                // notification are left unchanged. Example: 85 becomes "85%", while 100 or 100.0
                // both equal 100 and become "无折扣" (no discount).
                decimal zk;
                if(decimal.TryParse(value,out zk))
                {
                    if (zk == 100)
                    {
                        m_DiscountDispaly = "无折扣";
                    }
                    else
                    {
                        m_DiscountDispaly = value;
                        m_DiscountDispaly += "%";
                    }
                    RaisePropertyChanged("DiscountDispaly");
                }
               
            }
        }

        private decimal m_ActualPrice;

        public decimal ActualPrice
        {
            get { return m_ActualPrice; }
            set { m_ActualPrice = value; RaisePropertyChanged("ActualPrice"); }
        }
        private decimal m_DiscountPrice;

        public decimal DiscountPrice
        {
            get { return m_DiscountPrice; }
            set
            {
                m_DiscountPrice = value;

                // OriginalPrice is read here, so it must already be set. Example: OriginalPrice
                // 200 and DiscountPrice 30 give ActualPrice 170. Later changes to OriginalPrice do
                // not update ActualPrice.
                ActualPrice = OriginalPrice - value;
                RaisePropertyChanged("DiscountPrice");
            }
        }
        private bool m_IsGiving;

        public bool IsGiving
        {
            get { return m_IsGiving; }
            set
            {
                m_IsGiving = value;
                // The button text follows the flag: true shows "取消赠单" and false shows "赠单". The
                // false text matches the field default, so the initial state is consistent.
                IsGivingText = value == true ? "取消赠单" : "赠单";
                RaisePropertyChanged("IsGiving");
            }
        }
        private string m_IsGivingText = "赠单";

        public string IsGivingText
        {
            get { return m_IsGivingText; }
            set { m_IsGivingText = value; RaisePropertyChanged("IsGivingText"); }
        }

        private string m_Technician;

        public string Technician
        {
            get { return m_Technician; }
            set { m_Technician = value; RaisePropertyChanged("Technician"); }
        }
        private DateTime? m_StartDateTime;

        public DateTime? StartDateTime
        {
            get { return m_StartDateTime; }
            set { m_StartDateTime = value; RaisePropertyChanged("StartDateTime"); }
        }
        private DateTime? m_EndDateTime;

        public DateTime? EndDateTime
        {
            get { return m_EndDateTime; }
            set { m_EndDateTime = value; RaisePropertyChanged("EndDateTime"); }
        }


        public DateTime OrderDateTime { get; set; }
        public string Cashname { get; set; }
        private string m_Referees;



        /// <summary>
        /// Exposes the m_Referees field under the name refname, and the notification uses that
        /// property name.
        /// </summary>
        public string refname
        {
            get { return m_Referees; }
            set { m_Referees = value; RaisePropertyChanged("refname"); }
        }
        private int m_State;

        public int State
        {
            get { return m_State; }
            set { m_State = value; RaisePropertyChanged("State"); }
        }
        private bool m_IsSelected;

        public bool IsSelected
        {
            get { return m_IsSelected; }
            set { m_IsSelected = value; RaisePropertyChanged("IsSelected"); }
        }
        public int Type { get; set; }

        public string bedid { get; set; }
        public string bedname { get; set; }

        public string roomid { get; set; }
        public string roomname { get; set; }

        public int detailsType { get; set; }
        public string productId { get; set; }
        public string projectId { get; set; }

        public string ctype { get; set; }
        public string tid { get; set; }
        public string tjid { get; set; }
        public string remark { get; set; }
        private int m_PayStatus;

        public int PayStatus
        {
            get { return m_PayStatus; }
            set { m_PayStatus = value; RaisePropertyChanged("PayStatus"); }
        }

        public string saleid { get; set; }
        /// <summary>
        /// 创建床位加房间ID
        /// </summary>
        public string bedidandroomid
        {
            // Computed on each read and never raises a notification. A null part concatenates as
            // empty, so bedid "B1" with a null roomid gives "B1,".
            get { return bedid + "," + roomid ; }
        }

        /// <summary>
        ///  创建床位加房间ID 加项目ID & productId 查找某个项目
        /// </summary>
        public string roomorderid
        {
            // productId and projectId are joined with no separator between them. Example: bedid
            // "b", roomid "r", productId "p" and projectId "9" give "b,r,p9".
            get { return bedid + "," + roomid + "," + productId + projectId; }
        } 

        public string billid { get; set; }

        public string handcardid { get; set; }
        public string handcardno { get; set; }
        public decimal Min { get; set; }
    }
}
