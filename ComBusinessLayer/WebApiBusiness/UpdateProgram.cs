/*
 * Starts and stops the update listener. Start records the account, store and machine number in
 * static fields, builds a RabbitService from them on a background STA thread and runs its receive
 * setup there. It also launches a one-shot background thread that prunes old log files and history
 * packages. Exit stops the RabbitService connection first, then aborts the worker threads, and
 * swallows any exception raised along the way.
 */
using System;

namespace ComBusinessLayer.WebApiBusiness
{
    public class UpdateProgram
    {
        private static System.Threading.Thread thread;

        private static System.Threading.Thread threadTakeOut;

        /// <summary>
        /// These are assigned inside the worker thread, so they hold the new values only once that
        /// thread has started running, not necessarily when Start returns.
        /// </summary>
        public static string Account = "";
        public static string StoreCode = "";
        public static string MachNo = "";

        /// <summary>
        /// 启动
        /// </summary>
        public static void Start(int vertype, string account = "", string storecode = "", string machno = "", int log = 0)
        {
            thread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                Account = account;
                StoreCode = storecode;
                MachNo = machno;
                // 启动Rabbit接收
                Rabbit = new VelmeVel.Update.RabbitService(account, storecode, machno, log);

                // 启动Rabbit接收
                try
                {
                    // Receive2 returns as soon as the consumer is subscribed, and messages are
                    // then processed on thread-pool threads, so this thread's own work ends here
                    // unless setup throws.
                    Rabbit.Receive2( vertype);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    // 线程被结束, 正常退出  
                    return;
                }
                catch (Exception ex)
                {
                    SeviceLayer.Log4NetService.NotesToFile("UpdateProgram.Start 异常:" + ex.ToString());
                }
            }));
            thread.SetApartmentState(System.Threading.ApartmentState.STA);
            // Background threads do not keep the process alive when the application shuts down.
            thread.IsBackground = true;
            thread.Start();
            SeviceLayer.Log4NetService.NotesToFile("开启接收服务RabbitService");

            System.Threading.Thread threadLog = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
            {
                ComBusinessLayer.IBaseBusiness.IUpLogBusiness bus = new ComBusinessLayer.BaseBusiness.UpLogBusiness();
                bus.AutoDeleteLogFile();
                bus.AutoDeleteHistoryPackage();
            }));
            threadLog.SetApartmentState(System.Threading.ApartmentState.STA);
            threadLog.IsBackground = true;
            threadLog.Start();
        }

        /// <summary>
        /// 退出程序
        /// </summary>
        public static void Exit()
        {
            try
            {
                if (Rabbit != null)
                {
                    //断开接收服务
                    Rabbit.Stop();
                }

                if (thread != null)
                {
                    // This runs after Rabbit.Stop has closed the channel; an abort that arrives
                    // while the lambda in Start is still running lands in its ThreadAbortException
                    // handler, which returns without logging.
                    thread.Abort();
                }

                if (threadTakeOut != null)
                {
                    threadTakeOut.Abort();
                }

                SeviceLayer.Log4NetService.NotesToFile("关闭接收服务RabbitService");

            }
            catch
            {

            }

        }

        //接收rabbit
        public static VelmeVel.Update.RabbitService Rabbit = null;
    }
}
