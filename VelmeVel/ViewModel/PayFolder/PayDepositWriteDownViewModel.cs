using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    public class PayDepositWriteDownViewModel : BaseViewModel
    {
        private ObservableCollection<DepositInfo> m_DepositInfoList;
        public ObservableCollection<DepositInfo> DepositInfoList
        {
            get { return m_DepositInfoList; }
            set { m_DepositInfoList = value; RaisePropertyChanged(() => DepositInfoList); }
        }

        private decimal m_Payamt;

        public decimal Payamt
        {
            get { return m_Payamt; }
            set { m_Payamt = value; RaisePropertyChanged(() => Payamt); }
        }

        private decimal m_Sumktamt;

        public decimal Sumktamt
        {
            get { return m_Sumktamt; }
            set { m_Sumktamt = value; RaisePropertyChanged(() => Sumktamt); }
        }

        string _hancardid;
        ComBusinessLayer.IWebApiBusiness.IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        /// <summary>
        /// "0" is the original-payment refund. The value must be one of the keys in PaywayList.
        /// </summary>
        private string m_rettype = "0";

        /// <summary>
        /// 退款方式
        /// </summary>
        public string rettype
        {
            get { return m_rettype; }
            set { m_rettype = value; RaisePropertyChanged(() => rettype); }
        }

        public System.Collections.Generic.Dictionary<string, string> PaywayList
        {
            get
            {
                return new System.Collections.Generic.Dictionary<string, string>()
                {
                    { "0", "原路返回" }
                    , { "1", "现金" }
                };
            }
        }

        #region kecheng 构造函数
        /// <summary>
        /// kecheng 构造函数
        /// </summary>
        /// <param name="depositInfoList"></param>
        /// <param name="hancardid"></param>
        /// <param name="payamt"></param>
        public PayDepositWriteDownViewModel(ObservableCollection<DepositInfo> depositInfoList
            , string hancardid, decimal payamt)
        {
            DepositInfoList = depositInfoList;
            Payamt = payamt;
            // The refund total is the sum of ktamt, for example 100 + 50 gives 150. It is worked
            // out once and does not depend on Payamt.
            Sumktamt = depositInfoList.Sum(i => i.ktamt);
            _hancardid = hancardid;

        }
        #endregion
        #region Command

        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// kecheng 支付命令
        /// </summary>
        private void ActionOkCommand()
        {
            // Each deposit is refunded separately with the same refund method, and a failure does
            // not stop the rest. A refunded deposit leaves the list, so pressing OK again sends
            // only the deposits still to refund.
            foreach (DepositInfo item in DepositInfoList.ToList())
            {
                var res = apiRoomBusiness.ReturnDeposit(this.rettype, item.billid, item.ktamt.ToString());
                if (res.Success)
                {
                    DepositInfoList.Remove(item);
                }
                else
                {
                    CMessageBox.Show(res.Message, CMessageBoxIcon.Warning);
                }
            }
            // The success message appears only when every refund succeeded. Otherwise the window
            // stays open after each failure's message.
            if (DepositInfoList.Count == 0)
            {
                CMessageBox.Show("退押金成功");
                this._OkcloseAction();
            }
        }
        #endregion
    }
}
