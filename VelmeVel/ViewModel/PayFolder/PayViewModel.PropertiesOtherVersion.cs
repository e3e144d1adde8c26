/*
 * Holds the bindable state and commands of the payment view model: room, hand-card, order-line,
 * payment-way and discount collections, the money figures of a bill, visibility switches and print
 * flags. Most properties only store a value and raise PropertyChanged under their own name. A few
 * setters derive other state: replacing RoomDetailsList recalculates Count, TotalAmount and
 * ActualPrice; PaymentAmount derives ChangeAmount from ReceivableAmount; the MaLing, credit and
 * member-coupon amounts produce display strings; Member switches MemberNameVisibility;
 * SelectDiscountBillid calls UpdateOrderDetails. Each command getter wraps an Action method of
 * this class in a RelayCommand.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using VelmeVel.ViewModel.MemberManageFolder;
using VelmeVel.ViewModel.Promotion;
using VelmeVel.View.MemberManageFolder;
using VelmeVel.View.PayFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public partial class PayViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// Starts as an empty collection, so bindings and enumerations see no items rather than
        /// null before the first assignment.
        /// </summary>
        private ObservableCollection<t_room_infoDto> m_RoomList = new ObservableCollection<t_room_infoDto>();

        public ObservableCollection<t_room_infoDto> RoomList
        {
            get { return m_RoomList; }
            set
            {
                // Only replacing the whole collection raises RoomList; adding or removing items is
                // reported by the ObservableCollection itself.
                m_RoomList = value;
                RaisePropertyChanged("RoomList");
            }
        }

        private ObservableCollection<t_handcard_infoDto> m_HandCardList = new ObservableCollection<t_handcard_infoDto>();

        public ObservableCollection<t_handcard_infoDto> HandCardList
        {
            get { return m_HandCardList; }
            set
            {
                m_HandCardList = value;
                RaisePropertyChanged("HandCardList");
            }
        }

        /// <summary>
        /// Initialised empty so the view can bind before the first load; the derived totals stay at
        /// zero until the setter runs.
        /// </summary>
        private ObservableCollection<RoomDetailsDto> m_RoomDetailsList = new ObservableCollection<RoomDetailsDto>();

        /// <summary>
        /// The derived totals depend on this setter, so callers must assign a collection rather
        /// than only edit the current one.
        /// </summary>
        public ObservableCollection<RoomDetailsDto> RoomDetailsList
        {
            get { return m_RoomDetailsList; }
            set
            {
                // Item edits or selection changes inside an already assigned collection do not
                // pass through here, so Count and the totals are refreshed only when a new
                // collection is assigned. A null value would throw in the LINQ calls below.
                m_RoomDetailsList = value;
                // Count covers only rows with IsSelected set, while both sums below include every
                // row. Example: rows with original prices 50, 30 and 20, of which two are
                // selected, give Count 2 and TotalAmount 100.
                Count = value.Where(i => i.IsSelected).Count();
                // The derived properties are assigned before RoomDetailsList is raised, so their
                // notifications reach the view first.
                TotalAmount = value.Sum(i => i.OriginalPrice);
                ActualPrice = value.Sum(i => i.ActualPrice);
                RaisePropertyChanged("RoomDetailsList");
            }
        }

        /// <summary>
        /// Unlike the other collections this one has no initialiser and stays null until it is
        /// assigned.
        /// </summary>
        private ObservableCollection<t_bi_paywayDto> m_PaymentList;

        public ObservableCollection<t_bi_paywayDto> PaymentList
        {
            get { return m_PaymentList; }
            set
            {
                m_PaymentList = value;
                RaisePropertyChanged("PaymentList");
            }
        }

        /// <summary>
        /// Typed as object, so the list can hold items of more than one type; the selected entry is
        /// exposed through SelectDiscountItem.
        /// </summary>
        private ObservableCollection<object> m_DiscountPackageList = new ObservableCollection<object>();
        public ObservableCollection<object> DiscountPackageList
        {
            get { return m_DiscountPackageList; }
            set
            {
                m_DiscountPackageList = value;
                RaisePropertyChanged("DiscountPackageList");
            }
        }

        /// <summary>
        /// Plain auto-property without change notification; assigning it does not update any
        /// binding.
        /// </summary>
        public List<t_discount_masterDto> SourceDiscountPackageList { get; set; }

        private string m_HandCardNo;

        public string HandCardNo
        {
            get { return m_HandCardNo; }
            set
            {
                m_HandCardNo = value;
                RaisePropertyChanged("HandCardNo");
            }
        }

        private string m_RoomName;

        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged("RoomName");
            }
        }

        private string m_Remark;

        public string Remark
        {
            get { return m_Remark; }
            set
            {
                m_Remark = value;
                RaisePropertyChanged("Remark");
            }
        }

        private int m_Count;

        public int Count
        {
            get { return m_Count; }
            set
            {
                m_Count = value;
                RaisePropertyChanged("Count");
            }
        }

        private decimal m_TotalAmount;

        public decimal TotalAmount
        {
            get { return m_TotalAmount; }
            set
            {
                m_TotalAmount = value;
                RaisePropertyChanged("TotalAmount");
            }
        }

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

        private decimal m_DiscountAmount;

        public decimal DiscountAmount
        {
            get { return m_DiscountAmount; }
            set
            {
                m_DiscountAmount = value;
                RaisePropertyChanged("DiscountAmount");
            }
        }

        private decimal m_MaLingAmount;

        public decimal MaLingAmount
        {
            get { return m_MaLingAmount; }
            set
            {
                m_MaLingAmount = value;
                if (value > 0)
                {
                    // The "0.00" format always shows two decimals and rounds, so 3.456 becomes
                    // "￥3.46"; the decimal separator follows the current culture.
                    DisplayMaLingAmount = "￥" + value.ToString("0.00");
                }
                else
                {
                    // Zero or negative amounts clear the display text rather than showing "￥0.00".
                    DisplayMaLingAmount = "";
                }

                RaisePropertyChanged("MaLingAmount");
            }
        }

        private string m_DisplayMaLingAmount;

        public string DisplayMaLingAmount
        {
            get { return m_DisplayMaLingAmount; }
            set
            {
                m_DisplayMaLingAmount = value;
                RaisePropertyChanged("DisplayMaLingAmount");
            }
        }

        private decimal m_ReceivedAmount;

        public decimal ReceivedAmount
        {
            get { return m_ReceivedAmount; }
            set
            {
                m_ReceivedAmount = value;
                RaisePropertyChanged("ReceivedAmount");
            }
        }

        /// <summary>
        /// The amount still due; PaymentAmount compares the entered cash against this value to work
        /// out the change.
        /// </summary>
        private decimal m_ReceivableAmount;

        public decimal ReceivableAmount
        {
            get { return m_ReceivableAmount; }
            set
            {
                m_ReceivableAmount = value;
                RaisePropertyChanged("ReceivableAmount");
            }
        }
        private decimal m_PSaleMasterAmt;

        public decimal PSaleMasterAmt
        {
            get { return m_PSaleMasterAmt; }
            set
            {
                m_PSaleMasterAmt = value;
                RaisePropertyChanged("PSaleMasterAmt");
            }
        }

        /// <summary>
        /// Kept as text so the input box can hold partial or invalid input without a binding
        /// conversion error.
        /// </summary>
        private string m_PaymentAmount;

        public string PaymentAmount
        {
            get { return m_PaymentAmount; }
            set
            {
                m_PaymentAmount = value;
                // ChangeAmount is derived from the value current in ReceivableAmount at the moment
                // of entry; a later change to ReceivableAmount does not recompute it.
                if (decimal.TryParse(value, out decimal decimalValue))
                {
                    // Example: ReceivableAmount 85.50 and input "100" give change 14.50. If the
                    // input does not exceed the receivable amount, ChangeAmount is not written.
                    decimal change = decimalValue - ReceivableAmount;
                    if (change > 0)
                    {
                        ChangeAmount = change;
                    }
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    ChangeAmount = 0;
                }

                RaisePropertyChanged("PaymentAmount");
            }
        }

        private decimal m_ChangeAmount;

        public decimal ChangeAmount
        {
            get { return m_ChangeAmount; }
            set
            {
                m_ChangeAmount = value;
                RaisePropertyChanged("ChangeAmount");
            }
        }

        private decimal m_CouponAmount;   //优惠券的金额

        public decimal CouponAmount
        {
            get { return m_CouponAmount; }
            set
            {
                m_CouponAmount = value;
                RaisePropertyChanged("CouponAmount");
            }
        }

        private decimal m_CardAmount;  //卡项金额

        public decimal CardAmount
        {
            get { return m_CardAmount; }
            set
            {
                m_CardAmount = value;
                RaisePropertyChanged("CardAmount");
            }
        }

        private string m_SelectDiscountBillid;

        public string SelectDiscountBillid
        {
            get { return m_SelectDiscountBillid; }
            set
            {
                m_SelectDiscountBillid = value;
                // UpdateOrderDetails runs on every assignment, including null and a repeated
                // identical value, and before SelectDiscountBillid is raised, so listeners are
                // notified after the order details have been rebuilt.
                UpdateOrderDetails(value);
                RaisePropertyChanged("SelectDiscountBillid");
            }
        }

        private object m_SelectDiscountItem;

        public object SelectDiscountItem
        {
            get { return m_SelectDiscountItem; }
            set
            {
                m_SelectDiscountItem = value;
                RaisePropertyChanged("SelectDiscountItem");
            }
        }

        private t_vip_infoDto m_Member;

        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                // Setting or clearing the member also shows or hides the member name in the view.
                if (value != null)
                    MemberNameVisibility = Visibility.Visible;
                else
                    MemberNameVisibility = Visibility.Collapsed;

                // Uses the expression overload of RaisePropertyChanged, which derives the name
                // "Member" from the lambda.
                RaisePropertyChanged(() => Member);
            }
        }

        public t_sale_masterDto saleMaster { get; set; }

        /// <summary>
        /// Private flag with no property wrapper; it starts false and does not raise change
        /// notifications.
        /// </summary>
        private bool isrefresh;
        private Visibility m_MemberNameVisibility = Visibility.Collapsed;

        public Visibility MemberNameVisibility
        {
            get { return m_MemberNameVisibility; }
            set
            {
                m_MemberNameVisibility = value;
                RaisePropertyChanged("MemberNameVisibility");
            }
        }


        private Visibility m_RoomVisibility = Visibility.Collapsed;

        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set
            {
                m_RoomVisibility = value;
                RaisePropertyChanged("RoomVisibility");
            }
        }

        private Visibility m_HandCardVisibility = Visibility.Collapsed;

        public Visibility HandCardVisibility
        {
            get { return m_HandCardVisibility; }
            set
            {
                m_HandCardVisibility = value;
                RaisePropertyChanged("HandCardVisibility");
            }
        }

        /// <summary>
        /// No initialiser, so this starts as Visibility.Visible, the enum default, whereas the
        /// other visibility switches start collapsed.
        /// </summary>
        private Visibility m_JZVisibility;

        public Visibility JZVisibility
        {
            get { return m_JZVisibility; }
            set
            {
                m_JZVisibility = value;
                RaisePropertyChanged("JZVisibility");
            }
        }

        private Visibility m_CZDDVisibility = Visibility.Collapsed;

        public Visibility CZDDVisibility
        {
            get { return m_CZDDVisibility; }
            set
            {
                m_CZDDVisibility = value;
                RaisePropertyChanged("CZDDVisibility");
            }
        }

        private string m_InputCode;

        public string InputCode
        {
            get { return m_InputCode; }
            set
            {
                m_InputCode = value;
                RaisePropertyChanged("InputCode");
            }
        }


        private decimal m_CreditAmount;

        public decimal CreditAmount
        {
            get { return m_CreditAmount; }
            set
            {
                // This setter only updates DisplayCreditAmount; the view learns of the change
                // through that property's notification, not through CreditAmount.
                m_CreditAmount = value;
                if (value > 0)
                {
                    // Same formatting rule as MaLingAmount: a positive value such as 12.5 shows as
                    // "￥12.50", while zero or a negative value clears the text.
                    DisplayCreditAmount = "￥" + value.ToString("0.00");
                }
                else
                {
                    DisplayCreditAmount = "";
                }
            }
        }

        private string m_DisplayCreditAmount;
        public string DisplayCreditAmount
        {
            get { return m_DisplayCreditAmount; }
            set
            {
                m_DisplayCreditAmount = value;
                RaisePropertyChanged("DisplayCreditAmount");
            }
        }

        /// <summary>
        /// 会员储卡
        /// </summary>
        private ObservableCollection<MemberCardNumDto> m_CardNumList = new ObservableCollection<MemberCardNumDto>();

        /// <summary>
        /// Assigning a new collection raises CardNumList through the expression overload; the
        /// initialiser guarantees an empty list before that.
        /// </summary>
        public ObservableCollection<MemberCardNumDto> CardNumList
        {
            get { return m_CardNumList; }
            set
            {
                m_CardNumList = value;
                RaisePropertyChanged(() => CardNumList);
            }
        }

        /// <summary>
        /// Kept as the string "1" rather than a bool; PrintPT and ShoePrintPT are virtual, so a
        /// derived view model can change how they are stored.
        /// </summary>
        private string m_PrintPT = "1";

        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set { m_PrintPT = value; RaisePropertyChanged("PrintPT"); }
        }

        /// <summary>
        /// Starts as the string "0", opposite to the default of PrintPT.
        /// </summary>
        private string m_ShoePrintPT = "0";

        public virtual string ShoePrintPT
        {
            get { return m_ShoePrintPT; }
            set { m_ShoePrintPT = value; RaisePropertyChanged("ShoePrintPT"); }
        }

        private int m_VipMemberCouponsCount;

        public int VipMemberCouponsCount
        {
            get
            { return m_VipMemberCouponsCount; }
            set { m_VipMemberCouponsCount = value; RaisePropertyChanged("VipMemberCouponsCount"); }
        }

        private Visibility m_VipMemberCouponsCountVisibility = Visibility.Collapsed;

        public Visibility VipMemberCouponsCountVisibility
        {
            get { return m_VipMemberCouponsCountVisibility; }
            set
            {
                m_VipMemberCouponsCountVisibility = value;
                RaisePropertyChanged("VipMemberCouponsCountVisibility");
            }
        }

        private decimal m_VipMemberCouponsAmt;

        public decimal VipMemberCouponsAmt
        {
            get { return m_VipMemberCouponsAmt; }
            set
            {
                m_VipMemberCouponsAmt = value;
                // Any non-zero value, negative included, is formatted; "#0.00" gives two decimals
                // with a leading zero, so 0.5 shows as "￥0.50". A zero leaves
                // DisplayVipMemberCouponsAmt holding its previous text.
                if (value != 0)
                {
                    DisplayVipMemberCouponsAmt = "￥" + value.ToString("#0.00");
                }

                RaisePropertyChanged("VipMemberCouponsAmt");
            }
        }

        private decimal m_GiftCertificateAmt;

        public decimal GiftCertificateAmt
        {
            get { return m_GiftCertificateAmt; }
            set
            {
                m_GiftCertificateAmt = value;
                RaisePropertyChanged("GiftCertificateAmt");
            }
        }

        private string m_GiftCertificateFno;     //礼券fno

        public string GiftCertificateFno
        {
            get { return m_GiftCertificateFno; }
            set
            {
                m_GiftCertificateFno = value;
                RaisePropertyChanged("GiftCertificateFno");
            }
        }

        /// <summary>
        /// The two bool flags below are plain notifying properties; no setter in this part reads
        /// them.
        /// </summary>
        private bool m_VipRestrictionVipPay;

        public bool VipRestrictionVipPay
        {
            get { return m_VipRestrictionVipPay; }
            set
            {
                m_VipRestrictionVipPay = value;
                RaisePropertyChanged("VipRestrictionVipPay");
            }
        }

        private bool m_GiftCertificateVipPay;

        public bool GiftCertificateVipPay
        {
            get { return m_GiftCertificateVipPay; }
            set
            {
                m_GiftCertificateVipPay = value;
                RaisePropertyChanged("GiftCertificateVipPay");
            }
        }

        private string m_DisplayVipMemberCouponsAmt;

        public string DisplayVipMemberCouponsAmt
        {
            get { return m_DisplayVipMemberCouponsAmt; }
            set
            {
                m_DisplayVipMemberCouponsAmt = value;
                RaisePropertyChanged("DisplayVipMemberCouponsAmt");
            }
        }

        private string m_VipMemberCouponsfno;     //会员优惠券fno

        public string VipMemberCouponsfno
        {
            get { return m_VipMemberCouponsfno; }
            set
            {
                m_VipMemberCouponsfno = value;
                RaisePropertyChanged("VipMemberCouponsfno");
            }
        }

        /// <summary>
        /// The fields from here to roominfo are private working state for the rest of the class;
        /// none is exposed or raises change notifications. Each starts null until assigned.
        /// </summary>
        t_sale_paywayDto creditAmountSalePayway = null;
        List<t_sale_paywayDto> calingAmountSalePaywayList = null;
        /// <summary>
        /// Delegate taking a string and an int and returning room information; it is null until
        /// assigned and must be set before it is invoked.
        /// </summary>
        Func<string, int, t_room_infoDto> _getRoomInfoAction;
        ObservableCollection<RoomDetailsDto> roomDetailsDtos;
        t_room_infoDto roominfo;

        #endregion 属性
        #region Command
        /// <summary>
        /// Every read of a command property builds a new RelayCommand, so a binding that reads it
        /// again gets a fresh instance; none supplies a CanExecute test, so each command is always
        /// enabled.
        /// </summary>
        public ICommand DeleteCommand
        {
            // The generic form passes the command parameter as a string to the handler.
            get { return new RelayCommand<string>(ActionDeleteCommand); }
        }

        public ICommand DeleteHandCardCommand
        {
            get { return new RelayCommand<string>(ActionDeleteHandCardCommand); }
        }



        public ICommand SearchCommand
        {
            get { return new RelayCommand(ActionSearchCommand); }
        }

        public ICommand SearchHandCardCommand
        {
            get { return new RelayCommand(ActionSearchHandCardCommand); }
        }

        public ICommand CheckOutCommand
        {
            get { return new RelayCommand(ActionCheckOutCommand); }
        }

        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand); }
        }

        public ICommand ShoePrintClickCommand
        {
            get { return new RelayCommand(ActionShoePrintClickCommand); }
        }
        
        public ICommand CreditCommand
        {
            get { return new RelayCommand(ActionCreditCommand); }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(ActionCloseCommand); }
        }

        /// <summary>
        /// Generic over string, so the handler receives the command parameter given by the binding.
        /// </summary>
        public ICommand PayCommand
        {
            get
            {
                return new RelayCommand<string>(ActionPayCommand);
            }
        }

        public ICommand MaLingCommand
        {
            get
            {
                return new RelayCommand(ActionMaLingCommand);
            }
        }

        public ICommand PrePrintCommand
        {
            get
            {
                return new RelayCommand(ActionPrePrintCommand);
            }
        }

        public ICommand MemberOperCardCommand
        {
            get
            {
                return new RelayCommand(ActionMemberOperCardCommand);
            }
        }

        public ICommand MemberRechargeCommand
        {
            get
            {
                return new RelayCommand(ActionMemberRechargeCommand);
            }
        }

        public ICommand MemberSearchCommand
        {
            get
            {
                return new RelayCommand(ActionMemberSearchCommand);
            }
        }

        public ICommand CardNumSaleCommand
        {
            get
            {
                return new RelayCommand(ActionCardNumSaleCommand);
            }
        }

        /// <summary>
        /// Bound under the CCDD name but runs ActionUpLoadOrderCommand; binding and handler names
        /// differ, so search for both when tracing this command.
        /// </summary>
        public ICommand CCDDCommand
        {
            get
            {
                return new RelayCommand(ActionUpLoadOrderCommand);
            }
        }

        public ICommand MemberCouponsCommand
        {
            get
            {
                return new RelayCommand(ActionMemberCouponsCommand);
            }
        }
        #endregion
    }
}
