/*
 * Shows a modal wait window while an action runs on a BackgroundWorker, and closes it when the
 * worker completes, with DialogResult true only if the work neither failed nor was cancelled.
 * While the window is visible, a timer turns a ring of ellipses that are placed on load. The close
 * button, Escape and an optional seconds countdown each lead to a Yes/No prompt that cancels a
 * busy worker, sets DialogResult false and closes. Given an action, the constructor starts the
 * worker itself; given null, the caller adds a DoWork handler and calls RunBWAsyn, as
 * WPFLoadingHelper.DoLoading does.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace VelmeVel.CommControls
{
    public partial class LoadingWait : StyleCommon.BaseControls.BaseWindow
    {
        /// <summary>
        /// Spinner timer on this window's dispatcher at ContextIdle priority; at 90 ms a tick and
        /// 36 degrees a tick, one full turn takes 900 ms.
        /// </summary>
        private readonly DispatcherTimer animationTimer;
        public BackgroundWorker BWAsyn;
        private string m_LabelTextBoxText;
        private Visibility m_closeBtVisility;
        private int m_AutoCounter;
        private string m_AutoCounterText="";
        private Action _actDoing;
        private DispatcherTimer AutoCloseTimer = new DispatcherTimer();
        public LoadingWait(Action actWork, string labelTextBoxText, object parameter = null, bool showClose = true, int seconds = 0)
        {
            InitializeComponent();
            animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher);
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 90);
            LabelTextBoxText = labelTextBoxText;
            _actDoing = actWork;
            if (!showClose)
            {
                this.closeBtVisility = Visibility.Collapsed;
            }
            AutoCounter = seconds;
            BWAsyn = new BackgroundWorker();
            BWAsyn.WorkerSupportsCancellation = true;
            BWAsyn.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BWAsyn_RunWorkerCompleted);
            if (actWork != null)
            {
                BWAsyn.DoWork += new DoWorkEventHandler(BWAsyn_DoWork);
                // A null parameter takes the parameterless RunBWAsyn; any other value, a boxed
                // false included, reaches DoWork as e.Argument.
                if (parameter == null)
                {
                    this.RunBWAsyn();
                }
                else
                {
                    this.RunBWAsyn(parameter);
                }

            }
            this.DataContext = this;
        }

        public string LabelTextBoxText
        {
            get
            {
                return this.m_LabelTextBoxText;
            }
            set
            {
                this.m_LabelTextBoxText = value;
                base.RaisePropertyChanged("LabelTextBoxText");
            }
        }

        public Visibility closeBtVisility
        {
            get
            {
                return this.m_closeBtVisility;
            }
            set
            {
                this.m_closeBtVisility = value;
                base.RaisePropertyChanged("closeBtVisility");
            }
        }

        /// <summary>
        /// The getter builds the text from m_AutoCounter and ignores m_AutoCounterText: 5 gives
        /// "5S" and 0 gives an empty string. The AutoCounter setter raises this property's change.
        /// </summary>
        public string AutoCounterText
        {
            get
            {
                if (m_AutoCounter == 0)
                {
                    return "";
                }
                return m_AutoCounter.ToString() + "S";
            }
            set
            {
                this.m_AutoCounterText = value;
                base.RaisePropertyChanged("AutoCounterText");
            }
        }

        public int AutoCounter
        {
            get
            {
                return m_AutoCounter;
            }
            set
            {
                m_AutoCounter = value;
                base.RaisePropertyChanged("AutoCounter");
                base.RaisePropertyChanged("AutoCounterText");
            }
        }

        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand(ActionCloseCommand);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, so the action must not touch this window directly.
        /// Cancellation is checked once, before the action starts; e.Cancel set here makes
        /// RunWorkerCompleted see Cancelled and skip DialogResult = true.
        /// </summary>
        private void BWAsyn_DoWork(object sender, DoWorkEventArgs e)
        {
            if (((BackgroundWorker)sender).CancellationPending)
            { e.Cancel = true; }//发生退出

            _actDoing();
        }

        /// <summary>
        /// Start adds the Tick handler and Stop removes it, so each Start is undone by the next
        /// Stop.
        /// </summary>
        private void Start()
        {
            this.animationTimer.Tick += this.HandleAnimationTick;
            this.animationTimer.Start();
        }

        private void Stop()
        {
            this.animationTimer.Stop();
            this.animationTimer.Tick -= this.HandleAnimationTick;
        }

        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // Each tick adds 36 degrees and wraps at 360, so 324 becomes 0.
            this.SpinnerRotate.Angle = (this.SpinnerRotate.Angle + 36) % 360;
        }

        /// <summary>
        /// Places nine ellipses on a circle of radius 50 around (50, 50), 2π/10 (36 degrees) apart
        /// and starting at angle π, so slot 9 of the ten stays empty. C0 gets sin π = 0 and cos π =
        /// -1, which is left 50 and top 0.
        /// </summary>
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            this.SetPosition(this.C0, Math.PI, 0, 2 * Math.PI / 10.0);
            this.SetPosition(this.C1, Math.PI, 1, 2 * Math.PI / 10.0);
            this.SetPosition(this.C2, Math.PI, 2, 2 * Math.PI / 10.0);
            this.SetPosition(this.C3, Math.PI, 3, 2 * Math.PI / 10.0);
            this.SetPosition(this.C4, Math.PI, 4, 2 * Math.PI / 10.0);
            this.SetPosition(this.C5, Math.PI, 5, 2 * Math.PI / 10.0);
            this.SetPosition(this.C6, Math.PI, 6, 2 * Math.PI / 10.0);
            this.SetPosition(this.C7, Math.PI, 7, 2 * Math.PI / 10.0);
            this.SetPosition(this.C8, Math.PI, 8, 2 * Math.PI / 10.0);
        }

        /// <summary>
        /// For C2 the angle is π + 2 × 0.2π = 1.4π, giving left about 2.4 and top about 34.5.
        /// </summary>
        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double offset, double posOffSet, double step)
        {
            ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(offset + posOffSet * step) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(offset + posOffSet * step) * 50);
        }

        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            this.Stop();
        }

        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                this.Start();
            }
            else
            {
                this.Stop();
            }
        }

        /// <summary>
        /// Runs on the UI thread. Setting DialogResult throws InvalidOperationException when the
        /// window was not opened with ShowDialog, which the empty catch absorbs; Close follows
        /// either way, so failed or cancelled work also closes the window.
        /// </summary>
        private void BWAsyn_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Cancelled == false && e.Error == null)
            {
                try
                {
                    this.DialogResult = true;
                }
                catch
                {
                }

            }
            this.Close();
        }
        /// <summary>
        /// Only a Yes answer acts; it requests cancellation of a busy worker and closes without
        /// waiting for the worker to end.
        /// </summary>
        private void ActionCloseCommand()
        {
            if ((CMessageBox.CMessageBox.Show("是否退出等待？", "", CMessageBox.CMessageBoxButton.YesNO, CMessageBox.CMessageBoxImage.None) == CMessageBox.CMessageBoxResult.Yes))
            {
                if (BWAsyn.IsBusy)
                {
                    ((BackgroundWorker)BWAsyn).CancelAsync();
                }
                try
                {
                    base.DialogResult = false;
                }
                catch
                {
                }
                this.Close();
            }
        }
        private void LoadingWait_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                ActionCloseCommand(); e.Handled = true;
            }
        }

        /// <summary>
        /// Each overload skips the call while the worker is busy, since RunWorkerAsync throws
        /// InvalidOperationException on a busy worker.
        /// </summary>
        public void RunBWAsyn(string param)
        {
            if (this.BWAsyn != null && !this.BWAsyn.IsBusy)
            {
                this.BWAsyn.RunWorkerAsync(param);
            }
        }

        public void RunBWAsyn(object obj)
        {
            if (this.BWAsyn != null && !this.BWAsyn.IsBusy)
            {
                this.BWAsyn.RunWorkerAsync(obj);
            }
        }
        public void RunBWAsyn()
        {
            if (this.BWAsyn != null && !this.BWAsyn.IsBusy)
            {
                this.BWAsyn.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The countdown runs only for a positive seconds value; 0 shows no counter and never
        /// prompts.
        /// </summary>
        private void BaseWindows_Loaded(object sender, RoutedEventArgs e)
        {
            if (AutoCounter > 0)
            {
                AutoCloseTimer.Tick += new EventHandler(AutoCloseTimer_Tick);//每秒运行
                AutoCloseTimer.Interval = new TimeSpan(0, 0, 1);
                AutoCloseTimer.Start();
            }
        }

        private void AutoCloseTimer_Tick(object sender, EventArgs e)
        {
            // Decrementing first updates the text on each tick: starting at 3 it shows 2S, 1S,
            // then nothing at 0, when the prompt appears.
            AutoCounter -= 1;//先减Text才会变化
            if (AutoCounter == 0)
            {
                // The timer stops before the prompt, so answering No keeps the window waiting with
                // no further countdown.
                AutoCloseTimer.Stop();
                if (CMessageBox.CMessageBox.Show("操作超时，是否退出等待？", "", CMessageBox.CMessageBoxButton.YesNO, CMessageBox.CMessageBoxImage.None) == CMessageBox.CMessageBoxResult.Yes)
                {
                    if (BWAsyn != null && BWAsyn.IsBusy)
                    {
                        ((BackgroundWorker)BWAsyn).CancelAsync();
                    }
                    try
                    {
                        base.DialogResult = false;
                    }
                    catch
                    {
                    }
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Stops the countdown as the window closes, so a later tick cannot prompt for a closed
        /// window.
        /// </summary>
        private void BaseWindows_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (AutoCloseTimer != null)
                AutoCloseTimer.Stop();
            }
            catch
            { }

        }
    }
}
