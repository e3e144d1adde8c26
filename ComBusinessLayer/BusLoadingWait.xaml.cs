/*
 * Shows a wait window with a spinning ring of nine ellipses while a BackgroundWorker runs, and
 * closes it when the work ends. Callers attach work to BWAsyn and start it through RunBWAsyn. The
 * completed handler sets DialogResult true unless the run was cancelled, then closes. Visibility
 * changes start and stop a timer that turns the spinner, and Escape asks the user before
 * cancelling the worker and closing with DialogResult false.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace ComBusinessLayer
{
    public partial class BusLoadingWait : BusinessBaseWindows
    {
        /// <summary>
        /// Ticks every 90 ms at ContextIdle priority, and each tick adds 36 degrees, so one full
        /// turn takes 10 ticks, or 900 ms.
        /// </summary>
        private readonly DispatcherTimer animationTimer;
        public BackgroundWorker BWAsyn;
        private string m_LabelTextBoxText;
        /// <summary>
        /// Raises change notification so the bound label follows text replaced after construction,
        /// since DataContext is the window itself.
        /// </summary>
        public string LabelTextBoxText
        {
            get { return m_LabelTextBoxText; }
            set
            {
                m_LabelTextBoxText = value;
                RaisePropertyChanged("LabelTextBoxText");
            }
        }
        public BusLoadingWait(string labelTextBoxText)
        {
            InitializeComponent();
            animationTimer = new DispatcherTimer(DispatcherPriority.ContextIdle, Dispatcher);
            animationTimer.Interval = new TimeSpan(0, 0, 0, 0, 90);
            LabelTextBoxText = labelTextBoxText;
            // DoWork is not attached here, so callers add their handler to BWAsyn before calling
            // RunBWAsyn.
            BWAsyn = new BackgroundWorker();
            BWAsyn.WorkerSupportsCancellation = true;
            BWAsyn.RunWorkerCompleted += BWAsyn_RunWorkerCompleted;
            DataContext = this;
        }
        private void Start()
        {
            animationTimer.Tick += HandleAnimationTick;
            animationTimer.Start();
        }
        private void Stop()
        {
            animationTimer.Stop();
            // Removing the handler after stopping lets the next Start attach it again without a
            // duplicate.
            animationTimer.Tick -= HandleAnimationTick;
        }
        private void HandleAnimationTick(object sender, EventArgs e)
        {
            // The modulo keeps the angle between 0 and 359.
            SpinnerRotate.Angle = (SpinnerRotate.Angle + 36) % 360;
        }
        private void HandleLoaded(object sender, RoutedEventArgs e)
        {
            // Places ellipse n at angle π + n·step on a circle of radius 50 centred at (50,50),
            // with step equal to π/5. C0 lands at Left 50, Top 0, and C1 at about Left 20.6, Top
            // 9.5.
            SetPosition(C0, Math.PI, 0, 0.6283185307179586);
            SetPosition(C1, Math.PI, 1, 0.6283185307179586);
            SetPosition(C2, Math.PI, 2, 0.6283185307179586);
            SetPosition(C3, Math.PI, 3, 0.6283185307179586);
            SetPosition(C4, Math.PI, 4, 0.6283185307179586);
            SetPosition(C5, Math.PI, 5, 0.6283185307179586);
            SetPosition(C6, Math.PI, 6, 0.6283185307179586);
            SetPosition(C7, Math.PI, 7, 0.6283185307179586);
            SetPosition(C8, Math.PI, 8, 0.6283185307179586);
        }
        private void SetPosition(System.Windows.Shapes.Ellipse ellipse, double offset, double posOffSet, double step)
        {
            ellipse.SetValue(Canvas.LeftProperty, 50 + Math.Sin(offset + (posOffSet * step)) * 50);
            ellipse.SetValue(Canvas.TopProperty, 50 + Math.Cos(offset + (posOffSet * step)) * 50);
        }
        private void HandleUnloaded(object sender, RoutedEventArgs e)
        {
            Stop();
        }
        private void HandleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is the new IsVisible value, so the spinner turns only while the window is
            // shown.
            if ((bool)e.NewValue) Start();
            else Stop();
        }
        private void BWAsyn_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!e.Cancelled)
            {
                try
                {
                    // Setting DialogResult throws when the window was not opened as a dialog, and
                    // the empty catch lets Close still run.
                    DialogResult = true;
                }
                catch
                {
                }
            }
            Close();
        }
        private void closeCommand(object obj)
        {
            // On No, the window stays open and the worker keeps running.
            if (MessageBox.Show("是否退出等待？", "提示", MessageBoxButton.YesNo) == MessageBoxResult.Yes)
            {
                // CancelAsync only requests cancellation. RunWorkerCompleted reports Cancelled
                // only if DoWork sets e.Cancel.
                if (BWAsyn.IsBusy) BWAsyn.CancelAsync();
                try
                {
                    DialogResult = false;
                }
                catch
                {
                }
                Close();
            }

        }
        private void LoadingWait_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape)
            {
                closeCommand(null);
                // Marks the key as handled so Escape goes no further.
                e.Handled = true;
            }
        }
        public void RunBWAsyn(string param)
        {
            // RunWorkerAsync throws while the worker is busy, so each call needs the previous run
            // to have finished.
            if (BWAsyn != null) BWAsyn.RunWorkerAsync(param);
        }
        public void RunBWAsyn(object obj)
        {
            if (BWAsyn != null) BWAsyn.RunWorkerAsync(obj);
        }
        public void RunBWAsyn()
        {
            if (BWAsyn != null) BWAsyn.RunWorkerAsync();
        }
        private void BusinessBaseWindows_Closed(object sender, EventArgs e)
        {
            // Closing after the request finished (RunWorkerCompleted) asks nothing.
            if (BWAsyn.IsBusy) closeCommand("");
        }
    }
}
