/*
 * Full-screen message window that shows the text it was given and, when seconds is positive,
 * counts down once per second and closes itself when the count reaches zero. AutoCounter raises a
 * change notification on each step so bound UI can show the remaining seconds. With seconds at
 * zero or below the timer is never started and the window stays open until closed some other way.
 */
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace VelmeVel.View.MainManageFolder
{
    /// <summary>
    /// OKWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OKWindowView : BaseWindow
    {
        DispatcherTimer AutoCloseTimer = new DispatcherTimer();
        int ShowSeconds;
        private int m_AutoCounter;
        public int AutoCounter
        {
            get { return m_AutoCounter; }
            set { m_AutoCounter = value; RaisePropertyChanged("AutoCounter"); }
        }

        string _tsMsg;
        public OKWindowView(string tsMsg,int seconds)
        {
            ShowSeconds = seconds;
            AutoCounter = seconds;
            InitializeComponent();
            _tsMsg = tsMsg;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Covers the primary screen from its top-left corner, whatever size the XAML declares.
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;

            tsName.Text = _tsMsg;

            // ShowSeconds keeps the value passed in, while AutoCounter is the one that counts
            // down.
            if (ShowSeconds > 0)
            {
                AutoCloseTimer.Tick += new EventHandler(AutoCloseTimer_Tick);
                AutoCloseTimer.Interval = new TimeSpan(0, 0, 1);
                AutoCloseTimer.Start();
            }
        }
       

        private void BeepTimer_Tick(object sender, EventArgs e)
        {
        }

        private void AutoCloseTimer_Tick(object sender, EventArgs e)
        {
            AutoCounter--;
            // Checked after the decrement, so seconds 3 closes on the third tick, about three
            // seconds after load; the timer is stopped first so no further tick reaches a closed
            // window.
            if (AutoCounter == 0)
            {
                AutoCloseTimer.Stop();                
                this.Close();               
            }
        }

    }
}
