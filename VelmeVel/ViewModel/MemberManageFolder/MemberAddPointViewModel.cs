/*
 * Lets the user change a member's point balance by a signed amount, typed either as the change
 * itself or as the new balance, and then sends the change through the web API member service.
 * GotFocusCommand records which of the two boxes the user is editing, and TextChangedCommand fills
 * in the other box from the member's current points, so the two values stay consistent. OKCommand
 * checks the change, asks for confirmation and calls AddPoint with the bill number fetched in the
 * constructor. On success it replaces Member with the returned record and closes the window.
 */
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
using VelmeVel.CommControls.CMessageBox;
using System;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberAddPointViewModel : BaseViewModel
    {
        #region 绑定属性
        private t_vip_infoDto m_Member = new t_vip_infoDto();
        public t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                RaisePropertyChanged(() => Member);
            }
        }

        /// <summary>
        /// Signed change in points as text. Positive adds and negative subtracts. Text that
        /// decimal.TryParse cannot read counts as zero.
        /// </summary>
        private string m_addpointText = "";
        public string addpointText
        {
            get { return m_addpointText; }
            set
            {
                m_addpointText = value;
                RaisePropertyChanged(() => addpointText);
            }
        }

        private string m_newpointText = "";
        public string newpointText
        {
            get { return m_newpointText; }
            set
            {
                m_newpointText = value;
                RaisePropertyChanged(() => newpointText);
            }
        }

        private string m_remark="";
        public string remark
        {
            get { return m_remark; }
            set
            {
                m_remark = value;
                RaisePropertyChanged(() => remark);
            }
        }

        #endregion

        #region 变量

        /// <summary>
        /// Which box drives the other: "1" means addpointText sets newpointText, and "2" means the
        /// reverse. Any other value makes text changes do nothing.
        /// </summary>
        private string inputType = "1";

        /// <summary>
        /// 订单编号
        /// </summary>
        string BillNo;

        /// <summary>
        /// webapi会员接口
        /// </summary>
        IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        /// <summary>
        /// Used here only to get the bill number; the point change itself goes through
        /// apiMemberBusiness.
        /// </summary>
        IMemberBusiness memberBusiness = new MemberBusiness();

        #endregion

        #region 命令
        /// <summary>
        /// 保存按钮绑定事件
        /// </summary>
        public ICommand OKCommand
        {
            get { return new RelayCommand(ActionOKCommand); }
        }

        /// <summary>
        /// 文本改变事件
        /// </summary>
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<object>(ActionTextChangedCommand); }
        }

        /// <summary>
        /// 获取焦点事件
        /// </summary>
        public ICommand GotFocusCommand
        {
            get { return new RelayCommand<object>(ActionGotFocusCommand); }
        }
        #endregion

     

        public MemberAddPointViewModel(t_vip_infoDto member)
        {
            WinTitle = "会员积分冲减";
            this.Member = member;
            // Set only here, so a second OK attempt after a failed AddPoint sends the same bill
            // number.
            BillNo = memberBusiness.GetMemberBillNo();
        }

        private void ActionGotFocusCommand(object obj)
        {
            if (obj == null)
            {
                return;
            }
            // The view's parameter becomes the marker that ActionTextChangedCommand compares
            // against "1" and "2".
            inputType = obj.ToString();
        }

        private void ActionTextChangedCommand(object obj)
        {
            decimal addPoint = 0;
            decimal newPoint = 0;

            if (inputType == "1")
            {
                // Example: nowpoint 100 and addpointText "-30" give newpointText "70". Unreadable
                // text leaves addPoint at 0, so the current balance is shown.
                decimal.TryParse(addpointText, out addPoint);
                newPoint = Member.nowpoint + addPoint;
                newpointText = newPoint.ToString();
            }
            else if (inputType == "2")
            {
                decimal.TryParse(newpointText, out newPoint);
                // Reverse example: nowpoint 100 and newpointText "250" give addpointText "150".
                // Only the opposite box is written, so the box being typed in is left as it is.
                addPoint = newPoint - Member.nowpoint;
                addpointText = addPoint.ToString();
            }
        }

        /// <summary>
        /// 积分添加按钮
        /// </summary>
        private void ActionOKCommand()
        {
            decimal addPoint = 0;
            decimal.TryParse(addpointText , out addPoint);

            if (addPoint == decimal.Zero)
            {
                CMessageBox.Show("请输入冲减积分", CMessageBoxIcon.Warning);
                return;
            }
            // The limit applies to the size of the change, so large additions and large deductions
            // are both refused.
            if (Math.Abs(addPoint) > Constants.MaxPriceNumber)
            {
                CMessageBox.Show("输入的积分不能超过" + Constants.MaxPriceNumber.ToString(), CMessageBoxIcon.Warning);
                return;
            }
            // Zero was rejected above, so only deductions reach this branch. Taking more than the
            // current balance goes ahead only after an explicit Yes.
            if (addPoint <= decimal.Zero)
            {
                if (Math.Abs(addPoint) > Member.nowpoint)
                {
                    if (CMessageBox.Show("积分[" + Math.Abs(addPoint).ToString("#0.00") + "]超出\r\n会员当前积分["+Member.nowpoint.ToString("#0.00")+"]\r\n是否继续减少积分？", WinTitle, CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                    {
                        return ;
                    }
                }
            }

            string str = "";
            if (addPoint > decimal.Zero)
            {
                str = "确认 增加[" + addPoint.ToString() + "] 积分?";
            }
            else
            {
                str = "确认 减少[" + Math.Abs(addPoint).ToString() + "] 积分?"; 
            }
            if (CMessageBox.Show(str, "会员积分冲减" , CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
            {
                return;
            }

            BusinessResult result = apiMemberBusiness.AddPoint(Member , addPoint, remark, BillNo);
            if (!result.Success)
            {
                CMessageBox.Show(result.Message, CMessageBoxIcon.Warning);
                return;
            }
            // Data is cast to t_vip_infoDto, so the service must return the updated member record
            // on success.
            Member = (t_vip_infoDto)result.Data;

            CMessageBox.ShowOK(Constants.OperSuccessfully, WinTitle);
            // Reached only after a successful call; every earlier return leaves the window open.
            BaseOKClose();
        }
    }
}
