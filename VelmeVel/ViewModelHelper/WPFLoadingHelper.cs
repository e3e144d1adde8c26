/*
 * Gives two ways of showing a wait indication. ShowLoadingScreen and CloseForm run a WPFLoadWindow
 * modally on its own STA background thread, sharing the static loadingForm, thread and starting
 * fields under syncLock; each show is to be paired with a CloseForm by the caller. DoLoading runs
 * an action through LoadingWait and shows that dialog only if the action has not finished before
 * the TimeOutService built with 1 reports a timeout, so a quick action shows no window.
 */
using VelmeVel.CommControls;
using VelmeVel.UI.LoadingWindow;
using ComBusinessLayer.WebApiBusiness;
using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace VelmeVel.ViewModelHelper
{
    /// <summary>
    /// 加载窗体，请使用线程，统一调用者负责关闭
    /// </summary>
    public class WPFLoadingHelper
    {
        private static readonly object syncLock = new object();

        private delegate void CloseDelegate();

        private static WPFLoadWindow loadingForm;
        private static Thread thread;
        private static bool starting;

        private WPFLoadingHelper()
        {
            // prevents instances
        }

        /// <summary>
        /// 启动
        /// </summary>
        public static void ShowLoadingScreen()
        {
            // loadingForm is set only after ShowForm's one-second sleep, so until then starting
            // marks the window that is on its way.
            lock (syncLock)
            {
            if (loadingForm != null || starting)
            { return; }
            starting = true;

            thread = new Thread(new ThreadStart(ShowForm));
            thread.IsBackground = true;
            // WPF windows need an STA thread; IsBackground keeps this thread from holding the
            // process open.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            }
        }

        private static void ShowForm()
        {
            if (loadingForm != null)
            {
                //强制关闭
                loadingForm.Dispatcher.Invoke(new Action(() =>
                {
                    loadingForm.Close();
                    loadingForm = null;
                }), DispatcherPriority.ApplicationIdle);
            }
            Thread.Sleep(1000);//上一个关闭完成动画1000毫秒
            lock (syncLock)
            {
                loadingForm = new WPFLoadWindow();
                starting = false;
            }
            loadingForm.Topmost = true;
            // ShowDialog blocks this thread, running the window's message loop until the window is
            // closed.
            loadingForm.ShowDialog();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        public static void CloseForm()
        {
            // Covers a close that arrives before the window exists: the starting thread is aborted
            // and starting is cleared so a later show can begin.
            if (loadingForm == null)
            {
                if (thread != null && thread.IsAlive)
                {
                    thread.Abort();
                    thread.Join();
                }
                lock (syncLock)
                { starting = false; }
                return;
            }
            Thread.Sleep(150); //疑似有时候关不掉

            // The window belongs to the loading thread, so it is closed through its own
            // dispatcher; that ends ShowDialog and lets the thread finish.
            loadingForm.Dispatcher.Invoke(new Action(() =>
            {
                loadingForm.Close();
                loadingForm = null;
            }), DispatcherPriority.ApplicationIdle);
        }

        //加一个限时异步过度调用
        public static void DoLoading(Action actionDo, string loadingtext = "", bool showClose = true)
        {
            string ret = null;
            if (string.IsNullOrWhiteSpace(loadingtext))
            {
                loadingtext = "操作中，请耐心等待......";
            }
            // A null action keeps the constructor from starting work; false lands in the parameter
            // slot and showClose passes through.
            var dialog = new LoadingWait(null, loadingtext, false, showClose);
            dialog.BWAsyn.DoWork += (s, e) =>
            {
                actionDo();
                ret = "1"; //回调线程中返回值到中转
            };
            dialog.RunBWAsyn();
            //限时内检测内部是否顺利完成
            var t = new TimeOutService(1);
            // Polls ret in a tight loop on the calling thread until the worker sets it or the
            // timeout is reached.
            while (!t.isTimeOut())
            {
                if (ret != null)
                {
                    break;
                }
            }
            if (ret == null) //还没完成
            {
                // Blocks until RunWorkerCompleted closes the dialog or the user cancels the wait.
                dialog.ShowDialog();
            }
        }
    }
}
