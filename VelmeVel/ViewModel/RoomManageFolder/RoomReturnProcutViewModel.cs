/*
 * Holds the room and product names shown in a product-return dialog, plus an editable reason that
 * starts as 不想要了; OkCommand only invokes the base close action.
 */
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomReturnProcutViewModel : BaseViewModel
    {
        /// <summary>
        /// 商品名称
        /// </summary>
        private string m_ProductName;

        /// <summary>
        /// 房间名称
        /// </summary>
        private string m_RoomName;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                RaisePropertyChanged(() => ProductName);
            }
        }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }

        /// <summary>
        /// 原因
        /// </summary>
        private string m_Cause = "不想要了";

        /// <summary>
        /// 原因
        /// </summary>
        public string Cause
        {
            get { return m_Cause; }
            set
            {
                m_Cause = value;
                RaisePropertyChanged(() => Cause);
            }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// Both names are stored exactly as given; null or empty values are not checked.
        /// </summary>
        public RoomReturnProcutViewModel(string roomName, string productName)
        {
            RoomName = roomName;
            ProductName = productName;
        }

        /// <summary>
        /// Closing does not depend on Cause, so an emptied reason still closes the dialog.
        /// </summary>
        private void ActionOkCommand()
        {
            _OkcloseAction();
        }
    }
}
