/*
 * Refreshes the local database from the server after login or on demand, showing progress while a
 * BackgroundWorker runs the download. The constructor either starts the worker at once (login
 * flow) or shows the load panel and waits for OKCommand. UpdateServiceData runs on the worker and
 * calls UpdateData once per table, in a fixed order, checking for cancellation between most steps.
 * RefreshTips advances NowValue and Tips for the progress bar. When the worker finishes, the login
 * flow opens MainWindow, while a manual refresh reports failed tables, sends a refresh message and
 * closes the window.
 */
namespace VelmeVel.ViewModel
{
    using VelmeVel.CommControls.CMessageBox;
    using VelmeVel.View;
    using ComBusinessLayer.BaseBusiness;
    using ComBusinessLayer.IBaseBusiness;
    using ComBusinessLayer.IWebApiBusiness;
    using ComBusinessLayer.WebApiBusiness;
    using GalaSoft.MvvmLight;
    using GalaSoft.MvvmLight.Command;
    using GalaSoft.MvvmLight.Messaging;
    using Models.DBModels;
    using SeviceLayer;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Input;

    public class LoginLoadingViewModel: BaseViewModel
    {
        private IUpdateDataBusiness downloadBusiness = new UpdateDataBusiness();
        private IParamBusiness paramBusiness = new ParamBusiness();
        private IApiOrderBusiness orderBusiness = new ApiOrderBusiness();
        private BackgroundWorker BWLoading;
        private IimgBusiness imgBusiness = new ImgBusiness();
        /// <summary>
        /// Only the initial value; UpdateServiceData sets it to 18 before the first RefreshTips, so
        /// percentages are taken against 18.
        /// </summary>
        private double m_MaxValue = 99;
        private double m_NowValue;
        private string m_Tips = string.Empty;
        /// <summary>
        /// A value of 1 selects incremental downloads in UpdateData; any other value selects full
        /// downloads.
        /// </summary>
        private int m_increment = 1;
        /// <summary>
        /// Reset at the start of each run and set by UpdateData when a page comes back null; the
        /// completed handler reads it to warn the user.
        /// </summary>
        private bool updateFailDatas;
        /// <summary>
        /// True for the login flow, which starts syncing in the constructor and opens MainWindow
        /// when done; false for a manual resync.
        /// </summary>
        private bool logLoading = true;
        private Visibility m_LoadVisibility = Visibility.Collapsed;
        private Visibility m_ProgressBarVisibility = Visibility.Collapsed;

        /// <summary>
        /// Recomputed at the start of every UpdateData call from its flag and increment, so it only
        /// describes the table currently being loaded.
        /// </summary>
        private bool incrementUpdate;

        public virtual double NowValue
        {
            get
            {
                return this.m_NowValue;
            }
            set
            {
                m_NowValue = value;
                base.RaisePropertyChanged(() => this.NowValue);
            }
        }

        public virtual double MaxValue
        {
            get
            {
                return this.m_MaxValue;
            }
            set
            {
                m_MaxValue = value;
                base.RaisePropertyChanged(() => this.MaxValue);
            }
        }

        public virtual string Tips
        {
            get
            {
                return this.m_Tips;
            }
            set
            {
                m_Tips = value; 
                base.RaisePropertyChanged(() => this.Tips);
            }
        }

        public int increment
        {
            get
            {
                return this.m_increment;
            }
            set
            {
                m_increment = value;
                base.RaisePropertyChanged(() => this.increment);
            }
        }

        public Visibility LoadVisibility
        {
            get
            {
                return m_LoadVisibility;
            }
            set
            {
                m_LoadVisibility=value;
                base.RaisePropertyChanged(() => this.LoadVisibility);
            }
        }

        public Visibility ProgressBarVisibility
        {
            get
            {
                return m_ProgressBarVisibility;
            }
            set
            {
                m_ProgressBarVisibility = value;
                base.RaisePropertyChanged(() => this.ProgressBarVisibility);
            }
        }

        public ICommand OKCommand
        {
            get
            {
                // A new RelayCommand is built on each read; repeated clicks are harmless because
                // ActionOKCommand returns while the worker is busy.
                return new RelayCommand(ActionOKCommand, false);
            }
        }

      
        /// <summary>
        /// The event handlers are attached before the worker can start, because the login branch
        /// calls oKCommand and runs it straight away.
        /// </summary>
        public LoginLoadingViewModel(bool logloading = true, int incrementUpdate=1)
        {
            this.increment = incrementUpdate;
            this.logLoading = logloading;
            this.BWLoading = new BackgroundWorker();
            this.BWLoading.WorkerSupportsCancellation = true;
            this.BWLoading.DoWork += new DoWorkEventHandler(this.BWLoading_DoWork);
            this.BWLoading.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.BWLoading_RunWorkerCompleted);
            if (logloading)
            {
                this.oKCommand(null);
            }
            else
            {
                LoadVisibility = Visibility.Visible;
            }
            // Lets MsgBusiness trigger a full reload of sys_user through this instance at any
            // later time.
            MsgBusiness.UpdateUserListAction = UpdateUserList;
        }
        /// <summary>
        /// In the login flow nothing is checked: the main window opens even if some tables failed
        /// or the work threw.
        /// </summary>
        private void BWLoading_RunWorkerCompleted(object sender,RunWorkerCompletedEventArgs e)
        {
            if (logLoading)
            {
                Close();
                return;
            }
            
            // e.Error is set when UpdateServiceData throws; updateFailDatas covers tables whose
            // download returned null without an exception.
            if (updateFailDatas || e.Error != null)
            {
                CMessageBox.Show("部分数据下载异常\r\n建议稍后重试", 0, "");
            }
            // Notifies listeners registered under this token so they reload room data from the
            // refreshed tables.
            Messenger.Default.Send("", "UpdateRoonInfoMsg");
            this.BaseClose();
        }


        #region 关闭方法重写
        /// <summary>
        /// 关闭加载窗口
        /// </summary>
        private  void Close()
        {
            // MainWindow must be created on the UI thread; BeginInvoke only queues that work, so
            // BaseClose runs before the new window is shown.
            Application.Current.Dispatcher.BeginInvoke(
                new Action(() =>
                {
                    MainWindow main = new MainWindow();
                    main.Show();
                }));
            this.BaseClose();
        }
        #endregion

        void ActionOKCommand()
        {
            if (this.BWLoading.IsBusy)
                return;

            // Only the log text depends on increment; the work started is the same.
            if (this.increment == 1)
            {
                Log4NetService.NotesToFile("开始 最新数据交换");
            }
            else
            {
                Log4NetService.NotesToFile("开始 全部数据交换");
            }
            this.BWLoading.RunWorkerAsync();
        }

        /// <summary>
        /// 异步存储数据的工作方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BWLoading_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread, so all UI updates go through bound properties.
            // UpdateServiceData returns early when cancellation is pending, and e.Cancel then
            // marks the run as cancelled.
            this.UpdateServiceData();
            if (this.BWLoading.CancellationPending)
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Same as ActionOKCommand but without the log entry; used by the constructor for the login
        /// flow.
        /// </summary>
        private void oKCommand(object obj)
        {
            if (this.BWLoading.IsBusy)
                return;

            this.BWLoading.RunWorkerAsync();
        }

        /// <summary>
        /// 更新服务器数据
        /// </summary>
        private void UpdateServiceData()
        {
            // Cleared so a failure from an earlier run does not trigger the warning again.
            updateFailDatas = false;
            ProgressBarVisibility = Visibility.Visible;

            // Whitespace-only values become empty, so the next line falls back to the local clock.
            CommBusiness.RequestSynDataTime = string.IsNullOrWhiteSpace(CommBusiness.RequestSynDataTime) ? "" : CommBusiness.RequestSynDataTime;

            DateTime NowTime = string.IsNullOrWhiteSpace(CommBusiness.RequestSynDataTime) ? DateTime.Now : Convert.ToDateTime(CommBusiness.RequestSynDataTime);
            // The timestamp saved at the end is set 30 seconds earlier, so the next incremental
            // request overlaps this one: a start time of 10:00:30 is stored as 10:00:00.
            var nextReqTime = NowTime.AddSeconds(-30);
            // When a different account logs in, the stored request time is cleared, so the
            // previous account's timestamp is not reused.
            if (CommBusiness.GetLastLoginAccountID() != CommBusiness.SID.ToString())
            {
                paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID, Constants.LAST_REQUEST_TIME, "", Constants.SYS_PARAMETER));
            }
            // Local sales are uploaded only on a manual resync, before any table is downloaded.
            if (!logLoading)
            {
                orderBusiness.UpLoadSaleInfo(true, "", false);
            }

            //暂时需要的更新数据
            MaxValue = 18;

            // MaxValue has just been set to 18, but 32 RefreshTips calls follow, so the bar
            // reaches 100% partway through and is held there by the clamp in RefreshTips.
            if (this.BWLoading.CancellationPending)
                return;


            ClientSynBusiness.CheckOEM();


            //上传交班记录
            RefreshTips("上传交班");
            // Handover records are uploaded before the tables are downloaded.
            ClientSynBusiness.UploadHandOver();
            if (this.BWLoading.CancellationPending)
                return;


            //获取员工信息
            RefreshTips("用户");
            // Staff are loaded first; UpdateData also starts a background download of their
            // images.
            UpdateData<sys_user>("sys_user");
            if (this.BWLoading.CancellationPending)
                return;
            //获取职位信息
            RefreshTips("职位");
            UpdateData<sys_job>("sys_job");
            if (this.BWLoading.CancellationPending)
                return;
            //获取班次信息
            RefreshTips("班次");
            UpdateData<t_shift>("t_shift");
            if (this.BWLoading.CancellationPending)
                return;
            //获取门店信息
            RefreshTips("门店信息");
            UpdateData < sys_store>("sys_store");
            if (this.BWLoading.CancellationPending)
                return;


            //获取房间信息
            RefreshTips("房间信息");
            UpdateData<t_room_info>("t_room_info");
            if (this.BWLoading.CancellationPending)
                return;
            //获取床位信息
            RefreshTips("床位信息");
            UpdateData<t_room_bed>("t_room_bed");
            if (this.BWLoading.CancellationPending)
                return;
            //获取楼层信息
            RefreshTips("楼层信息");
            UpdateData<t_bi_floor>("t_bi_floor");
            if (this.BWLoading.CancellationPending)
                return;


            //房间类型
            RefreshTips("房间类型");
            UpdateData<t_bi_room_type>("t_bi_room_type");
            if (this.BWLoading.CancellationPending)
                return;

            //商品类别
            RefreshTips("商品类别");
            UpdateData<t_bi_type>("t_bi_type");
            if (this.BWLoading.CancellationPending)
                return;

            //商品信息
            RefreshTips("商品信息");
            UpdateData<t_bi_product>("t_bi_product");
            if (this.BWLoading.CancellationPending)
                return;


            //服务信息
            RefreshTips("服务信息");
            UpdateData<t_service_info>("t_service_info");
            if (this.BWLoading.CancellationPending)
                return;


            //请假信息
            RefreshTips("请假信息");
            UpdateData<t_bi_leavetype>("t_bi_leavetype");
            if (this.BWLoading.CancellationPending)
                return;


            //支付方式
            RefreshTips("支付方式");
            UpdateData<t_bi_payway>("t_bi_payway");
            if (this.BWLoading.CancellationPending)
                return;

            //折扣方案
            RefreshTips("折扣方案");
            UpdateData<t_discount_master>("t_discount_master");
            if (this.BWLoading.CancellationPending)
                return;


            // 折扣商品
            RefreshTips("折扣商品");
            // Passing true forces a full download of this table whatever increment is.
            UpdateData<t_discount_detail_product>("t_discount_detail_product", true);
            if (this.BWLoading.CancellationPending)
                return;


            //折扣项目
            RefreshTips("折扣项目");
            UpdateData<t_discount_detail_project>("t_discount_detail_project", true);
            if (this.BWLoading.CancellationPending)
                return;


            //获取促销活动数据
            RefreshTips("促销方案");
            UpdateData<t_mp_pt_master>("t_mp_pt_master");
            if (this.BWLoading.CancellationPending)
                return;

            //获取项目信息
            RefreshTips("项目信息");
            UpdateData<t_project_info>("t_project_info");
            if (this.BWLoading.CancellationPending)
                return;


            //项目赠送
            RefreshTips("项目赠送信息");
            UpdateData<t_project_product>("t_project_product", true);
            if (this.BWLoading.CancellationPending)
                return;


            //项目类型
            RefreshTips("项目类型");
            UpdateData<t_bi_project_type>("t_bi_project_type");
            if (this.BWLoading.CancellationPending)
                return;


            //技师类型
            RefreshTips("技师类型");
            UpdateData<t_technician_level>("t_technician_level");
            if (this.BWLoading.CancellationPending)
                return;


            //项目关联技师
            RefreshTips("项目关联技师");
            UpdateData<t_project_technician>("t_project_technician", true);
            if (this.BWLoading.CancellationPending)
                return;

            //会员信息
            RefreshTips("会员信息");
            UpdateData<t_vip_info>("t_vip_info");
            if (this.BWLoading.CancellationPending)
                return;


            //会员类别
            RefreshTips("会员类别");
            UpdateData<t_vip_type>("t_vip_type");
            if (this.BWLoading.CancellationPending)
                return;


            //会员充值规则
            RefreshTips("会员充值规则");
            UpdateData<t_vip_recharge_scope>("t_vip_recharge_scope", true);
            if (this.BWLoading.CancellationPending)
                return;
            
            // 手牌类型
            RefreshTips("手牌类型");
            UpdateData<t_bi_handcard_type>("t_bi_handcard_type");
            if (this.BWLoading.CancellationPending)
                return;

            // 手牌信息
            RefreshTips("手牌信息");
            // From this table onward there are no cancellation checks, so the remaining tables
            // always load once this point is reached.
            UpdateData<t_handcard_info>("t_handcard_info");


            RefreshTips("口味做法");
            UpdateData<t_bi_product_memodata>("t_bi_product_memodata");
            UpdateData<t_bi_memodata>("t_bi_memodata");

            UpdateData<t_mp_store>("t_mp_store", true);



            // 会员限制消费
            RefreshTips("会员限制消费");
            UpdateData<t_vip_type_premint>("t_vip_type_premint", true);

            // 套餐信息
            RefreshTips("套餐信息");
            UpdateData<t_project_setmeal_master>("t_project_setmeal_master");

            // 计费规则
            RefreshTips("计费规则");
            UpdateData<t_room_pricingmode_time>("t_room_pricingmode_time");


            // Forces 100% once every table is done. The request time is saved only after this, so
            // a cancelled run returns before it and keeps the old timestamp, while tables that
            // failed with a null page do not block it.
            NowValue = MaxValue;

            //更新客户端ip地址
            Task.Factory.StartNew(() =>
            {
                // Fire-and-forget: the worker does not wait for the IP refresh before finishing.
                CommBusiness.RefreshExternalIPAddress();
            });
            //保证接收会员推送信息线程一直在启动中
            ClientSynBusiness.UpdateRegistByInfo();

            //记录收集属性加载完成时间
            paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID,
                Constants.LAST_REQUEST_TIME,
                nextReqTime.ToString("yyyy-MM-dd HH:mm:ss"),
                Constants.SYS_PARAMETER));

        }
        //进行数据获取
        //onlyUpdateAll 为 true 时强制全部更新，否则按 increment 决定是否增量更新
        private void UpdateData<T>(string tablename, bool onlyUpdateAll=false)
        {
            // onlyUpdateAll wins; otherwise increment 1 means incremental and anything else means
            // full.
            if (onlyUpdateAll)
            {
                this.incrementUpdate = false;
            }
            else if (this.increment == 1)
            {
                this.incrementUpdate = true;
            }
            else
            {
                this.incrementUpdate = false;
            }

            List<sys_user> userAllList = new List<sys_user>();
            List<sys_user> userList = new List<sys_user>();

            // Pages are numbered from 1; the loop requests pages until one comes back with fewer
            // than 5000 rows.
            int page = 0;
            bool isLoopGetData = true;
            bool updateAll = false;
            List<T> ds_user = new List<T>();
            do
            {
                page = page + 1;

                var downModel = this.downloadBusiness.CheckTableDown<T>(this.incrementUpdate, tablename, page);

                // A null page ends paging and clears updateAll, so in full mode rows already
                // gathered from earlier pages are not saved either.
                if (downModel == null)
                {
                    updateFailDatas = true;
                    isLoopGetData = false;
                    updateAll = false;
                }
                else
                {
                    // A full page of 5000 rows means more may follow: 12000 rows arrive as 5000,
                    // 5000 and 2000, which takes three requests.
                    isLoopGetData = (downModel.Count >= 5000);//分页
                    //全部更新时，先保存，再批量部分更新时
                    if (!incrementUpdate)
                    {
                        // In full mode rows are only gathered here; nothing is written until all
                        // pages have arrived.
                        updateAll = true;
                        ds_user.AddRange(downModel);

                        if (tablename == "sys_user")
                        {
                            foreach (var item in downModel)
                            {
                                userAllList.Add(item as sys_user);
                            }
                        }
                    }
                    else
                    {
                        // In incremental mode each page is written as soon as it arrives, so pages
                        // saved before a later failure stay in the database.
                        if (tablename == "sys_user")
                        {
                            foreach (var item in downModel)
                            {
                                userList.Add(item as sys_user);
                            }
                        }
                        //特殊处理部分----由于纳入增量更新但是仍需要全部数据，先将表清空，再将数据重新添加入进去
                        if (tablename == "t_project_technician" || tablename == "t_discount_detail_project"
                            || tablename == "t_discount_detail_product" || tablename == "t_project_product")
                        {
                            DbHelper.DbContext.Execute(string.Format("delete from {0} where spid={1}", tablename, CommBusiness.SPID));
                        }
                        DbHelper.DbContext.From<T>().ReplaceData<T>(tablename, "", downModel);
                    }
                }


            } while (isLoopGetData);

            // The full-mode write runs only if every page downloaded; the elapsed seconds are
            // logged.
            if (!incrementUpdate && updateAll)
            {
                Stopwatch sw0 = new Stopwatch();
                sw0.Start();
                DbHelper.DbContext.From<T>().BatchUpdateList(ds_user, CommBusiness.SID, CommBusiness.SPID);
                sw0.Stop();
                SeviceLayer.Log4NetService.NotesToFile("批量更新" + sw0.Elapsed.TotalSeconds.ToString());

                // Images for all downloaded users are fetched on a separate background thread so
                // the sync does not wait for them.
                if (tablename == "sys_user" && userAllList != null && userAllList.Count > 0)
                {
                    try
                    {
                        Thread thread = new Thread(new ThreadStart(() =>
                        {
                            imgBusiness.DownUserImage(userAllList);
                        }));
                        // The thread is STA and background, so it does not keep the process alive
                        // after the application exits.
                        thread.SetApartmentState(ApartmentState.STA);
                        thread.IsBackground = true;
                        thread.Start();
                    }
                    catch (Exception ex)
                    {
                        SeviceLayer.Log4NetService.NotesToFile("下载用户图片异常：" + ex.Message);
                    }
                }
            }
            else if (tablename == "sys_user" && userList != null && userList.Count > 0)
            {
                try
                {
                    // In incremental mode, images are fetched only for the users returned as
                    // changed.
                    Thread thread = new Thread(new ThreadStart(() =>
                    {
                        imgBusiness.DownUserImage(userList);
                    }));
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                }
                catch (Exception ex)
                {
                    SeviceLayer.Log4NetService.NotesToFile("下载用户图片异常：" + ex.Message);
                }
            }
        }

        /// <summary>
        /// 刷新提示信息
        /// </summary>
        /// <param name="msg"></param>
        private void RefreshTips(string msg)
        {
            // Counts one step and clamps at MaxValue, since there are more steps than MaxValue.
            NowValue += 1;
            if (NowValue > MaxValue)
            {
                NowValue = MaxValue;
            }
            // The ratio is rounded to three places, then floored: after 7 of 18 steps, 7/18 =
            // 0.3889 rounds to 0.389, so 38% is shown.
            Tips = "同步 " + msg + " " + Math.Floor(Math.Round(NowValue / MaxValue, 3) * 100) + "%";
        }

        /// <summary>
        /// 更新所有的用户列表
        /// </summary>
        private void UpdateUserList()
        {
            // Forces a full download of the user table, replacing it and refreshing every user
            // image.
            UpdateData<sys_user>("sys_user", true);
        }
    }
}
