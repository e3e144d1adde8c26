/*
 * Shows the combo list given to the constructor and, on confirmation, only runs the base class's
 * OK close action; it makes no choice or payment itself.
 */
using VelmeVel.ViewModelHelper;
using GalaSoft.MvvmLight.Command;
using Models;
using SeviceLayer;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.PayFolder
{
    /// <summary>
    /// 预约金付款
    /// </summary>
    public class PayComboViewModel : BaseViewModel
    {
        private ObservableCollection<Models.DtoModels.HXComboDto> m_HXComboList;

        public ObservableCollection<Models.DtoModels.HXComboDto> HXComboList
        {
            get { return m_HXComboList; }
            set { m_HXComboList = value; RaisePropertyChanged("HXComboList"); }
        }

        #region kecheng 构造函数
        /// <summary>
        /// kecheng 构造函数
        /// </summary>
        /// <param name="hXComboList"></param>
        public PayComboViewModel(List<Models.DtoModels.HXComboDto> hXComboList)
        {
            HXComboList = ViewModelHelper.BaseHelper.ToObservableCollection(hXComboList);
        }
        #endregion

        #region Command
        public ICommand OKCommand
        {
            get
            {
                // Each read returns a new RelayCommand without a CanExecute check, so the command
                // is never disabled.
                return new RelayCommand(ActionOkCommand);
            }
        }
        #endregion

        #region HelperMethod
        /// <summary>
        /// 支付命令（KeCheng）
        /// </summary>
        private void ActionOkCommand()
        {
            // Confirming does nothing but close with the OK action; HXComboList is left as it was.
            this._OkcloseAction();
        }
        #endregion
    }
}
