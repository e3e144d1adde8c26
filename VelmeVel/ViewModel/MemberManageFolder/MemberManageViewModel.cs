/*
 * Two WPF view models for member dialogs. MemberPayViewModel approves a payment or signed bill.
 * The cashier enters either the member's password or an SMS code fetched through the member web
 * API. OK passes only after that credential checks out and, for payid "02", the balance covers the
 * amount. MemberPointExchangeViewModel loads the member's exchangeable gifts once, filters them by
 * the selected gift type, keeps Point equal to the item's per-unit points times Qty, and posts the
 * exchange with a bill number fetched up front. Both report problems through CMessageBox and
 * return early.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using VelmeVel.ViewModelHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ComBusinessLayer.IBaseBusiness;
using System.Collections.ObjectModel;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    /// <summary>
    /// Holds the amount, cached member and payid passed in by the caller; the payid sets both the
    /// window title and whether the balance check runs.
    /// </summary>
    public class MemberPayViewModel : BaseViewModel
    {
        private decimal m_ReceivableAmount;
        public decimal ReceivableAmount
        {
            get { return m_ReceivableAmount; }
            set { m_ReceivableAmount = value; this.RaisePropertyChanged("ReceivableAmount"); }
        }
        private string m_MemberInfo;
        public string MemberInfo
        {
            get { return m_MemberInfo; }
            set { m_MemberInfo = value; this.RaisePropertyChanged("MemberInfo"); }
        }
        private string m_MemberPwd = string.Empty;
        public string MemberPwd
        {
            get { return m_MemberPwd; }
            set
            {
                m_MemberPwd = value;
                // Password and code are mutually exclusive: a non-blank value in either setter
                // blanks the other. The blanking write passes an empty string, so the other
                // setter's guard stops there and the two setters never bounce back and forth.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    YZMText = "";
                }
                this.RaisePropertyChanged("MemberPwd");
            }
        }
        private string m_YZMText;

        public string YZMText
        {
            get { return m_YZMText; }
            set
            {
                m_YZMText = value;
                // Mirror of the MemberPwd setter, so whichever credential was typed last is the
                // one ActionOkCommand checks.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    MemberPwd = "";
                }
                this.RaisePropertyChanged("YZMText");
            }
        }
        /// <summary>
        /// Label of the get-code button; it shows the countdown while IsEnabled is false.
        /// </summary>
        private string m_YZMContent;
        public string YZMContent
        {
            get { return m_YZMContent; }
            set { m_YZMContent = value; this.RaisePropertyChanged("YZMContent"); }
        }

        private bool m_IsEnabled = true;

        public bool IsEnabled
        {
            get { return m_IsEnabled; }
            set { m_IsEnabled = value; this.RaisePropertyChanged("IsEnabled"); }
        }
        /// <summary>
        /// Seconds left in the countdown; set to 60 by the constructor and again when the timer
        /// finishes.
        /// </summary>
        public int clock { get; set; }

        #region Command
        /// <summary>
        /// 确定按钮
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            // A new command object is built on every read of this property.
            get { return new GalaSoft.MvvmLight.Command.RelayCommand(new Action(ActionOkCommand), false); }
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        public System.Windows.Input.ICommand GetCodeCommand
        {
            get { return new GalaSoft.MvvmLight.Command.RelayCommand(new Action(ActionGetCodeCommand), false); }
        }

        #endregion
        private ComBusinessLayer.IWebApiBusiness.IApiMemberBusiness apiMemberBusiness = new ComBusinessLayer.WebApiBusiness.ApiMemberBusiness();    //验证码

        private t_vip_infoDto _member;   //缓存会员信息
        private string code;
        private string _payid;
        /// <summary>
        /// member must not be null, since its mobile and name are read immediately.
        /// </summary>
        public MemberPayViewModel(t_vip_infoDto member,decimal receivableAmount,string payid)
        {
            this._member = member;
            this.ReceivableAmount = receivableAmount;
            this.MemberInfo =member.mobile + "(" + member.name+")";
            this._payid = payid;
            // Only the exact string "02" selects the first title; any other payid gets the second.
            this.WinTitle = payid == "02" ? "会员支付" : "会员签单";
            this.clock = 60;
            this.YZMContent = "获取验证码";
        }

        private void ActionOkCommand()
        {
            //判断是否付款
            if (!string.IsNullOrWhiteSpace(YZMText))   //验证码不为空
            {
                // The server checks the entered code against the member's mobile, with the same
                // value 7 used when requesting it; a failed check ends the command here.
                BusinessResult rs = apiMemberBusiness.AuthMsmCode(this._member.mobile, this.YZMText, 7);
                if (!rs.Success)
                {
                    CMessageBox.Show("验证码错误,请重新输入");
                    return;
                }
            }
            else if(this.MemberPwd!=this._member.password)   //密码错误
            {
                // Reached only when the code box is blank; the typed password must equal the
                // cached member's password exactly.
                CMessageBox.Show("密码错误,请重新输入");
                return;
            }
            // The balance check applies only to payid "02": with ReceivableAmount 150 and nowmoney
            // 120 the command stops, while for other payids any amount passes.
            if (_payid == "02" && this.ReceivableAmount > this._member.nowmoney)
            {
                CMessageBox.Show("当前会员余额不足");
                return;
            }
            // Reached only after the credential check and, where it applies, the balance check
            // have passed.
            _OkcloseAction();
        }

        /// <summary>
        /// 获取验证码
        /// </summary>
        private void ActionGetCodeCommand()
        {
            // On failure the server message is shown and the button stays enabled, so the user can
            // retry at once.
            BusinessResult rs = apiMemberBusiness.GetCode(_member.mobile, 7);
            if (rs.Success)
            {
                code = rs.Data.ToString();
            }
            else
            {
                CMessageBox.Show(rs.Message);
                return;
            }
            // The button is disabled before the countdown starts; each successful request creates
            // its own timer, and the tick handler stops the timer that raised it.
            this.IsEnabled = false;
            System.Windows.Threading.DispatcherTimer dateTimedispatcherTimer = new System.Windows.Threading.DispatcherTimer();
            dateTimedispatcherTimer.Tick += new EventHandler(DateTimedispatcherTimer_Tick);
            dateTimedispatcherTimer.Interval = new TimeSpan(0, 0, 1);
            dateTimedispatcherTimer.Start();
        }
        private void DateTimedispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Trace: the first tick turns 60 into "59S" and the sixtieth shows "0S". The next tick
            // resets clock, stops the timer, restores the label and re-enables the button, about
            // 61 seconds after the request.
            if (this.clock>0)
            {
                YZMContent = (--this.clock) + "S";
            }
            else
            {
                this.clock = 60;
                ((System.Windows.Threading.DispatcherTimer)sender).Stop();
                YZMContent = "获取验证码";
                this.IsEnabled = true;
            }
        }
    }
    /// <summary>
    /// Point-exchange dialog: gifts are loaded once into giftList, and each type selection shows
    /// the subset whose gifttype equals that type's id.
    /// </summary>
    public class MemberPointExchangeViewModel:BaseViewModel
    {
        #region Property
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set { m_Member = value; RaisePropertyChanged(() => Member); }
        }

        private int m_TabSelectedIndex;

        public int TabSelectedIndex
        {
            get { return m_TabSelectedIndex; }
            set { m_TabSelectedIndex = value; RaisePropertyChanged(() => TabSelectedIndex); }
        }


        private ObservableCollection<MemberExchangeGiftDto> m_ShowGiftList;

        public ObservableCollection<MemberExchangeGiftDto> ShowGiftList
        {
            get { return m_ShowGiftList; }
            set { m_ShowGiftList = value; RaisePropertyChanged(() => ShowGiftList); }
        }
        private MemberExchangeGiftDto m_SelectedItem;

        public MemberExchangeGiftDto SelectedItem
        {
            get { return m_SelectedItem; }
            // Setting SelectedItem recomputes Point before raising its own change, so Point always
            // matches the current item and Qty, or is 0 with no item.
            set { m_SelectedItem = value; CalcPoint(); RaisePropertyChanged(() => SelectedItem); }
        }

        private ObservableCollection<t_bi_project_typeDto> m_MemberGiftTypeList = new ObservableCollection<t_bi_project_typeDto>();
        public ObservableCollection<t_bi_project_typeDto> MemberGiftTypeList
        {
            get { return m_MemberGiftTypeList; }
            set { m_MemberGiftTypeList = value; RaisePropertyChanged(() => MemberGiftTypeList); }
        }
        private t_bi_project_typeDto m_SelectedType;

        public t_bi_project_typeDto SelectedType
        {
            get { return m_SelectedType; }
            set { m_SelectedType = value; RaisePropertyChanged(() => SelectedType); }
        }

        private int m_Qty;

        public int Qty
        {
            get { return m_Qty; }
            // Same recalculation as SelectedItem, so every quantity change updates Point.
            set { m_Qty = value; CalcPoint(); RaisePropertyChanged(() => Qty);  }
        }

        private decimal m_Point;

        public decimal Point
        {
            get { return m_Point; }
            set { m_Point = value;  RaisePropertyChanged(() => Point); }
        }
        #endregion
        public System.Windows.Input.ICommand OKCommand
        {
            get { return new GalaSoft.MvvmLight.Command.RelayCommand(new Action(ActionOKCommand), false); }
        }
        public System.Windows.Input.ICommand SelectedTypeCommand
        {
            get { return new RelayCommand<t_bi_project_typeDto>(new Action<t_bi_project_typeDto>(ActionSelectedTypeCommand), false); }
        }
        public System.Windows.Input.ICommand DecQtyCommand
        {
            get { return new RelayCommand(new Action(ActionDecQtyCommand), false); }
        }
        public System.Windows.Input.ICommand AddQtyCommand
        {
            get { return new RelayCommand(new Action(ActionAddQtyCommand), false); }
        }
        /// <summary>
        /// Full gift list from the server; all type filters run against it.
        /// </summary>
        List<MemberExchangeGiftDto> giftList = new List<MemberExchangeGiftDto>();

        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IMemberBusiness memberBusiness = new ComBusinessLayer.BaseBusiness.MemberBusiness();

        /// <summary>
        /// Fetched once per dialog and sent with the exchange request.
        /// </summary>
        private string BillNo { get; set; }
        public MemberPointExchangeViewModel(t_vip_infoDto member)
        {
            WinTitle = "积分兑换";
            Member = member;

            // A failed load is not reported; giftList keeps its empty initial list, so every type
            // then shows no gifts.
            BusinessResult rs = apiMemberBusiness.GetExchangeGiftList(member);
            if (rs.Success)
            {
                //会员赠送记录
                giftList = (List<MemberExchangeGiftDto>)rs.Data;
               
            }

            //优惠礼品种类
            MemberGiftTypeList.Add(new t_bi_project_typeDto() { id = 1, name = "项目劵" });
            MemberGiftTypeList.Add(new t_bi_project_typeDto() { id = 2, name = "商品劵" });
            MemberGiftTypeList.Add(new t_bi_project_typeDto() { id = 3, name = "余额" });
            // Type 4 is offered only when the store's chescardflag is 0; types 1 to 3 always
            // appear.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
            {
                MemberGiftTypeList.Add(new t_bi_project_typeDto() { id = 4, name = "次卡" });
            }
            // Running the filter directly means the dialog opens with the first type's first gift
            // selected and Point computed with Qty still 0.
            SelectedType = MemberGiftTypeList[0];
            ActionSelectedTypeCommand(SelectedType);

            BillNo = memberBusiness.GetMemberBillNo();       //获取单据
        }

        public void ActionOKCommand()
        {
            // Qty starts at 0, so OK fails at the quantity check until Qty is raised.
            if (SelectedItem == null)
            {
                CMessageBox.Show("请选择要兑换的项目或商品");
                return;
            }
            if (Qty <= 0)
            {
                CMessageBox.Show("兑换数量无效");
                return;
            }
            // Items with decpoint 0 or less skip both points checks.
            if (SelectedItem.decpoint > 0)
            {
                //所需积分
                decimal price = Math.Round(SelectedItem.decpoint * (decimal)Qty ,2);
                // price is the rounded cost: decpoint 12.5 and Qty 3 give 37.5, which must not
                // exceed Point.
                if (price > 0)
                {
                    if (Point < price)
                    {
                        CMessageBox.Show("所需积分不能小于" + price + "积分");
                        return;
                    }
                }
                // The member's current point balance must also cover the price, so 37.5 needs
                // nowpoint of at least 37.5.
                if (Member.nowpoint < price)
                {
                    CMessageBox.Show("会员积分不足本次兑换");
                    return;
                }
            }
        
            // Any answer other than Yes cancels without contacting the server.
            if (CMessageBox.Show("请确认积分兑换？\r\n兑换商品："+SelectedItem.giftname+"\r\n兑换数量："+Qty+"\r\n消耗积分："+Point, WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }
            //服务器记录
            BusinessResult rs = apiMemberBusiness.PointExchange(Member, SelectedItem, Qty, Point, BillNo);
            if (!rs.Success)
            {
                CMessageBox.Show(rs.Message);
                return;
            }
            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle,1);
            // Closes only after the server reports success.
            base.BaseOKClose();
        }
        public void ActionSelectedTypeCommand(t_bi_project_typeDto type)
        {
            if (type == null)
            {
                return;
            }
            int gifttype = type.id;
            // An empty result leaves SelectedItem null and Point 0. Qty is not reset, so the
            // current quantity carries over to the new type's first item.
            ShowGiftList = giftList.FindAll(c => c.gifttype== gifttype).ToObservableCollection();
            // Cleared first so that, when the filter finds nothing, the previous type's item is
            // not kept.
            SelectedItem = null;
            if (ShowGiftList.Count() > 0) {
                SelectedItem = ShowGiftList[0];
            }
        }
        private void ActionDecQtyCommand()
        {
            // Qty never goes below 0 through this command.
            if (Qty > 0)
            {
                Qty--;
            }
        }
        private void ActionAddQtyCommand()
        {
            if (SelectedItem == null)
            {
                return;
            }
         
            if (SelectedItem.decpoint > 0)
            {
                //会员总共能兑换的数量
                int maxQty = (int)(Member.nowpoint / SelectedItem.decpoint);
                // maxQty is how many whole units the point balance buys: nowpoint 100 and decpoint
                // 30 give 3, so Qty stops at 3. nowpoint 20 gives 0 and the insufficient-points
                // message.
                if (Qty < maxQty)
                {
                    Qty++;
                }
                else
                {
                    if (maxQty <= 0)
                    {
                        CMessageBox.Show("会员积分不足", 2);
                    }
                    else
                    {
                        CMessageBox.Show("兑换数量不能超过" + maxQty, 2);
                    }
                }
            }
            else {
                // Items with decpoint 0 or less have no upper limit on quantity.
                Qty++;
            }
        }
        private void CalcPoint()
        {
            if (SelectedItem == null)
            {
                Point = 0;
            }
            else
            {
                // Point is decpoint times Qty without rounding; the OK command compares it with
                // the rounded price.
                Point = SelectedItem.decpoint * Qty;
            }
        }
    }
    
}
