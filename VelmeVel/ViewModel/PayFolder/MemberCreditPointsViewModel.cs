/*
 * Converts member points to a cash deduction on the bill. The constructor asks MemberBusiness for
 * the most points and cash the member can use and for the per-bill limit, pre-fills the cash
 * amount within the limit and the amount due, and derives the points from it.
 * tagTextChangedCommand keeps the two text fields linked: an edit to the cash recomputes the
 * points, and an edit to the points recomputes the cash. The textchange flag keeps its own writes
 * from starting the handler again. On OK, checkPoint validates both values and stores them in
 * retPointAmt and retUsePoint for the caller.
 */
using Models.DtoModels;
using System;
using System.Windows;

namespace VelmeVel.ViewModel.PayFolder
{
    using VelmeVel.CommControls.CMessageBox;
    using VelmeVel.ViewModelHelper;
    using ComBusinessLayer.BaseBusiness;
    using ComBusinessLayer.IBaseBusiness;
    using GalaSoft.MvvmLight.Command;
    using Models.ClientModels;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;

    /// <summary>
    /// 结账积分抵现界面ViewModel。
    /// </summary>
    public class MemberCreditPointsViewModel : BaseViewModel
    {
        #region 属性

        private t_vip_infoDto m_Member;

        /// <summary>
        /// 会员对象
        /// </summary>
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        private ObservableCollection<RoomDetailsDto> m_RoomDetailsList;

        public ObservableCollection<RoomDetailsDto> RoomDetailsList 
        {
            get { return m_RoomDetailsList; }
            set
            {
                m_RoomDetailsList = value;
                RaisePropertyChanged("RoomDetailsList");
            }
        }

        /// <summary>
        /// Points to consume, as typed text; it is blank when the member type does not allow
        /// points.
        /// </summary>
        private string m_usePoint;

        public string usePoint        {
            get { return m_usePoint; }
            set { m_usePoint = value; RaisePropertyChanged("usePoint"); }
        }

        /// <summary>
        /// Cash amount the points cover, as typed text.
        /// </summary>
        private string m_pointAmt;

        public string pointAmt
        {
            get { return m_pointAmt; }
            set { m_pointAmt = value; RaisePropertyChanged("pointAmt"); }
        }

        

        #endregion

        #region 命令

        public System.Windows.Input.ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        public System.Windows.Input.ICommand TagTextChangedCommand
        {
            get
            {
                // A parameter of "AMT" or null means the cash box changed; any other value means
                // the points box changed.
                return new RelayCommand<object>(tagTextChangedCommand);
            }
        }

        #endregion

        #region 构造函数

        /// <summary>
        /// Set to false while the handler writes both fields, so change events raised by those
        /// writes return at once.
        /// </summary>
        private bool textchange = true;

        private IMemberBusiness memberBusiness = new MemberBusiness();
        public MemberCreditPointsViewModel(t_vip_infoDto member, ObservableCollection<RoomDetailsDto> roomDetailsList, t_vip_typeDto membertype, decimal dueinamt, decimal totalPointAmt)
        {
            Member = member;
            RoomDetailsList = roomDetailsList;
            detailList = roomDetailsList;
            typeModel = membertype;
            // As read here, ArrayData[0] is the usable points and ArrayData[1] is their cash
            // value; on failure both maxima stay 0.
            BusinessResult ret = memberBusiness.GetMemberPointAmt(Member, membertype, roomDetailsList);
            if (ret.Success)
            {
                usePoint = ret.ArrayData[0].ToString();
                pointAmt = ret.ArrayData[1].ToString();
                maxPointAmt = Convert.ToDecimal(pointAmt);
                maxUsePoint = Convert.ToDecimal(usePoint);
            }

            //获取会员当前积分限制抵现积分金额
             maxPointLimitAmt = memberBusiness.GetMemberPointLimitAmt(membertype, roomDetailsList);
            billDueinAmt = dueinamt;
            billTotalPointAmt = totalPointAmt;
            // For example, limit 50 with 30 due pre-fills "30"; limit 50 with 80 due and 20
            // already used pre-fills "30"; limit 50 with 60 already used pre-fills "0".
            if (maxPointLimitAmt > dueinamt)
            {
                pointAmt = dueinamt.ToString();
            }
            else
            {
                decimal limitamt = maxPointLimitAmt - totalPointAmt;
                if (limitamt > 0)
                {
                    pointAmt = limitamt.ToString();
                }
                else
                {
                    pointAmt = "0";
                }
            }
            // When both point settings are off, the fields are cleared and tagTextChangedCommand
            // returns before touching them.
            if (membertype.usepoints == 0 && membertype.usepointtomoney == 0)//会员类型积分使用参数未启用
            {
                pointAmt = "";
                usePoint = "";
            }
            // A null parameter takes the cash branch, so usePoint is derived from the pre-filled
            // pointAmt.
            tagTextChangedCommand(null);
        }

        #endregion

        decimal maxPointAmt = 0;
        decimal maxUsePoint = 0;

        /// <summary>
        /// Public so the caller can read the values checkPoint accepted after the dialog closes.
        /// </summary>
        public decimal retUsePoint = 0;
        public decimal retPointAmt = 0;

        decimal billDueinAmt = 0;
        decimal billTotalPointAmt = 0;
        /// <summary>
        /// Per-bill cap on cash from points, compared with this amount plus billTotalPointAmt in
        /// checkPoint.
        /// </summary>
        decimal maxPointLimitAmt = 0;

        /// <summary>
        /// The same collection as RoomDetailsList, passed to the business calls.
        /// </summary>
        ObservableCollection<RoomDetailsDto> detailList;
        t_vip_typeDto typeModel;

        private void tagTextChangedCommand(object obj)
        {
            if (!textchange)
                return;
            if (typeModel.usepoints == 0 && typeModel.usepointtomoney == 0)//会员类型积分使用参数未启用
                return;
            string pamt = "";
            string upoint = "";
            if (obj == null || obj.ToString().Equals("AMT"))
            {
                upoint = "";
                // An amount that is zero, negative or unparseable is left as typed and the points
                // field is cleared.
                pamt = pointAmt;
                decimal pamt1 = 0;
                decimal.TryParse(pointAmt, out pamt1);
                if (pamt1 > 0)
                {
                    
                    // For example, with maxPointAmt 40 and maxUsePoint 400, typing 55 is cut to
                    // "40" with "400" points.
                    if (pamt1 >= maxPointAmt)
                    {
                        pamt1 = maxPointAmt;
                        pamt = pamt1.ToString();
                        upoint = maxUsePoint.ToString();
                    }
                    else
                    {
                        // Below the maximum, the business layer converts the amount to points; if
                        // the call fails, the points field stays blank.
                        BusinessResult ret = memberBusiness.GetUsePointByMoney(Member,pamt1,detailList);
                        if (ret.Success)
                        {
                            upoint = ret.ArrayData[0].ToString();
                        }
                    }
                }
                // Turning the flag off first keeps the two writes below from running this handler
                // again.
                textchange = false;
                usePoint = upoint;
                pointAmt = pamt;
                textchange = true;
            }
            else
            {
                pamt = "";
                upoint = usePoint;
                decimal point = 0;
                decimal.TryParse(usePoint, out point);
                if (point > 0)
                {
                    // Points above the member's current balance are cut to that balance before
                    // conversion.
                    if (point > Member.nowpoint)
                        point = Member.nowpoint;
                    BusinessResult ret = memberBusiness.GetUsePointAmtByPoint(Member, point, detailList, maxPointLimitAmt);
                    if (ret.Success)
                    {
                        pamt = ret.ArrayData[0].ToString();
                        // The points returned here can differ from those typed and replace them in
                        // the field.
                        upoint = ret.ArrayData[1].ToString();
                    }
                }
                textchange = false;
                usePoint = upoint;
                pointAmt = pamt;
                textchange = true;
            }
        }

        #region 方法

        private void ActionOkCommand()
        {
            // The dialog stays open when validation fails.
            if (checkPoint() < 0)
                return;
            this._OkcloseAction();

        }

        /// <summary>
        /// 返回 -1：失败 1：成功
        /// </summary>
        /// <returns></returns>
        private int checkPoint()
        {
            // An empty or unparseable amount parses to 0 and is rejected as invalid.
            decimal.TryParse(pointAmt, out retPointAmt);
            if (retPointAmt <= 0)
            {
                CMessageBox.Show("抵现金额无效", Button: CMessageBoxButton.OK);
                return -1;
            }
            // An amount above what is due is allowed only if the user answers Yes.
            if (retPointAmt > billDueinAmt)
            {
                if (CMessageBox.Show("抵现金额【" + pointAmt + "】\r\n超过账单待收金额【" + billDueinAmt.ToString("##0.00") + "】\r\n是否继续？", Button: CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    return -1;
            }

            decimal.TryParse(usePoint, out retUsePoint);
            if (retUsePoint <= 0)
            {
                CMessageBox.Show("消耗积分无效", Button: CMessageBoxButton.OK);
                return -1;
            }
            if (retUsePoint > Member.nowpoint)
            {
                CMessageBox.Show("消耗积分不能超过当前会员积分", Button: CMessageBoxButton.OK);
                return -1;
            }
            // For example, with limit 100 and 70 already used, a deduction of 40 gives 110 and is
            // rejected.
            if (typeModel.usepointlimittype != 0)//启用限制
            {
                if (retPointAmt + billTotalPointAmt > maxPointLimitAmt)
                {
                    CMessageBox.Show("此会员分类已启用积分抵现限制\r\n本单限制最大可抵现金额[" + maxPointLimitAmt.ToString("##0.00") + "]元\r\n本单已抵现金额[" + billTotalPointAmt.ToString("##0.00") + "]元\r\n本次抵现金额[" + retPointAmt.ToString("##0.00") + "]元超出限制", Button: CMessageBoxButton.OK);
                    return -1;
                }
            }
            return 1;
        }

        #endregion
    }
}
