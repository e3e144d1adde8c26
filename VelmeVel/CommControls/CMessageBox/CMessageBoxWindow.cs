/*
 * Dialog window that shows a message over the whole primary screen and reports which button closed
 * it. Its properties feed XAML bindings through DataContext = this, and each setter raises a
 * change notification by name. Every button handler and the countdown store a CMessageBoxResult in
 * Result and then call Close, so the caller reads Result once the window has closed. When a
 * positive seconds value is passed, a one-second timer counts AutoCounter down and closes the
 * window with OK at zero. A Beep flag starts a second one-second timer. When the window closes,
 * the Effect of every open application window is cleared.
 */
using StyleCommon.BaseControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace VelmeVel.CommControls.CMessageBox {
    /// <summary>
    /// CMessageBoxWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CMessageBoxWindow : BaseWindow {
        /// <summary>
        /// seconds is both the countdown start and the auto-close switch: 0 or less leaves the
        /// window open until a button is pressed; beep only decides whether the beep timer is
        /// created on load.
        /// </summary>
        public CMessageBoxWindow (int seconds = 0, bool beep = false) {
            InitializeComponent();
            // Bindings resolve against this instance, so each setter's RaisePropertyChanged string
            // must match its property name exactly, e.g. "textAlignment" in lower case.
            this.DataContext = this;
            // Result starts as None, so a window closed without a button or the countdown reports
            // None.
            Result = CMessageBoxResult.None;
            ShowSeconds = seconds;
            // The countdown value starts equal to seconds, e.g. 5, and is shown and decremented
            // once per tick.
            AutoCounter = seconds;
            Beep = beep;
        }

        private int m_ImgHeight;

        private string m_Imgsource;

        private string m_IsPayMessageOKBoxText;

        private string m_IsPayMessageBoxText;

        private string m_PayMessageBoxText;

        private string m_MessageBoxText;

        private string m_MessageBoxWarningText;


        private string m_MessageBoxTitle = "消息提示";

        private int m_MessageBoxWarningFontSize = 22;

        private System.Windows.HorizontalAlignment m_textAlignment;

        private string m_ImgeStyle;

        private Visibility m_OKButtonVisibility;

        private Visibility m_CancelButtonVisibility;

        private Visibility m_YesButtonVisibility;

        private Visibility m_NoButtonVisibility;

        /// <summary>
        /// Auto-close tips, ordinary message and inquiry panels start collapsed; only the tips are
        /// switched on here, when a countdown runs.
        /// </summary>
        private Visibility m_AutoCloseTipsVisibility = System.Windows.Visibility.Collapsed;

        private Visibility m_OrdinaryMsgVisibility = System.Windows.Visibility.Collapsed;

        private Visibility m_InquiryVisibility = System.Windows.Visibility.Collapsed;



        /// <summary>
        /// Created with every window but started only in Window_Loaded and only when ShowSeconds
        /// &gt; 0.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer AutoCloseTimer = new System.Windows.Threading.DispatcherTimer();


        /// <summary>
        /// Public field rather than a notifying property; each close path assigns it before calling
        /// Close.
        /// </summary>
        public CMessageBoxResult Result;

        public string MessageBoxTitle {
            get => m_MessageBoxTitle; set {
                m_MessageBoxTitle = value;
                RaisePropertyChanged("MessageBoxTitle");
            }
        }

        /// <summary>
        /// 图片高度
        /// </summary>
        public int ImgHeight {
            get { return m_ImgHeight; }
            set {
                m_ImgHeight = value;
                RaisePropertyChanged("ImgHeight");
            }
        }

        public string Imgsource {
            get { return m_Imgsource; }
            set {
                m_Imgsource = value;
                RaisePropertyChanged("Imgsource");
            }
        }


        public string IsPayMessageOKBoxText {
            get { return m_IsPayMessageOKBoxText; }
            set {
                m_IsPayMessageOKBoxText = value;
                RaisePropertyChanged("IsPayMessageOKBoxText");
            }
        }

        public string IsPayMessageBoxText {
            get { return m_IsPayMessageBoxText; }
            set {
                m_IsPayMessageBoxText = value;
                RaisePropertyChanged("IsPayMessageBoxText");
            }
        }

        public string PayMessageBoxText {
            get { return m_PayMessageBoxText; }
            set {
                m_PayMessageBoxText = value;
                RaisePropertyChanged("PayMessageBoxText");
            }
        }

        public string MessageBoxText {
            get { return m_MessageBoxText; }
            set {
                m_MessageBoxText = value;
                RaisePropertyChanged("MessageBoxText");
            }
        }

        public string MessageBoxWarningText {
            get { return m_MessageBoxWarningText; }
            set {
                m_MessageBoxWarningText = value;
                RaisePropertyChanged("MessageBoxWarningText");
            }
        }

        public int MessageBoxWarningFontSize {
            get { return m_MessageBoxWarningFontSize; }
            set {
                m_MessageBoxWarningFontSize = value;
                RaisePropertyChanged("MessageBoxWarningFontSize");
            }
        }


        //文字水平对齐
        public System.Windows.HorizontalAlignment textAlignment {
            get { return m_textAlignment; }
            set {
                m_textAlignment = value;
                RaisePropertyChanged("textAlignment");
            }
        }

        //图片样式
        public string ImgeStyle {
            get { return m_ImgeStyle; }
            set {
                m_ImgeStyle = value;
                RaisePropertyChanged("ImgeStyle");
            }
        }

        //按钮绑定

        /// <summary>
        /// OK按钮
        /// </summary>
        public Visibility OKButtonVisibility {
            get { return m_OKButtonVisibility; }
            set {
                m_OKButtonVisibility = value;
                RaisePropertyChanged("OKButtonVisibility");
            }
        }

        /// <summary>
        /// Cancel按钮
        /// </summary>
        public Visibility CancelButtonVisibility {
            get { return m_CancelButtonVisibility; }
            set {
                m_CancelButtonVisibility = value;
                RaisePropertyChanged("CancelButtonVisibility");
            }
        }


        public Visibility YesButtonVisibility {
            get { return m_YesButtonVisibility; }
            set {
                m_YesButtonVisibility = value;
                RaisePropertyChanged("YesButtonVisibility");
            }
        }

        public Visibility NoButtonVisibility {
            get { return m_NoButtonVisibility; }
            set {
                m_NoButtonVisibility = value;
                RaisePropertyChanged("NoButtonVisibility");
            }
        }

        /// <summary>
        /// 自动关闭提示TextBlock显示/隐藏
        /// </summary>
        public Visibility AutoCloseTipsVisibility {
            get { return m_AutoCloseTipsVisibility; }
            set {
                m_AutoCloseTipsVisibility = value;
                RaisePropertyChanged("AutoCloseTipsVisibility");
            }
        }

        /// <summary>
        /// 普通消息提示样式 MessageBoxShow
        /// </summary>
        public Visibility OrdinaryMsgVisibility {
            get { return m_OrdinaryMsgVisibility; }
            set {
                m_OrdinaryMsgVisibility = value;
                RaisePropertyChanged("OrdinaryMsgVisibility");
            }
        }

        /// <summary>
        /// 带“咨询”按钮的提示 MessageBoxShow
        /// </summary>
        public Visibility InquiryVisibility {
            get { return m_InquiryVisibility; }
            set {
                m_InquiryVisibility = value;
                RaisePropertyChanged("InquiryVisibility");
            }
        }

        /// <summary>
        /// Read only in Window_Loaded as the switch for the countdown; the running value lives in
        /// AutoCounter.
        /// </summary>
        private int ShowSeconds;

        private bool Beep;

        private int m_AutoCounter;

        public int AutoCounter {
            get { return m_AutoCounter; }
            set {
                m_AutoCounter = value;
                RaisePropertyChanged("AutoCounter");
            }
        }

        /// <summary>
        /// Stays null unless Beep was requested, which is why the Closing handler checks it before
        /// stopping it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer BeepTimer;




        #region 加载、关闭按钮的事件方法

        /// <summary>
        /// Places the window at the top-left corner with the primary screen's size, then starts the
        /// optional timers once the window has loaded.
        /// </summary>
        private void Window_Loaded (object sender, RoutedEventArgs e) {
            this.Left = 0;
            this.Top = 0;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight;
            if (ShowSeconds > 0) {
                this.AutoCloseTipsVisibility = System.Windows.Visibility.Visible;
                this.AutoCloseTimer.Tick += new EventHandler(AutoCloseTimer_Tick);
                this.AutoCloseTimer.Interval = new System.TimeSpan(0, 0, 1);
                this.AutoCloseTimer.Start();
            }
            if (Beep) {
                // The tick handler is called once directly with null arguments before the timer
                // starts, so it runs at once and then every second; it must not rely on sender or
                // e.
                BeepTimer_Tick(null, null);
                BeepTimer = new System.Windows.Threading.DispatcherTimer();
                BeepTimer.Tick += new EventHandler(BeepTimer_Tick);
                BeepTimer.Interval = new System.TimeSpan(0, 0, 1);
                BeepTimer.Start();
            }
        }

        private void BeepTimer_Tick (object sender, System.EventArgs e) {
        }

        /// <summary>
        /// Example with seconds = 3: ticks after 1, 2 and 3 seconds give 2, 1, 0; at 0 the timer
        /// stops and the window closes with Result OK. The exact == 0 test works because the
        /// counter starts positive and drops by one per tick.
        /// </summary>
        private void AutoCloseTimer_Tick (object sender, System.EventArgs e) {
            this.AutoCounter--;
            if (AutoCounter == 0) {
                this.AutoCloseTimer.Stop();
                this.Result = CMessageBoxResult.OK;
                this.Close();
            }
        }

        private void OKButton_Click (object sender, RoutedEventArgs e) {
            this.Result = CMessageBoxResult.OK;
            this.Close();
        }

        private void YesButton_Click (object sender, RoutedEventArgs e) {
            this.Result = CMessageBoxResult.Yes;
            this.Close();
        }

        private void NoButton_Click (object sender, RoutedEventArgs e) {
            this.Result = CMessageBoxResult.No;
            this.Close();
        }

        private void CancelButton_Click (object sender, RoutedEventArgs e) {
            this.Result = CMessageBoxResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// The title-bar close sets None explicitly, so the caller can tell it apart from OK or
        /// Cancel.
        /// </summary>
        private void CloseWindowButton_Click (object sender, RoutedEventArgs e) {
            this.Result = CMessageBoxResult.None;
            this.Close();
        }

        /// <summary>
        /// Minimizing neither sets Result nor closes the window.
        /// </summary>
        private void MinWindowButton_Click (object sender, RoutedEventArgs e) {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// Clears Effect on every window the application has open, including windows that had no
        /// effect set.
        /// </summary>
        private void Win_Closed (object sender, EventArgs e) {
            for (int i = 0; i < Application.Current.Windows.Count; i++) {
                Application.Current.Windows[i].Effect = null;
            }
        }

        private void BaseWindows_KeyDown (object sender, KeyEventArgs e) {
            #region 键盘事件
            // Requires the C key together with exactly the Control modifier, so Ctrl+Shift+C does
            // nothing; only MessageBoxText is copied, and nothing is copied while it is null.
            if (Keyboard.IsKeyDown(Key.C) && Keyboard.Modifiers == ModifierKeys.Control) {
                if (MessageBoxText != null)
                    System.Windows.Clipboard.SetDataObject(MessageBoxText);
            }
            #endregion 键盘事件
        }

        /// <summary>
        /// Stops the beep timer as the window closes so its ticks do not keep running after this
        /// point.
        /// </summary>
        private void BaseWindows_Closing (object sender, System.ComponentModel.CancelEventArgs e) {
            if (BeepTimer != null)
                BeepTimer.Stop();
        }

        #endregion
    }
}
