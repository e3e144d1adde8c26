/*
 * Drives a member card-opening dialog. The constructor loads the lookup lists, fills defaults on
 * Member, picks a starting type and reserves one bill number. Picking a type runs
 * ActionSelectionChangedCommand, which copies that type's balance, bonus, validity and price into
 * Member and the pay text. On OK the member fields are validated, then the payment is checked and,
 * for some pay IDs, taken through CommViewModel before apiMemberBusiness.Add saves the card; a
 * failed save returns that payment. After a successful save the chosen type becomes the stored
 * default, and receipts may be printed PrnNums times.
 */
using VelmeVel.CommControls;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MamberOpenCardViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts as an empty DTO so the constructor can write defaults into it when no member is
        /// passed in.
        /// </summary>
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set { m_Member = value; RaisePropertyChanged(() => Member); }
        }

        /// <summary>
        /// Set only by ActionSelectionChangedCommand; CheckPay compares the amount paid against its
        /// sellmoney.
        /// </summary>
        private t_vip_typeDto m_MemberType = null;
        public t_vip_typeDto MemberType
        {
            get { return m_MemberType; }
            set { m_MemberType = value; RaisePropertyChanged(() => MemberType); }
        }

        private ObservableCollection<object> m_SexList = new ObservableCollection<object>();
        public ObservableCollection<object> SexList
        {
            get { return m_SexList; }
            set { m_SexList = value; RaisePropertyChanged("SexList"); }
        }

        private ObservableCollection<object> m_WrittenFlagList = new ObservableCollection<object>();
        public ObservableCollection<object> WrittenFlagList
        {
            get { return m_WrittenFlagList; }
            set { m_WrittenFlagList = value; RaisePropertyChanged("WrittenFlagList"); }
        }

        private ObservableCollection<object> m_MemberTypeList = new ObservableCollection<object>();
        public ObservableCollection<object> MemberTypeList
        {
            get { return m_MemberTypeList; }
            set { m_MemberTypeList = value; RaisePropertyChanged("MemberTypeList"); }
        }

        private ObservableCollection<object> m_StoreList = new ObservableCollection<object>();
        public ObservableCollection<object> StoreList
        {
            get { return m_StoreList; }
            set { m_StoreList = value; RaisePropertyChanged("StoreList"); }
        }

        private ObservableCollection<object> m_PaywayList = new ObservableCollection<object>();
        public ObservableCollection<object> PaywayList
        {
            get { return m_PaywayList; }
            set { m_PaywayList = value; RaisePropertyChanged("PaywayList"); }
        }

        private ObservableCollection<t_technician_infoDto> m_UserList = new ObservableCollection<t_technician_infoDto>();
        public ObservableCollection<t_technician_infoDto> UserList
        {
            get { return m_UserList; }
            set { m_UserList = value; RaisePropertyChanged("UserList"); }
        }

        private t_technician_infoDto m_SelectUser = new t_technician_infoDto();
        public t_technician_infoDto SelectUser
        {
            get { return m_SelectUser; }
            set { m_SelectUser = value; RaisePropertyChanged("SelectUser"); }
        }

        /// <summary>
        /// "1" makes ActionOKCommand print receipts after a successful save, and any other value
        /// skips printing. The constructor overwrites this initial value from the OpenCardflag
        /// parameter.
        /// </summary>
        private string m_PrintPT = "1";
        public virtual string PrintPT
        {
            get { return m_PrintPT; }
            set { m_PrintPT = value; RaisePropertyChanged("PrintPT"); }
        }

        private int m_PrnNums = 1;
        public int PrnNums
        {
            get { return m_PrnNums; }
            // Every assignment writes the count back as the MemberOpenCardPrnNums MemoryParam.
            // This includes the assignment in the constructor, so loading the count also saves it
            // again.
            set
            {
                m_PrnNums = value;
                var sysParam = new t_bi_parameter
                {
                    code = "MemberOpenCardPrnNums",
                    sid = CommBusiness.SID,
                    spid = CommBusiness.SPID,
                    type = "MemoryParam",
                    value = value.ToString()
                };
                paramBusiness.UpdateParameter(sysParam);
                RaisePropertyChanged("PrnNums");
            }

        }

        private string m_PayAmtText = null;
        public string PayAmtText
        {
            get { return m_PayAmtText; }
            set { m_PayAmtText = value; RaisePropertyChanged(() => PayAmtText); }
        }

        private string m_PayID = null;
        public string PayID
        {
            get { return m_PayID; }
            set { m_PayID = value; RaisePropertyChanged(() => PayID); }
        }

        IMemberBusiness memberBusiness = new MemberBusiness();
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        IParamBusiness paramBusiness = new ParamBusiness();
        IStoreBusiness storeBusiness = new StoreBusiness();
        IPayBusiness payBusiness = new PayBusiness();
        IUserBusiness userBusiness = new UserBusiness();
        IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();

        /// <summary>
        /// A new RelayCommand is built each time the property is read.
        /// </summary>
        public ICommand OKCommand { get { return new RelayCommand(ActionOKCommand); } }

        /// <summary>
        /// This is the state shared across the OK flow. The type list serves selection lookups, and
        /// the payway list resolves PayID. PayAmt and Payway are filled by CheckPay and then used
        /// by Add and printing. BillNo is reserved once and reused for paying, saving and returning
        /// a payment. defaultTypeIDParam is kept so the chosen type can be written back.
        /// </summary>
        List<t_vip_typeDto> dbMemberTypeList = null;
        List<t_bi_paywayDto> dbPaywayList = null;
        List<t_technician_infoDto> dbUserList = null;
        decimal PayAmt = 0;
        t_bi_paywayDto Payway = null;
        string BillNo = null;
        t_bi_parameter defaultTypeIDParam = null;
        /// <summary>
        /// When member is null, a card number is requested on a background task and written into
        /// Member.vipno only if the call succeeds. The constructor does not wait for that task.
        /// </summary>
        public MamberOpenCardViewModel(t_vip_infoDto member = null)
        {
            WinTitle = "会员开卡";
            dbMemberTypeList = memberBusiness.QueryMemberTypeList();
            MemberTypeList = dbMemberTypeList.ToObservableCollection<object>();

            SexList = memberBusiness.GetMemberSex().ToObservableCollection<object>();
            WrittenFlagList = memberBusiness.GetMemberWrittenFlagList().ToObservableCollection<object>();

            var dbStoreList = storeBusiness.QueryStoreList();
            StoreList = dbStoreList.ToObservableCollection<object>();

            dbPaywayList = payBusiness.GetMemberPaywayList();
            PaywayList = dbPaywayList.ToObservableCollection<object>();
            // New dialogs start with the cash payway preselected.
            PayID = Constants.PAY_CASH;

            dbUserList = userBusiness.GetUserList();
            UserList = dbUserList.ToObservableCollection<t_technician_infoDto>();

            if (member != null)
            {
                this.Member = member;
            }
            else
            {
                Task.Factory.StartNew(()=> {
                    BusinessResult result = apiMemberBusiness.GenerateVipCode();
                    if (result.Success)
                    {
                        this.Member.vipno = result.Data.ToString();
                    }
                });
            }

            // These defaults are applied to a passed-in member as well, overwriting its sex and
            // password fields.
            this.Member.sex = 1;
            this.Member.password = "1";
            this.Member.passwordcheck = "1";
            // The stored default type is used if the parameter names a type in the list, and
            // otherwise the first type is used. For example, with types T1 and T2, a parameter of
            // "T2" selects T2, while "T9" or a blank value falls back to T1. The selection is then
            // applied as if the user had picked it.
            if (dbMemberTypeList != null && dbMemberTypeList.Count() > 0)
            {
                bool isSelectTypeID = false;
                defaultTypeIDParam = paramBusiness.GetParameter(CommBusiness.GetSID(), Constants.MemberIssueDefaultTypeID, "");
                if (defaultTypeIDParam != null)
                {
                    if (!string.IsNullOrWhiteSpace(defaultTypeIDParam.value))
                    {
                        var findType = dbMemberTypeList.FirstOrDefault(c => c.typeid == defaultTypeIDParam.value);
                        if (findType != null)
                        {
                            this.Member.typeid = findType.typeid;
                            isSelectTypeID = true;
                        }
                    }
                }
                if (!isSelectTypeID)
                {
                    this.Member.typeid = dbMemberTypeList[0].typeid;
                }
                ActionSelectionChangedCommand();
            }
            this.Member.bsid = CommBusiness.SID;
            
            //分配BillNo
            BillNo = memberBusiness.GetMemberBillNo();

            var param_PrintPT = paramBusiness.GetParameter("OpenCardflag");
            // A blank OpenCardflag parameter means printing is on.
            PrintPT = string.IsNullOrWhiteSpace(param_PrintPT) ? "1" : param_PrintPT;

            var param_PrnNums = paramBusiness.GetParameter("MemberOpenCardPrnNums");
            // "0" or a blank value gives one copy. Any other value goes through int.Parse, which
            // throws on non-numeric text. Both branches pass through the PrnNums setter and so
            // save the value.
            if (param_PrnNums == "0" || string.IsNullOrWhiteSpace(param_PrnNums))
            {
                PrnNums = 1;
            }
            else
            {
                PrnNums = int.Parse(param_PrnNums);
            }           
        }

        /// <summary>
        /// Shows a message and returns -1 at the first rule that fails, or returns 1 when all pass.
        /// The checks run in this order: type chosen and still valid, card number, name, mobile
        /// number, passwords, then validity flag.
        /// </summary>
        private int CheckMemberPreSave()
        {
            if (string.IsNullOrWhiteSpace(this.Member.typeid))
            {
                CMessageBox.CMessageBox.Show(Constants.MemberTypeSelectWarning);
                return -1;
            }

            var chkType = memberBusiness.QueryVipType(this.Member.typeid);
            if (chkType == null)
            {
                CMessageBox.CMessageBox.Show(Constants.MemberTypeInvalidWarning);
                return -1;
            }

            // The card number is optional. When given, it is trimmed and all spaces are removed
            // before the length and duplicate checks, so " 12 34 " becomes "1234".
            if (!string.IsNullOrWhiteSpace(this.Member.vipno))
            {
                this.Member.vipno = this.Member.vipno.Trim();
                this.Member.vipno = this.Member.vipno.Replace(" ", "");
                if (this.Member.vipno.Length > 20)
                {
                    CMessageBox.CMessageBox.Show("会员卡号长度不能超过20位");
                    return -1;
                }
                var list = memberBusiness.CheckDupMemberByVipNo(this.Member.vipno);
                // Records sharing this vipid are ignored, so a member being re-saved does not
                // clash with itself.
                if (list != null && list.FirstOrDefault(c => c.vipid != this.Member.vipid) != null)
                {
                    CMessageBox.CMessageBox.Show("此会员卡号[" + this.Member.vipno + "]已被使用");
                    return -1;
                }
            }

            if (string.IsNullOrWhiteSpace(this.Member.name))
            {
                CMessageBox.CMessageBox.Show(Constants.MemberNameInvalidWarning);
                return -1;
            }

            if (this.Member.name.Length > 30)
            {
                CMessageBox.CMessageBox.Show("会员名称长度不能超过30位");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(this.Member.mobile))
            {
                CMessageBox.CMessageBox.Show(Constants.MemberMobileInvalidWarning);
                return -1;
            }

            if (this.Member.mobile.Length > 15)
            {
                CMessageBox.CMessageBox.Show("手机号码长度不能超过15位");
                return -1;
            }


            // A vipEqualPhone of "2" skips the mobile duplicate check entirely. "3" makes a
            // duplicate block the save, and any other value only warns and lets the save continue.
            if (CommBusiness.systemParam.vipEqualPhone != "2")
            {
                var list = memberBusiness.CheckDupMemberByMobile(this.Member.mobile);
                if (list != null && list.FirstOrDefault(c => c.vipid != this.Member.vipid) != null)
                {
                    CMessageBox.CMessageBox.Show("此手机号码[" + this.Member.mobile + "]已被使用");
                    if (CommBusiness.systemParam.vipEqualPhone == "3")
                    {
                        return -1;
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(this.Member.password))
            {
                CMessageBox.CMessageBox.Show("请输入会员密码");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(this.Member.passwordcheck))
            {
                CMessageBox.CMessageBox.Show("请输入确认密码");
                return -1;
            }

            if (!string.IsNullOrWhiteSpace(this.Member.password) || !string.IsNullOrWhiteSpace(this.Member.passwordcheck))
            {
                if (!Member.password.Equals(Member.passwordcheck))
                {
                    CMessageBox.CMessageBox.Show("确认密码输入有误，请重新输入");
                    // Clearing the confirmation forces the user to type it again.
                    this.Member.passwordcheck = "";
                    return -1;
                }
            }

            // Any real date, including one the user picked for a type without validity, forces
            // validflag to 1.
            if (this.Member.validdate != null && this.Member.validdate.HasValue && this.Member.validdate.GetValueOrDefault() != default(DateTime))
            {
                this.Member.validflag = 1;
            }

            return 1;
        }

        /// <summary>
        /// Parses PayAmtText into the PayAmt field, and text that does not parse leaves 0. With a
        /// sellmoney of 100, "99.5" is rejected and "100" passes. All checks run before FinalyPay,
        /// so no money is taken for an invalid amount or payway.
        /// </summary>
        private int CheckPay()
        {
            decimal.TryParse(this.PayAmtText, out this.PayAmt);

            if (PayAmt < MemberType.sellmoney)
            {
                CMessageBox.CMessageBox.Show("请输入正确的付款金额[" + MemberType.sellmoney.ToString("0.00") + "]");
                return -1;
            }

            if (string.IsNullOrWhiteSpace(PayID))
            {
                CMessageBox.CMessageBox.Show("请选择付款方式");
                return -1;
            }
            else
            {
                Payway = dbPaywayList.FirstOrDefault(c => c.payid == PayID);
                if (Payway == null)
                {
                    CMessageBox.CMessageBox.Show("付款方式无效");
                    return -1;
                }
            }

            if (PayAmt > Constants.MaxPriceNumber)
            {
                CMessageBox.CMessageBox.Show("实收金额不能超过" + Constants.MaxPriceNumber.ToString());
                return -1;
            }

            if (FinalyPay() < 0) return -1;

            return 1;
        }

        /// <summary>
        /// PayID "02" goes through CommMemberPay, and "03", "04" and "13" go through CommWechatPay.
        /// Other pay IDs take no step here and return 1.
        /// </summary>
        private int FinalyPay()
        {
            if (PayID == "02")
            {
                if (!CommViewModel.CommMemberPay(Payway, PayAmt, BillNo))
                {
                    return -1;
                }
            }
            else if (PayID == "03" || PayID == "04" || PayID == "13")
            {
                if(!CommViewModel.CommWechatPay(Payway, PayAmt, BillNo))
                {
                    return -1;
                }
                // If the first payway recorded by the last payment has a different payid, Payway
                // is replaced by the matching entry, so the save and the receipt carry that payid.
                if (CommViewModel.LastCommPaySalePaywayList != null && CommViewModel.LastCommPaySalePaywayList[0].payid != Payway.payid)
                {
                    Payway = dbPaywayList.FirstOrDefault(c => c.payid == CommViewModel.LastCommPaySalePaywayList[0].payid);
                }
            }

            return 1;
        }

        private void ActionOKCommand()
        {
            // The clerk id is taken from the selected user before validation. findUser below is
            // null when no loaded user has that id.
            this.Member.jscardid = SelectUser?.userid;

            if (CheckMemberPreSave() < 0) return;
            if (CheckPay() < 0) return;

            var findUser = dbUserList.FirstOrDefault(c => c.userid == this.Member.jscardid);

            // Uses the same BillNo that the payment step was charged under.
            var resutl = apiMemberBusiness.Add(this.Member, MemberType, Payway, findUser, PayAmt, BillNo);
            if (!resutl.Success)
            {
                CMessageBox.CMessageBox.Show(resutl.Message);
                // The payment CheckPay took goes back the way it came.
                if (PayID == "02" || PayID == "03" || PayID == "04" || PayID == "13")
                    CommViewModel.CommReturnPay(BillNo);
                return;
            }

            // Member is replaced by the saved record, so the receipt prints the stored data.
            this.Member = resutl.Data as t_vip_infoDto;
            // The default type is saved only when that parameter existed at construction, so the
            // next dialog preselects this type.
            if (defaultTypeIDParam != null)
            {
                defaultTypeIDParam.value = Member.typeid;
                paramBusiness.UpdateParameter(defaultTypeIDParam);
            }

            CMessageBox.CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            //打印
            if(PrintPT == "1")
            {
                PrnSendModelDto sendModel = new PrnSendModelDto
                {
                    PrnTicketNums = 1,
                    TicketRePrint = false
                };
                // Each call prints one ticket, so a PrnNums of 2 produces two receipts before the
                // window closes.
                for (int i = 0; i < PrnNums; i++)
                {
                    prnModelBusiness.PrnOpenVipMemberTickInfo(this.Member, Payway.name, PayAmt.ToString("#0.00"), CommBusiness.sysPrnParam, sendModel);
                }
            }           
            BaseOKClose();
        }

        public ICommand SelectionChangedCommand { get { return new RelayCommand(ActionSelectionChangedCommand); } }

        /// <summary>
        /// Applies the selected type. Validity comes from the type when validityflag is nonzero and
        /// is cleared otherwise. Example: nowmoney 120 and sellmoney 100 give givemoney 20 and pay
        /// text "100.00". When nowmoney is not above sellmoney, givemoney is set to 0.
        /// </summary>
        private void ActionSelectionChangedCommand()
        {
            if (this.Member == null) return;

            var typeItem = dbMemberTypeList.FirstOrDefault(c => c.typeid == Member.typeid);
            if (typeItem != null)
            {
                if (typeItem.validityflag != 0)
                {
                    this.Member.validflag = 1;
                    this.Member.validdate = memberBusiness.GetVipTypeValidDate(typeItem);
                }
                else
                {
                    this.Member.validflag = 0;
                    this.Member.validdate = null;
                }
                this.Member.nowmoney = typeItem.nowmoney;
                this.Member.typename = typeItem.name;

                if ((typeItem.nowmoney - typeItem.sellmoney) > 0)
                {
                    this.Member.givemoney = typeItem.nowmoney - typeItem.sellmoney;
                }
                else
                {
                    this.Member.givemoney = 0;
                }

                this.PayAmtText = typeItem.sellmoney.ToString("#0.00");
            }
            // Assigned even when no type matched, so an unknown typeid leaves MemberType null.
            MemberType = typeItem;
        }

        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand); }
        }

        /// <summary>
        /// Saves the current PrintPT as the OpenCardflag MemoryParam, which the constructor reads
        /// back in the next dialog.
        /// </summary>
        private void ActionPrintClickCommand()
        {
            var item = new t_bi_parameter()
            {
                code = "OpenCardflag",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = PrintPT
            };
            paramBusiness.UpdateParameter(item);
        }
    }
}
