/*
 * Backs a checkout screen for one room's unpaid lines. Most properties store a private field and
 * raise a change notification. Some setters also fill other values: RoomDetailsList sets the count
 * and totals, MaLingAmount, CouponAmount and VipMemberCouponsAmt set display text, PaymentAmount
 * works out change against ReceivableAmount, and Member switches MemberNameVisibility.
 * SelectDiscountBillid calls UpdateOrderDetails unless isload is true. The constructor runs in a
 * fixed order: it stores the member, copies the filtered room lines, gathers wristband cards,
 * looks up the member by the room's vipno, and calls Load last. Each command property wraps one
 * handler method of the class in a new RelayCommand.
 */
using System.Linq;

namespace VelmeVel.ViewModel.PayFolder
{
	public partial class PayViewModel : BaseViewModel
	{
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_bi_paywayDto> m_PaymentList;
		private string m_HandCardNo;
		private string m_RoomName;
		private string m_Remark;
		private int m_Count;
		private decimal m_TotalAmount;
		private decimal m_ActualPrice;
		private decimal m_DiscountAmount;
		private decimal m_MaLingAmount;
		/// <summary>
		/// The MaLingAmount setter keeps this text in step with m_MaLingAmount. Assigning
		/// DisplayMaLingAmount directly lets the two differ until MaLingAmount is set again.
		/// </summary>
		private string m_DisplayMaLingAmount;
		private decimal m_ReceivedAmount;
		private decimal m_ReceivableAmount;
		private decimal m_PSaleMasterAmt;
		/// <summary>
		/// Kept as raw text so the screen can hold partial or non-numeric input. The numeric change
		/// is worked out in the PaymentAmount setter.
		/// </summary>
		private string m_PaymentAmount;
		private decimal m_ChangeAmount;
		private decimal m_CouponAmount;
		private decimal m_CardAmount;
		private decimal m_DepositAmt;
		private string m_SelectDiscountBillid;
		private object m_SelectDiscountItem;
		private Models.DtoModels.t_vip_infoDto m_Member;
		private bool isrefresh;
		/// <summary>
		/// This has no initializer, so it starts as default(Visibility), which is Visible. The
		/// other Visibility fields here start Collapsed.
		/// </summary>
		private System.Windows.Visibility m_JZVisibility;
		private string m_InputCode;
		private decimal m_CreditAmount;
		private decimal m_TuanGouAmount;
		private string m_DisplayCreditAmount;
		private int m_VipMemberCouponsCount;
		private decimal m_VipMemberCouponsAmt;
		private decimal m_GiftCertificateAmt;
		private string m_GiftCertificateFno;
		private bool m_VipRestrictionVipPay;
		private bool m_GiftCertificateVipPay;
		private string m_DisplayVipMemberCouponsAmt;
		private string m_VipMemberCouponsfno;
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.DepositInfo> m_AlreadyDepositList;
		private bool m_IsDefault;
		private Models.DtoModels.t_sale_paywayDto creditAmountSalePayway;
		private System.Collections.Generic.List<Models.DtoModels.t_sale_paywayDto> calingAmountSalePaywayList;
		private bool handCardIsChecked;
		private bool _isAggregate;
		/// <summary>
		/// Takes a string and an int and returns room info. The constructor stores it after the
		/// room lines are set up and before Load runs.
		/// </summary>
		private System.Func<string, int, Models.DtoModels.t_room_infoDto> _getRoomInfoAction;
		/// <summary>
		/// Filled from roomInfo.roomid at the start of the constructor.
		/// </summary>
		private string roomids;
		private string handcardids;
		private decimal memberpaymentAmount;
		private decimal pccapitalmoney;
		private decimal pcgivemoney;
		/// <summary>
		/// Stays null unless the constructor receives a room whose RoomDetailsList is not null. The
		/// same holds for roominfo below.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.RoomDetailsDto> roomDetailsDtos;
		private Models.DtoModels.t_room_infoDto roominfo;
		/// <summary>
		/// These collections start empty rather than null, so the constructor can Add to them and
		/// bindings never see null. m_PaymentList and m_AlreadyDepositList stay null until
		/// assigned.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_room_infoDto> m_RoomList = new System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_room_infoDto>();
		/// <summary>
		/// Entries are added only when CommBusiness.OperationMode is "1". In any other mode this
		/// list stays empty after construction.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_handcard_infoDto> m_HandCardList = new System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_handcard_infoDto>();
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.RoomDetailsDto> m_RoomDetailsList = new System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.RoomDetailsDto>();
		/// <summary>
		/// Typed as object, so the list can hold items of any type. SourceDiscountPackageList is
		/// the typed list of discount masters.
		/// </summary>
		private System.Collections.ObjectModel.ObservableCollection<object> m_DiscountPackageList = new System.Collections.ObjectModel.ObservableCollection<object>();
		private System.Windows.Visibility m_MemberNameVisibility = System.Windows.Visibility.Collapsed;
		private System.Windows.Visibility m_RoomVisibility = System.Windows.Visibility.Collapsed;
		private System.Windows.Visibility m_HandCardVisibility = System.Windows.Visibility.Collapsed;
		private System.Windows.Visibility m_CZDDVisibility = System.Windows.Visibility.Collapsed;
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.MemberCardNumDto> m_CardNumList = new System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.MemberCardNumDto>();
		/// <summary>
		/// Both print flags are strings rather than bools, starting as "1" and "0", and the
		/// properties that expose them are virtual.
		/// </summary>
		private string m_PrintPT = "1";
		private string m_ShoePrintPT = "0";
		private System.Windows.Visibility m_VipMemberCouponsCountVisibility = System.Windows.Visibility.Collapsed;
		private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.DepositInfo> m_DepositList = new System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.DepositInfo>();
		/// <summary>
		/// A List, not an ObservableCollection, so adding or removing items raises nothing. Only
		/// replacing the whole list through the property notifies.
		/// </summary>
		private System.Collections.Generic.List<Models.DtoModels.VipGiftCertificateDto> m_vipGiftCertificateDtoList = new System.Collections.Generic.List<Models.DtoModels.VipGiftCertificateDto>();
		/// <summary>
		/// Most properties below follow the same pattern. The setter has no equality check, so
		/// every assignment calls RaisePropertyChanged, even when the value is unchanged.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_room_infoDto> RoomList
		{
			get
			{
				return this.m_RoomList;
			}
			set
			{
				this.m_RoomList = value;
				base.RaisePropertyChanged("RoomList");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_handcard_infoDto> HandCardList
		{
			get
			{
				return this.m_HandCardList;
			}
			set
			{
				this.m_HandCardList = value;
				base.RaisePropertyChanged("HandCardList");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.RoomDetailsDto> RoomDetailsList
		{
			get
			{
				return this.m_RoomDetailsList;
			}
			set
			{
				this.m_RoomDetailsList = value;
				// Totals are recomputed only when the whole collection is replaced. Adding or
				// removing items afterwards leaves Count, TotalAmount and ActualPrice as they
				// were. Count covers selected lines only, while both sums cover every line, so the
				// figures match only when all lines are selected, as the constructor's filter
				// ensures. A null value throws from these LINQ calls.
				this.Count = System.Linq.Enumerable.Count<Models.DtoModels.RoomDetailsDto>(System.Linq.Enumerable.Where<Models.DtoModels.RoomDetailsDto>(value, (Models.DtoModels.RoomDetailsDto i) => i.IsSelected));
				// For example, two lines with OriginalPrice 100 and 50 and ActualPrice 90 and 50
				// give TotalAmount 150 and ActualPrice 140, and Count 2 when both are selected.
				this.TotalAmount = System.Linq.Enumerable.Sum<Models.DtoModels.RoomDetailsDto>(value, (Models.DtoModels.RoomDetailsDto i) => i.OriginalPrice);
				this.ActualPrice = System.Linq.Enumerable.Sum<Models.DtoModels.RoomDetailsDto>(value, (Models.DtoModels.RoomDetailsDto i) => i.ActualPrice);
				base.RaisePropertyChanged("RoomDetailsList");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_bi_paywayDto> PaymentList
		{
			get
			{
				return this.m_PaymentList;
			}
			set
			{
				this.m_PaymentList = value;
				base.RaisePropertyChanged("PaymentList");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<object> DiscountPackageList
		{
			get
			{
				return this.m_DiscountPackageList;
			}
			set
			{
				this.m_DiscountPackageList = value;
				base.RaisePropertyChanged("DiscountPackageList");
			}
		}

		/// <summary>
		/// A plain auto-property, so replacing it raises no change notification, unlike
		/// DiscountPackageList.
		/// </summary>
		public System.Collections.Generic.List<Models.DtoModels.t_discount_masterDto> SourceDiscountPackageList
		{
			get;
			set;
		}

		public string HandCardNo
		{
			get
			{
				return this.m_HandCardNo;
			}
			set
			{
				this.m_HandCardNo = value;
				base.RaisePropertyChanged("HandCardNo");
			}
		}

		public string RoomName
		{
			get
			{
				return this.m_RoomName;
			}
			set
			{
				this.m_RoomName = value;
				base.RaisePropertyChanged("RoomName");
			}
		}

		public string Remark
		{
			get
			{
				return this.m_Remark;
			}
			set
			{
				this.m_Remark = value;
				base.RaisePropertyChanged("Remark");
			}
		}

		/// <summary>
		/// Count, TotalAmount and ActualPrice are written by the RoomDetailsList setter. Setting
		/// one of them directly lasts only until the next list assignment.
		/// </summary>
		public int Count
		{
			get
			{
				return this.m_Count;
			}
			set
			{
				this.m_Count = value;
				base.RaisePropertyChanged("Count");
			}
		}

		public decimal TotalAmount
		{
			get
			{
				return this.m_TotalAmount;
			}
			set
			{
				this.m_TotalAmount = value;
				base.RaisePropertyChanged("TotalAmount");
			}
		}

		public decimal ActualPrice
		{
			get
			{
				return this.m_ActualPrice;
			}
			set
			{
				this.m_ActualPrice = value;
				base.RaisePropertyChanged("ActualPrice");
			}
		}

		public decimal DiscountAmount
		{
			get
			{
				return this.m_DiscountAmount;
			}
			set
			{
				this.m_DiscountAmount = value;
				base.RaisePropertyChanged("DiscountAmount");
			}
		}

		public decimal MaLingAmount
		{
			get
			{
				return this.m_MaLingAmount;
			}
			set
			{
				this.m_MaLingAmount = value;
				// The display text appears only for a positive amount. For example, 3.6 gives
				// "￥3.60", while zero or a negative amount gives an empty string.
				if (value > 0m)
				{
					// Any positive amount passes the check, even one below a cent. For example,
					// 0.004 shows as "￥0.00" rather than an empty string.
					this.DisplayMaLingAmount = "￥" + value.ToString("0.00");
				}
				else
				{
					this.DisplayMaLingAmount = "";
				}
				base.RaisePropertyChanged("MaLingAmount");
			}
		}

		public string DisplayMaLingAmount
		{
			get
			{
				return this.m_DisplayMaLingAmount;
			}
			set
			{
				this.m_DisplayMaLingAmount = value;
				base.RaisePropertyChanged("DisplayMaLingAmount");
			}
		}

		public decimal ReceivedAmount
		{
			get
			{
				return this.m_ReceivedAmount;
			}
			set
			{
				this.m_ReceivedAmount = value;
				base.RaisePropertyChanged("ReceivedAmount");
			}
		}

		/// <summary>
		/// The PaymentAmount setter reads this value once, when the payment text is assigned.
		/// </summary>
		public decimal ReceivableAmount
		{
			get
			{
				return this.m_ReceivableAmount;
			}
			set
			{
				this.m_ReceivableAmount = value;
				base.RaisePropertyChanged("ReceivableAmount");
			}
		}

		public decimal PSaleMasterAmt
		{
			get
			{
				return this.m_PSaleMasterAmt;
			}
			set
			{
				this.m_PSaleMasterAmt = value;
				base.RaisePropertyChanged("PSaleMasterAmt");
			}
		}

		public string PaymentAmount
		{
			get
			{
				return this.m_PaymentAmount;
			}
			// Change is the payment minus ReceivableAmount when that is positive, otherwise zero.
			// For example, receivable 88.50 with payment 100 gives 11.50, and payment 80 gives 0.
			// Text that is neither a number nor blank keeps the previous change. ReceivableAmount
			// must be set before this, because changing it later does not recompute the change.
			set
			{
				this.m_PaymentAmount = value;
				decimal d;
				// decimal.TryParse uses the current culture and NumberStyles.Number, so group
				// separators and leading or trailing signs are accepted as that culture defines
				// them.
				if (decimal.TryParse(value, out d))
				{
					// An exact payment gives a difference of zero. It falls to the else branch, so
					// it is logged and the change is set to 0.
					decimal num = d - this.ReceivableAmount;
					if (num > 0m)
					{
						this.ChangeAmount = num;
					}
					else
					{
						// This logs the change as it was before the payment was typed, since the
						// reset to zero comes after it.
						SeviceLayer.Log4NetService.NotesToFile(string.Concat(new string[]
						{
							"找零:",
							this.ChangeAmount.ToString(),
							"：付款金额",
							d.ToString(),
							"应付金额",
							this.ReceivableAmount.ToString()
						}));
						this.ChangeAmount = 0m;
					}
				}
				else if (string.IsNullOrWhiteSpace(value))
				{
					// Null or whitespace text fails TryParse first and is handled here by clearing
					// the change.
					this.ChangeAmount = 0m;
				}
				// PaymentAmount's own notification is raised after any ChangeAmount notification
				// from the branches above.
				base.RaisePropertyChanged("PaymentAmount");
			}
		}

		/// <summary>
		/// Usually written by the PaymentAmount setter. A value assigned directly is overwritten
		/// the next time parsable or blank payment text is entered.
		/// </summary>
		public decimal ChangeAmount
		{
			get
			{
				return this.m_ChangeAmount;
			}
			set
			{
				this.m_ChangeAmount = value;
				base.RaisePropertyChanged("ChangeAmount");
			}
		}

		public decimal CouponAmount
		{
			get
			{
				return this.m_CouponAmount;
			}
			// CouponAmount drives DisplayCreditAmount. The CreditAmount setter never touches that
			// text.
			set
			{
				this.m_CouponAmount = value;
				if (value > 0m)
				{
					// For example, a coupon amount of 20 shows as "￥20.00", and 0 clears the text.
					this.DisplayCreditAmount = "￥" + value.ToString("0.00");
				}
				else
				{
					this.DisplayCreditAmount = "";
				}
				base.RaisePropertyChanged("CouponAmount");
			}
		}

		public decimal CardAmount
		{
			get
			{
				return this.m_CardAmount;
			}
			set
			{
				this.m_CardAmount = value;
				base.RaisePropertyChanged("CardAmount");
			}
		}

		public decimal DepositAmt
		{
			get
			{
				return this.m_DepositAmt;
			}
			set
			{
				this.m_DepositAmt = value;
				base.RaisePropertyChanged("DepositAmt");
			}
		}

		public string SelectDiscountBillid
		{
			get
			{
				return this.m_SelectDiscountBillid;
			}
			// While isload is true the id is only stored. Otherwise UpdateOrderDetails runs on
			// every assignment, so isload must be set before any selection made during loading.
			set
			{
				this.m_SelectDiscountBillid = value;
				if (!this.isload)
				{
					// This runs before the SelectDiscountBillid notification. It receives the new
					// value as is, including null when the selection is cleared.
					this.UpdateOrderDetails(value);
				}
				base.RaisePropertyChanged("SelectDiscountBillid");
			}
		}

		/// <summary>
		/// Storing the selected item does not call UpdateOrderDetails. Only assigning
		/// SelectDiscountBillid does.
		/// </summary>
		public object SelectDiscountItem
		{
			get
			{
				return this.m_SelectDiscountItem;
			}
			set
			{
				this.m_SelectDiscountItem = value;
				base.RaisePropertyChanged("SelectDiscountItem");
			}
		}

		public Models.DtoModels.t_vip_infoDto Member
		{
			get
			{
				return this.m_Member;
			}
			set
			{
				this.m_Member = value;
				// The member name area is visible exactly when a member is set.
				if (value != null)
				{
					this.MemberNameVisibility = System.Windows.Visibility.Visible;
				}
				else
				{
					this.MemberNameVisibility = System.Windows.Visibility.Collapsed;
				}
				base.RaisePropertyChanged<Models.DtoModels.t_vip_infoDto>(() => this.Member);
			}
		}

		/// <summary>
		/// Usually driven by the Member setter. It is changed after m_Member is stored and before
		/// the Member notification is raised.
		/// </summary>
		public System.Windows.Visibility MemberNameVisibility
		{
			get
			{
				return this.m_MemberNameVisibility;
			}
			set
			{
				this.m_MemberNameVisibility = value;
				base.RaisePropertyChanged("MemberNameVisibility");
			}
		}

		public System.Windows.Visibility RoomVisibility
		{
			get
			{
				return this.m_RoomVisibility;
			}
			set
			{
				this.m_RoomVisibility = value;
				base.RaisePropertyChanged("RoomVisibility");
			}
		}

		public System.Windows.Visibility HandCardVisibility
		{
			get
			{
				return this.m_HandCardVisibility;
			}
			set
			{
				this.m_HandCardVisibility = value;
				base.RaisePropertyChanged("HandCardVisibility");
			}
		}

		public System.Windows.Visibility JZVisibility
		{
			get
			{
				return this.m_JZVisibility;
			}
			set
			{
				this.m_JZVisibility = value;
				base.RaisePropertyChanged("JZVisibility");
			}
		}

		/// <summary>
		/// Starts Collapsed like RoomVisibility and HandCardVisibility. No setter in this class
		/// changes any of these three as a side effect.
		/// </summary>
		public System.Windows.Visibility CZDDVisibility
		{
			get
			{
				return this.m_CZDDVisibility;
			}
			set
			{
				this.m_CZDDVisibility = value;
				base.RaisePropertyChanged("CZDDVisibility");
			}
		}

		public string InputCode
		{
			get
			{
				return this.m_InputCode;
			}
			set
			{
				this.m_InputCode = value;
				base.RaisePropertyChanged("InputCode");
			}
		}

		public decimal CreditAmount
		{
			get
			{
				return this.m_CreditAmount;
			}
			// Neither this setter nor TuanGouAmount's raises a change notification, so bound
			// controls do not refresh when these values change.
			set
			{
				this.m_CreditAmount = value;
			}
		}

		public decimal TuanGouAmount
		{
			get
			{
				return this.m_TuanGouAmount;
			}
			set
			{
				this.m_TuanGouAmount = value;
			}
		}

		/// <summary>
		/// Written by the CouponAmount setter, as the amount formatted to two decimals with a "￥"
		/// prefix, or empty.
		/// </summary>
		public string DisplayCreditAmount
		{
			get
			{
				return this.m_DisplayCreditAmount;
			}
			set
			{
				this.m_DisplayCreditAmount = value;
				base.RaisePropertyChanged("DisplayCreditAmount");
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.MemberCardNumDto> CardNumList
		{
			get
			{
				return this.m_CardNumList;
			}
			set
			{
				this.m_CardNumList = value;
				base.RaisePropertyChanged<System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.MemberCardNumDto>>(() => this.CardNumList);
			}
		}

		public virtual string PrintPT
		{
			get
			{
				return this.m_PrintPT;
			}
			set
			{
				this.m_PrintPT = value;
				base.RaisePropertyChanged("PrintPT");
			}
		}

		public virtual string ShoePrintPT
		{
			get
			{
				return this.m_ShoePrintPT;
			}
			set
			{
				this.m_ShoePrintPT = value;
				base.RaisePropertyChanged("ShoePrintPT");
			}
		}

		public int VipMemberCouponsCount
		{
			get
			{
				return this.m_VipMemberCouponsCount;
			}
			set
			{
				this.m_VipMemberCouponsCount = value;
				base.RaisePropertyChanged("VipMemberCouponsCount");
			}
		}

		/// <summary>
		/// Setting VipMemberCouponsCount does not change this visibility, so the two must be
		/// assigned separately.
		/// </summary>
		public System.Windows.Visibility VipMemberCouponsCountVisibility
		{
			get
			{
				return this.m_VipMemberCouponsCountVisibility;
			}
			set
			{
				this.m_VipMemberCouponsCountVisibility = value;
				base.RaisePropertyChanged("VipMemberCouponsCountVisibility");
			}
		}

		public decimal VipMemberCouponsAmt
		{
			get
			{
				return this.m_VipMemberCouponsAmt;
			}
			// Zero leaves DisplayVipMemberCouponsAmt unchanged, so earlier text stays on screen. A
			// value of 12.5 shows as "￥12.50".
			set
			{
				this.m_VipMemberCouponsAmt = value;
				if (value != 0m)
				{
					// A negative amount is shown too. For example, -5 gives "￥-5.00".
					this.DisplayVipMemberCouponsAmt = "￥" + value.ToString("#0.00");
				}
				base.RaisePropertyChanged("VipMemberCouponsAmt");
			}
		}

		public decimal GiftCertificateAmt
		{
			get
			{
				return this.m_GiftCertificateAmt;
			}
			set
			{
				this.m_GiftCertificateAmt = value;
				base.RaisePropertyChanged("GiftCertificateAmt");
			}
		}

		public string GiftCertificateFno
		{
			get
			{
				return this.m_GiftCertificateFno;
			}
			set
			{
				this.m_GiftCertificateFno = value;
				base.RaisePropertyChanged("GiftCertificateFno");
			}
		}

		public bool VipRestrictionVipPay
		{
			get
			{
				return this.m_VipRestrictionVipPay;
			}
			set
			{
				this.m_VipRestrictionVipPay = value;
				base.RaisePropertyChanged("VipRestrictionVipPay");
			}
		}

		public bool GiftCertificateVipPay
		{
			get
			{
				return this.m_GiftCertificateVipPay;
			}
			set
			{
				this.m_GiftCertificateVipPay = value;
				base.RaisePropertyChanged("GiftCertificateVipPay");
			}
		}

		public string DisplayVipMemberCouponsAmt
		{
			get
			{
				return this.m_DisplayVipMemberCouponsAmt;
			}
			set
			{
				this.m_DisplayVipMemberCouponsAmt = value;
				base.RaisePropertyChanged("DisplayVipMemberCouponsAmt");
			}
		}

		public string VipMemberCouponsfno
		{
			get
			{
				return this.m_VipMemberCouponsfno;
			}
			set
			{
				this.m_VipMemberCouponsfno = value;
				base.RaisePropertyChanged("VipMemberCouponsfno");
			}
		}

		/// <summary>
		/// Starts true through the initializer. As an auto-property, changing it raises no
		/// notification.
		/// </summary>
		public bool isRoomStay
		{
			get;
			set;
		} = true;

		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.DepositInfo> DepositList
		{
			get
			{
				return this.m_DepositList;
			}
			set
			{
				this.m_DepositList = value;
				base.RaisePropertyChanged("DepositList");
			}
		}

		/// <summary>
		/// Starts null, unlike DepositList, which starts as an empty collection. Code that adds to
		/// it must assign a collection first.
		/// </summary>
		public System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.DepositInfo> AlreadyDepositList
		{
			get
			{
				return this.m_AlreadyDepositList;
			}
			set
			{
				this.m_AlreadyDepositList = value;
				base.RaisePropertyChanged("AlreadyDepositList");
			}
		}

		public bool IsDefault
		{
			get
			{
				return this.m_IsDefault;
			}
			set
			{
				this.m_IsDefault = value;
				base.RaisePropertyChanged("IsDefault");
			}
		}

		public System.Collections.Generic.List<Models.DtoModels.VipGiftCertificateDto> vipGiftCertificateDtoList
		{
			get
			{
				return this.m_vipGiftCertificateDtoList;
			}
			set
			{
				this.m_vipGiftCertificateDtoList = value;
				base.RaisePropertyChanged("vipGiftCertificateDtoList");
			}
		}

		/// <summary>
		/// These service objects are field initializers, so each view model gets its own instances.
		/// They are created before the constructor body runs, so GetMember and Load can already use
		/// them.
		/// </summary>
		private ComBusinessLayer.IBaseBusiness.IPayBusiness payBusiness = new ComBusinessLayer.BaseBusiness.PayBusiness();

		private ComBusinessLayer.IBaseBusiness.IDiscountBusiness discountBusiness = new ComBusinessLayer.BaseBusiness.DiscountBusiness();

		private ComBusinessLayer.IBaseBusiness.IMemberBusiness memberBusiness = new ComBusinessLayer.BaseBusiness.MemberBusiness();

		private ComBusinessLayer.IBaseBusiness.IParamBusiness paramBusiness = new ComBusinessLayer.BaseBusiness.ParamBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiMemberBusiness apiMemberBusiness = new ComBusinessLayer.WebApiBusiness.ApiMemberBusiness();

		private ComBusinessLayer.IBaseBusiness.ITechnicianBusiness technicianBusiness = new ComBusinessLayer.BaseBusiness.TechnicianBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiOrderBusiness orderBusiness = new ComBusinessLayer.WebApiBusiness.ApiOrderBusiness();

		private ComBusinessLayer.IBaseBusiness.IOrderBusiness localorderBusiness = new ComBusinessLayer.BaseBusiness.OrderBusiness();

		private ComBusinessLayer.IBaseBusiness.IHandBusiness handBusiness = new ComBusinessLayer.BaseBusiness.HandBusiness();

		private ComBusinessLayer.IBaseBusiness.IShortCutKeyBusiness keyBusiness = new ComBusinessLayer.BaseBusiness.ShortCutKeyBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiPromotionBusiness apiPromotionBusiness = new ComBusinessLayer.WebApiBusiness.ApiPromotionBusiness();

		private ComBusinessLayer.IBaseBusiness.IStoreBusiness storeBusiness = new ComBusinessLayer.BaseBusiness.StoreBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiDouYinPayBusiness apiDouYinPayBusiness = new ComBusinessLayer.WebApiBusiness.ApiDouYinPayBusiness();

		private ComBusinessLayer.IWebApiBusiness.IJKCardMemberBusiness jKCardMemberBusiness = new ComBusinessLayer.WebApiBusiness.JKCardMemberBusiness();

		private ComBusinessLayer.IBaseBusiness.IPrnModelBusiness prnModelBusiness = new ComBusinessLayer.BaseBusiness.PrnModelBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiHandCardBusiness apiHandCardBusiness = new ComBusinessLayer.WebApiBusiness.ApiHandCardBusiness();

		private ComBusinessLayer.IWebApiBusiness.IApiRoomBusiness apiRoomBusiness = new ComBusinessLayer.WebApiBusiness.ApiRoomBusiness();

		private ComBusinessLayer.IBaseBusiness.IRoomBusines roomBusines = new ComBusinessLayer.BaseBusiness.RoomBusines();

		private ComBusinessLayer.IBaseBusiness.IICCardBusiness _ICCarderBusiness = new ComBusinessLayer.BaseBusiness.ICCardBusiness();

		/// <summary>
		/// isAggregate is optional and defaults to false. The room lines are copied into this view
		/// model, while RoomList keeps the caller's room object.
		/// </summary>
		public PayViewModel(Models.DtoModels.t_vip_infoDto vipinfo, Models.DtoModels.t_room_infoDto roomInfo, System.Func<string, int, Models.DtoModels.t_room_infoDto> getRoomInfoAction, bool HandCardIsChecked, bool isAggregate = false)
		{
			// roomInfo is read here and again for vipno, so the constructor requires a non-null
			// room. Only its RoomDetailsList may be null, in which case no room, lines or cards
			// are added.
			this.roomids = roomInfo.roomid;
			// The member from vipinfo is stored first, so MemberNameVisibility is set at once.
			// GetMember runs later only when roomInfo.vipno is not blank.
			this.Member = vipinfo;
			this._isAggregate = isAggregate;
			this.handCardIsChecked = HandCardIsChecked;
			if (roomInfo != null && roomInfo.RoomDetailsList != null)
			{
				// RoomList holds the caller's room object itself, not a clone. Only the detail
				// lines below are cloned.
				this.RoomList.Add(roomInfo);
				// Only lines that are both selected and unpaid (PayStatus 0) are taken. Each is
				// deep-cloned, so discounts and edits made on this screen leave the caller's room
				// lines as they were. Assigning through the property also fills Count and both
				// totals.
				this.RoomDetailsList = VelmeVel.ViewModelHelper.BaseHelper.ToObservableCollection<Models.DtoModels.RoomDetailsDto>(from i in roomInfo.RoomDetailsList.Where((Models.DtoModels.RoomDetailsDto i) => i.IsSelected && i.PayStatus == 0)
				select SeviceLayer.ObjectCopierExtensions.DeepClone<Models.DtoModels.RoomDetailsDto>(i));
				// Logs the same sum of ActualPrice that the RoomDetailsList setter has just stored
				// in ActualPrice.
				SeviceLayer.Log4NetService.NotesToFile("订单金额:" + this.RoomDetailsList.Sum((Models.DtoModels.RoomDetailsDto i) => i.ActualPrice).ToString());
				// This keeps the caller's full list by reference, including paid and unselected
				// lines, unlike the filtered copies in RoomDetailsList.
				this.roomDetailsDtos = roomInfo.RoomDetailsList;
				this.roominfo = roomInfo;
				// Each wristband card on the lines is gathered once, keyed by handcardid. A card
				// shared by several lines is listed once, and lines with a blank handcardid are
				// skipped.
				if (ComBusinessLayer.BaseBusiness.CommBusiness.OperationMode == "1")
				{
					foreach (Models.DtoModels.RoomDetailsDto roomDetailsDto in this.RoomDetailsList)
					{
						if (!string.IsNullOrWhiteSpace(roomDetailsDto.handcardid) && roomDetailsDto.PayStatus != 1 && !this.HandCardList.Any((Models.DtoModels.t_handcard_infoDto i) => i.handcardid == roomDetailsDto.handcardid))
						{
							// The new entry copies only the id and number from the first line that
							// carries the card. A later line with the same id but a different
							// handcardno adds nothing.
							this.HandCardList.Add(new Models.DtoModels.t_handcard_infoDto
							{
								handcardid = roomDetailsDto.handcardid,
								handcardno = roomDetailsDto.handcardno
							});
						}
					}
				}
			}
			// This is set before GetMember and Load, so both can already use the delegate.
			this._getRoomInfoAction = getRoomInfoAction;
			// A blank vipno skips the lookup, and the member stays as the vipinfo passed in.
			if (!string.IsNullOrWhiteSpace(roomInfo.vipno))
			{
				this.GetMember(roomInfo.vipno, false, false);
			}
			// Load runs last, after the member, room lines, cards and _getRoomInfoAction are in
			// place.
			this.Load();
		}

		/// <summary>
		/// Defaults to false. Until it is set to true, every SelectDiscountBillid assignment calls
		/// UpdateOrderDetails. Changing it raises no notification.
		/// </summary>
		public bool isload
		{
			get;
			set;
		}

		/// <summary>
		/// Starts null, and as an auto-property it raises no change notification when replaced.
		/// </summary>
		public Models.DtoModels.t_sale_masterDto saleMaster
		{
			get;
			set;
		}

		/// <summary>
		/// Each read of a command property builds a new command instance.
		/// </summary>
		public System.Windows.Input.ICommand DeleteCommand
		{
			get
			{
				// A binding usually reads the property once, so each bound control keeps its own
				// instance. No CanExecute predicate is given, so RelayCommand reports every
				// command as always executable.
				return new GalaSoft.MvvmLight.Command.RelayCommand<string>(new System.Action<string>(this.ActionDeleteCommand));
			}
		}

		public System.Windows.Input.ICommand DeleteHandCardCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand<string>(new System.Action<string>(this.ActionDeleteHandCardCommand));
			}
		}

		public System.Windows.Input.ICommand SearchCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionSearchCommand));
			}
		}

		public System.Windows.Input.ICommand SearchHandCardCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionSearchHandCardCommand));
			}
		}

		public System.Windows.Input.ICommand CheckOutCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionCheckOutCommand));
			}
		}

		public System.Windows.Input.ICommand PrintClickCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionPrintClickCommand));
			}
		}

		public System.Windows.Input.ICommand ShoePrintClickCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionShoePrintClickCommand));
			}
		}

		public System.Windows.Input.ICommand CreditCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionCreditCommand));
			}
		}

		public System.Windows.Input.ICommand CloseCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionCloseCommand));
			}
		}

		public System.Windows.Input.ICommand PayCommand
		{
			get
			{
				// The generic form passes the binding's CommandParameter through as a string.
				return new GalaSoft.MvvmLight.Command.RelayCommand<string>(new System.Action<string>(this.ActionPayCommand));
			}
		}

		public System.Windows.Input.ICommand MaLingCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMaLingCommand));
			}
		}

		public System.Windows.Input.ICommand PrePrintCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionPrePrintCommand));
			}
		}

		public System.Windows.Input.ICommand MemberOperCardCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMemberOperCardCommand));
			}
		}

		public System.Windows.Input.ICommand MemberRechargeCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMemberRechargeCommand));
			}
		}

		public System.Windows.Input.ICommand MemberSearchCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMemberSearchCommand));
			}
		}

		public System.Windows.Input.ICommand CardNumSaleCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionCardNumSaleCommand));
			}
		}

		public System.Windows.Input.ICommand CCDDCommand
		{
			get
			{
				// The property name and the handler differ: this command runs
				// ActionUpLoadOrderCommand.
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionUpLoadOrderCommand));
			}
		}

		public System.Windows.Input.ICommand MemberCouponsCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMemberCouponsCommand));
			}
		}

		public System.Windows.Input.ICommand MemberFaceDetectCommand
		{
			get
			{
				return new GalaSoft.MvvmLight.Command.RelayCommand(new System.Action(this.ActionMemberFaceDetectCommand));
			}
		}

		/// <summary>
		/// Starts null until assigned from outside, so invoking it directly while it is unset
		/// throws a NullReferenceException.
		/// </summary>
		public System.Action FocusAction
		{
			get;
			set;
		}
	}
}
