/*
 * Shared base for the WPF view models. Its constructor reads store and pay settings from
 * CommBusiness once and turns them into Visibility properties, and each setter raises a change
 * notification for bindings. The close, confirm-close and focus delegates stored on the model are
 * run later on the UI dispatcher by the Base* methods. BaseClose and BaseOKClose first record the
 * outcome in winDialogResult, which CommViewModel reads back from a dialog's DataContext after
 * ShowDialog returns.
 */
using VelmeVel.View;
using VelmeVel.View.PayFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using Models.ClientModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace VelmeVel.ViewModel
{
    public class BaseViewModel : ViewModelBase
    {
        private string m_WinTitle;
        public string WinTitle
        {
            get { return m_WinTitle; }
            set
            {
                m_WinTitle = value;
                RaisePropertyChanged(() => WinTitle);
            }
        }
        private Visibility m_basePayPlugInSetupVisibility;
        public Visibility basePayPlugInSetupVisibility
        {
            get { return m_basePayPlugInSetupVisibility; }
            set
            {
                m_basePayPlugInSetupVisibility = value;
                RaisePropertyChanged("basePayPlugInSetupVisibility");
            }
        }
        //关闭委托句柄
        public Action _closeAction { get; set; }
        //获取焦点委托句柄
        public Action _focusAction { get; set; }
        //确认关闭委托句柄
        public Action _OkcloseAction { get; set; }

        public Window OwnerWindow { get; set; }
        /// <summary>
        /// 返回的结果
        /// </summary>
        public bool winDialogResult = false;

        private Visibility m_RoomModeVisibility;
        private Visibility m_HandModeVisibility;
        private Visibility m_RoomAndHandModeVisibility;
        private Visibility m_ChessAndcardRoomVisibilitity;

        /// <summary>
        /// 包间模式下的按钮显示状态
        /// </summary>
        public Visibility RoomModeVisibility
        {
            get { return m_RoomModeVisibility; }
            set { m_RoomModeVisibility = value; RaisePropertyChanged(() => RoomModeVisibility); }
        }
        /// <summary>
        /// 手牌模式下的按钮显示状态
        /// </summary>
        public Visibility HandModeVisibility
        {
            get { return m_HandModeVisibility; }
            set { m_HandModeVisibility = value; RaisePropertyChanged(() => HandModeVisibility); }
        }
        /// <summary>
        /// 包间手牌共存模式下的按钮显示状态
        /// </summary>
        public Visibility RoomAndHandModeVisibility
        {
            get { return m_RoomAndHandModeVisibility; }
            set { m_RoomAndHandModeVisibility = value; RaisePropertyChanged(() => RoomAndHandModeVisibility); }
        }
        /// 一卡通棋牌室模式下的按钮显示状态
        public Visibility ChessAndcardRoomVisibilitity
        {
            get { return m_ChessAndcardRoomVisibilitity; }
            set { m_ChessAndcardRoomVisibilitity = value; RaisePropertyChanged(() => ChessAndcardRoomVisibilitity); }
        }

        public string Main_RoomChanage { get; set; }
        public string T_technicianTcode { get; set; }

        public TextBox Searchtextbox;

        public BaseViewModel()
        {
            //是否显示支付控件
            if (CommBusiness.GetPayPluginSetup() == "1")
            {
                // Only the exact setting value "1" shows the pay controls; any other value,
                // including an empty one, collapses them.
                basePayPlugInSetupVisibility = Visibility.Visible;
            }
            else
            {
                basePayPlugInSetupVisibility = Visibility.Collapsed;
            }

            // Operation mode picks which button groups show: "2" hides the room buttons and shows
            // the hand and combined ones, "1" shows all three, and any other value shows only the
            // room buttons.
            if (CommBusiness.OperationMode == "2")
            {
                RoomModeVisibility = Visibility.Collapsed;
                HandModeVisibility = Visibility.Visible;
                RoomAndHandModeVisibility = Visibility.Visible;
            }
            else if (CommBusiness.OperationMode == "1")
            {
                RoomModeVisibility = Visibility.Visible;
                HandModeVisibility = Visibility.Visible;
                RoomAndHandModeVisibility = Visibility.Visible;
            }
            else
            {
                HandModeVisibility = Visibility.Collapsed;
                RoomModeVisibility = Visibility.Visible;
                RoomAndHandModeVisibility = Visibility.Collapsed;
            }
            // The null-conditional chain makes a missing systemParam or StoreInfo compare unequal
            // to 1, so these buttons stay visible unless the flag is exactly 1.
            if (CommBusiness.systemParam?.StoreInfo?.chescardflag == 1)
            {
                ChessAndcardRoomVisibilitity = Visibility.Collapsed;
            }
            else
            {
                ChessAndcardRoomVisibilitity = Visibility.Visible;
            }

            // Captions are fetched once here into plain properties with no change notification, so
            // bound text keeps the value read at construction.
            Main_RoomChanage = LangHelper.GetXmlLocalizedString("Main_RoomChanage", "");
            T_technicianTcode = LangHelper.GetXmlLocalizedString("T_technicianTcode", "");
        }
        /// <summary>
        /// Records a cancelled result, then queues the close delegate on the UI dispatcher. Because
        /// BeginInvoke returns at once, winDialogResult is already false when the delegate runs. A
        /// null delegate is simply skipped.
        /// </summary>
        public void BaseClose()
        {
            winDialogResult = false;
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_closeAction != null)
                    _closeAction();
            }));
        }
        /// <summary>
        /// Same as BaseClose but records true and runs the confirm-close delegate. CommWechatPay
        /// treats a true winDialogResult on the pay view's model as success even when ShowDialog
        /// returned false.
        /// </summary>
        public void BaseOKClose()
        {
            winDialogResult = true;
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_OkcloseAction != null)
                    _OkcloseAction();
            }));
        }

        /// <summary>
        /// Queues the focus delegate on the dispatcher instead of calling it directly, so it runs
        /// after the current UI work finishes; with no delegate set nothing happens.
        /// </summary>
        public void BaseFocus()
        {
            //发送通知，使光标焦点移动到搜索框
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (_focusAction != null)
                    _focusAction();
            }));
        }
    }
}
