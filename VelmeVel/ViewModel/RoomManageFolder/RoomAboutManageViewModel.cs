/*
 * Backs a window that lists appointments and waiting entries from a web API one page at a time,
 * and lets the user add, edit, cancel or seat them. SelectIndex chooses the list: 0 shows
 * appointments and any other value shows waiting entries. Its setter resets the filters, goes back
 * to page 1 and reloads, so the constructor and tab switches share one query path through
 * ActionSearchQueryCommand. The edit, cancel and seat handlers check the selected row's status and
 * require online mode before they call apiAboutBusiness. Dialog-based handlers open
 * RoomAddAppointmentView with a mode number and reload the list when the dialog returns true.
 */
#region using

using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

#endregion using

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// OwnerWindow and WinTitle are assigned here without being declared in this class, so they are
    /// inherited from BaseViewModel.
    /// </summary>
    public class RoomAboutManageViewModel : BaseViewModel
    {
        #region 属性

        /// <summary>
        /// Holds only the current page of results. A search replaces it only when the API returns
        /// Data2; otherwise the previous page stays on screen.
        /// </summary>
        private ObservableCollection<t_about_masterDto> m_AboutMasterList;
        public ObservableCollection<t_about_masterDto> AboutMasterList
        {
            get { return m_AboutMasterList; }
            set { m_AboutMasterList = value; RaisePropertyChanged(() => AboutMasterList); }
        }

        /// <summary>
        /// Bound to the grid selection. It is null until the user picks a row, and every handler
        /// that acts on a record checks for null first. ActionSearchQueryCommand does not clear it
        /// when the list reloads.
        /// </summary>
        private t_about_masterDto m_SelectAboutMaster;
        /// <summary>
        /// 选择的预约
        /// </summary>
        public t_about_masterDto SelectAboutMaster
        {
            get { return m_SelectAboutMaster; }
            set { m_SelectAboutMaster = value; RaisePropertyChanged(() => SelectAboutMaster); }
        }

        /// <summary>
        /// Filter passed to GetAboutMasterList. The SelectIndex setter resets it to an empty
        /// string.
        /// </summary>
        private string m_RoomName;
        /// <summary>
        /// 房间名
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set { m_RoomName = value; RaisePropertyChanged(() => RoomName); }
        }

        /// <summary>
        /// Filter passed to GetAboutMasterList. The SelectIndex setter resets it to an empty
        /// string, the same as RoomName.
        /// </summary>
        private string m_Mobile;
        /// <summary>
        /// 手机号
        /// </summary>
        public string Mobile
        {
            get { return m_Mobile; }
            set { m_Mobile = value; RaisePropertyChanged(() => Mobile); }
        }

        /// <summary>
        /// Lower bound of the date filter. It defaults to today at 00:00:00 in the constructor and
        /// on each tab switch.
        /// </summary>
        private DateTime m_StartDateTime;
        /// <summary>
        /// 起始时间
        /// </summary>
        public DateTime StartDateTime
        {
            get { return m_StartDateTime; }
            set { m_StartDateTime = value; RaisePropertyChanged(() => StartDateTime); }
        }

        /// <summary>
        /// Upper bound of the date filter. It defaults to tomorrow minus one second, so it ends
        /// today at 23:59:59 and the default range covers exactly one calendar day.
        /// </summary>
        private DateTime m_EndDateTime;
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDateTime
        {
            get { return m_EndDateTime; }
            set { m_EndDateTime = value; RaisePropertyChanged(() => EndDateTime); }
        }

        /// <summary>
        /// Filled from the total member of the API result.
        /// </summary>
        private int m_RowCount;
        /// <summary>
        /// 总行数
        /// </summary>
        public int RowCount
        {
            get { return m_RowCount; }
            set { m_RowCount = value; RaisePropertyChanged(() => RowCount); }
        }

        /// <summary>
        /// One-based page index sent to the API. The previous and next page commands only move it
        /// within 1 to PageCount.
        /// </summary>
        private int m_CurrentPage;
        /// <summary>
        /// 当前页数
        /// </summary>
        public int CurrentPage
        {
            get { return m_CurrentPage; }
            set { m_CurrentPage = value; RaisePropertyChanged(() => CurrentPage); }
        }

        /// <summary>
        /// Filled from the lastPage member of the API result, and used as the upper limit for the
        /// next page and last page commands.
        /// </summary>
        private int m_PageCount;
        /// <summary>
        /// 总页数
        /// </summary>
        public int PageCount
        {
            get { return m_PageCount; }
            set { m_PageCount = value; RaisePropertyChanged(() => PageCount); }
        }

        /// <summary>
        /// Starts at 7 in the constructor. When the selection changes, the handler goes back to
        /// page 1 and reloads.
        /// </summary>
        private int m_OnePageRows;
        /// <summary>
        /// 每页显示行数
        /// </summary>
        public int OnePageRows
        {
            get { return m_OnePageRows; }
            set { m_OnePageRows = value; RaisePropertyChanged(() => OnePageRows); }
        }

        #endregion 属性

        #region 命令

        /// <summary>
        /// Each read builds a new RelayCommand without a CanExecute, so the bound buttons stay
        /// enabled and every handler does its own validation.
        /// </summary>
        public ICommand FirstPageCommand
        {
            get { return new RelayCommand(ActionFirstPageCommand); }
        }

        public ICommand PageUpCommand
        {
            get { return new RelayCommand(ActionPageUpCommand); }
        }

        public ICommand PageDownCommand
        {
            get { return new RelayCommand(ActionPageDownCommand); }
        }

        public ICommand EndPageCommand
        {
            get { return new RelayCommand(ActionEndPageCommand); }
        }

        public ICommand OnePageRowsSelectionChangedCommand
        {
            get { return new RelayCommand(ActionOnePageRowsSelectionChangedCommand); }
        }

        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }

        /// <summary>
        /// 入客
        /// </summary>
        public ICommand InGuestCommand
        {
            get { return new RelayCommand(ActionInGuestCommand); }
        }

        /// <summary>
        /// 添加预约
        /// </summary>
        public ICommand InsertAboutCommand
        {
            get { return new RelayCommand(ActionInsertAboutCommand); }
        }

        /// <summary>
        /// 修改预约
        /// </summary>
        public ICommand UpdateAboutCommand
        {
            get { return new RelayCommand(ActionUpdateAboutCommand); }
        }

        /// <summary>
        /// 取消
        /// </summary>
        public ICommand CancelCommand
        {
            get { return new RelayCommand(ActionCancelCommand); }
        }

        /// <summary>
        /// 添加等待
        /// </summary>
        public ICommand InsertWaitingCommand
        {
            get { return new RelayCommand(ActionInsertWaitingCommand); }
        }

        /// <summary>
        /// 修改等待
        /// </summary>
        public ICommand UpdateWaitingCommand
        {
            get { return new RelayCommand(ActionUpdateWaitingCommand); }
        }

        /// <summary>
        /// 取消等待
        /// </summary>
        public ICommand CancelWaitingCommand
        {
            get { return new RelayCommand(ActionCancelWaitingCommand); }
        }

        #endregion 命令

        #region 绑定

        /// <summary>
        /// Options for the waiting-list status filter, as anonymous objects. Their string ids are
        /// compared against SelectAboutStatusId, which is only sent to the API while SelectIndex is
        /// 1.
        /// </summary>
        private ObservableCollection<object> m_AboutStatus;
        /// <summary>
        /// 预约状态
        /// </summary>
        public ObservableCollection<object> AboutStatus
        {
            get { return m_AboutStatus; }
            set { m_AboutStatus = value; RaisePropertyChanged(() => AboutStatus); }
        }

        /// <summary>
        /// Starts at "1" through the field in the constructor, so no change notification fires. It
        /// must be set before the SelectIndex assignment there, because that assignment already
        /// runs a query.
        /// </summary>
        private string m_SelectAboutStatusId;
        /// <summary>
        /// 选择的预约状态
        /// </summary>
        public string SelectAboutStatusId
        {
            get { return m_SelectAboutStatusId; }
            set { m_SelectAboutStatusId = value; RaisePropertyChanged(() => SelectAboutStatusId); }
        }

        /// <summary>
        /// Switching tabs is done only through this setter, which reloads the list as a side effect
        /// of the assignment.
        /// </summary>
        private int m_SelectIndex;
        /// <summary>
        /// 选中的预约或等待
        /// </summary>
        public int SelectIndex
        {
            get { return m_SelectIndex; }
            set
            {
                // Clears the name and mobile filters and resets the date range to today, so a new
                // tab does not inherit the previous tab's filters.
                m_SelectIndex = value; RoomName = ""; Mobile = ""; StartDateTime = DateTime.Now.Date; EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);

                // Reset before querying so the new tab starts at its first page; the old page
                // number may exceed the new list's page count.
                CurrentPage = 1;
                // Runs before the title changes and before the change notification. When offline,
                // every tab switch shows the connect-first message.
                ActionSearchQueryCommand();
                // 0 gives the appointment title; any other value gives the waiting title.
                if (value == 0)
                {
                    WinTitle = "预约管理";
                }
                else
                {
                    WinTitle = "等待管理";
                }
                RaisePropertyChanged(() => SelectIndex);
            }
        }

        #endregion 绑定

        #region 变量

        private IRoomBusines roomBusines;
        private IAboutBusiness aboutBusiness;
        private IApiAboutBusiness apiAboutBusiness;
        private ITechnicianBusiness technicianBusiness;
        /// <summary>
        /// Room collection supplied by the caller. It is passed to
        /// RoomOperationHelper.AddAboutProject when an entry is seated, and the query does not use
        /// it.
        /// </summary>
        private ObservableCollection<t_room_infoDto> _roomList;

        #endregion 变量

        #region 构造函数

        /// <summary>
        /// selectTabIndex goes through int.Parse, so a non-numeric string throws FormatException.
        /// Assigning SelectIndex already queries the list, and the explicit call at the end queries
        /// it again, so construction fetches the list twice.
        /// </summary>
        public RoomAboutManageViewModel(ObservableCollection<t_room_infoDto> roomList, string selectTabIndex = "0")
        {
            StartDateTime = DateTime.Now.Date; EndDateTime = DateTime.Today.AddDays(1).AddSeconds(-1);
            CurrentPage = 1;
            OnePageRows = 7;
            // Written to the field before SelectIndex is assigned, so the first query already has
            // a status value.
            m_SelectAboutStatusId = "1";
            // The business objects are created before SelectIndex is assigned because its setter
            // immediately calls apiAboutBusiness.
            roomBusines = new RoomBusines();
            aboutBusiness = new AboutBusiness();
            apiAboutBusiness = new ApiAboutBusiness();
            technicianBusiness = new TechnicianBusiness();
            // Also resets the dates, the filters and CurrentPage to 1, overriding the values set
            // on the lines above.
            SelectIndex = int.Parse(selectTabIndex);
            AboutStatus = new ObservableCollection<object>()
            {
                new {id="1",name="等待中"},
                new {id="3",name="已入客"},
                new {id="2",name="已取消"}
            };

            // Assigned after the setter's query has run; that is fine because the search does not
            // read it.
            _roomList = roomList;
            ActionSearchQueryCommand();
        }

        #endregion 构造函数

        #region 命令执行函数

        /// <summary>
        /// 查询预约
        /// </summary>
        public void ActionSearchQueryCommand()
        {
            // Online mode is a global setting; when it is off, nothing is fetched and the current
            // list stays as it is.
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // The appointment tab (0) sends iswait "1" with an empty status. The waiting tab
                // (1) sends the chosen status with an empty iswait. Any other index sends both
                // empty.
                string status = m_SelectIndex == 1 ? this.SelectAboutStatusId : "";
                string isWait = m_SelectIndex == 0 ? "1" : "";
                var result = apiAboutBusiness.GetAboutMasterList(this.RoomName, this.Mobile, this.StartDateTime, this.EndDateTime, CurrentPage, OnePageRows,status:status,iswait:isWait);
                if (!result.Success)
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                // Data is read dynamically, so lastPage and total are resolved at runtime; if
                // either member is absent, the access throws instead of failing to compile.
                dynamic retObj = result.Data;
                PageCount = retObj.lastPage;
                RowCount = retObj.total;
                if (result.Data2 != null)
                {
                    // Data2 is cast with as, so any type other than List<t_about_masterDto> yields
                    // null here.
                    AboutMasterList = (result.Data2 as List<t_about_masterDto>).ToObservableCollection();
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
        }

        /// <summary>
        /// 添加预约
        /// </summary>
        private void ActionInsertAboutCommand()
        {
            // Mode 0 opens the dialog for a new appointment. Unlike edit and cancel, this handler
            // does no online check of its own.
            var win = new RoomAddAppointmentView(0) { Owner = OwnerWindow };
            var re = win.ShowDialog();
            if (re == true)
            {
                CMessageBox.ShowSuccess("新增预约成功");
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 修改预约
        /// </summary>
        private void ActionUpdateAboutCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }
            // Cancelled, seated and completed appointments are read-only; only other statuses
            // reach the edit dialog.
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel || SelectAboutMaster.status == ParameterModel.AboutStatus.InGuest || SelectAboutMaster.status == ParameterModel.AboutStatus.Complete)
            {
                CMessageBox.Show("该预约不能修改");
                return;
            }
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // Reloads the record by billid so the dialog works on the server's current data
                // rather than the grid row.
                var result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (result.Success && result.Data != null)
                {
                    var item = result.Data as t_about_masterDto;
                    // Mode 2 opens the dialog in appointment-edit mode.
                    var win = new RoomAddAppointmentView(2, item) { Owner = OwnerWindow };
                    var re = win.ShowDialog();

                    if (re == true)
                    {
                        CMessageBox.ShowSuccess("修改预约成功");
                        ActionSearchQueryCommand();
                    }
                }
                else
                {
                    // Also reached when Success is true but Data is null, in which case the
                    // message shown is whatever the API returned.
                    CMessageBox.Show(result.Message); return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
            }
        }

        /// <summary>
        /// 取消预约
        /// </summary>
        private void ActionCancelCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的预约");
                return;
            }
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("预约已经取消,请勿重复操作");
                return;
            }
            // Relies on the ordering of ParameterModel.AboutStatus: any value above Cancel is
            // treated as already seated or beyond, and only values below Cancel can be cancelled.
            if (SelectAboutMaster.status > ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("预约已经入客,不能取消");
                return;
            }

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // The status is sent as the enum member's name string produced by ToString().
                var result = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, ParameterModel.AboutStatus.Cancel.ToString());
                if (result.Success)
                {
                    CMessageBox.ShowSuccess("取消预约成功");
                    ActionSearchQueryCommand();
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    // The failure is logged as well as shown, because the message box alone leaves
                    // no trace.
                    Log4NetService.NotesToFile("取消预约失败" + result.Message);
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
        }
        /// <summary>
        /// 预约或等待入客
        /// </summary>
        private void ActionInGuestCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择入客的预约");
                return;
            }
            // Cancelled, seated and completed entries are rejected one by one, each with its own
            // message.
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("该预约已取消");
                return;
            }
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.InGuest)
            {
                CMessageBox.Show("该预约已入客");
                return;
            }
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Complete)
            {
                CMessageBox.Show("该预约已完成");
                return;
            }
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                var result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (result.Success && result.Data != null)
                {
                    var item = result.Data as t_about_masterDto;
                    // Mode 1 opens the dialog for seating the guest, prefilled with the freshly
                    // loaded record.
                    var win = new RoomAddAppointmentView(1, item) { Owner = OwnerWindow };
                    var re = win.ShowDialog();
                    if (re == true)
                    {
                        // The dialog's view model is read back to get the Aboutdetail the user
                        // confirmed.
                        var roomVM = win.DataContext as RoomAddAppointmentViewModel;
                        //判断项目
                        if (RoomOperationHelper.AddAboutProject(SelectAboutMaster, roomVM.Aboutdetail, _roomList))
                        {
                            // Only stores whose chescardflag is 1 mark the entry Complete right
                            // after seating it.
                            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.StoreInfo.chescardflag == 1)
                            {
                                var result2 = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, ParameterModel.AboutStatus.Complete.ToString());//设为完成
                                // A failed Complete update is shown, but the handler still
                                // refreshes and reports the seating as successful.
                                if (!result2.Success)
                                {
                                    CMessageBox.Show(result2.Message);
                                }
                            }
                            ActionSearchQueryCommand();
                            CMessageBox.ShowSuccess("入客成功");
                            // Broadcasts an empty string under the token "UpdateRoonInfoMsg";
                            // receivers must register with that exact token to refresh room
                            // information.
                            Messenger.Default.Send<string>("", "UpdateRoonInfoMsg");
                        }
                    }
                }
                else
                {
                    CMessageBox.Show("预约消息获取失败");
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
            }
        }        
        #region 分页
        /// <summary>
        /// 首页
        /// </summary>
        private void ActionFirstPageCommand()
        {
            // Jumps to page 1 and reloads without checking whether the list is already on that
            // page.
            CurrentPage = 1;
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 上一页
        /// </summary>
        private void ActionPageUpCommand()
        {
            // Does nothing on page 1, so CurrentPage never drops below 1.
            if (CurrentPage > 1)
            {
                CurrentPage--;
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 下一页
        /// </summary>
        private void ActionPageDownCommand()
        {
            // Does nothing on the last page, so CurrentPage never goes past PageCount.
            if (CurrentPage < PageCount)
            {
                CurrentPage++;
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 尾页
        /// </summary>
        private void ActionEndPageCommand()
        {
            // Takes PageCount from the previous query, so the last page reflects the totals as of
            // that query.
            CurrentPage = PageCount;
            ActionSearchQueryCommand();
        }

        /// <summary>
        /// 每页显示行数
        /// </summary>
        private void ActionOnePageRowsSelectionChangedCommand()
        {
            // Going back to page 1 keeps the page in range. For example, 30 rows at 7 per page
            // make 5 pages; switching to 20 per page leaves 2 pages, and page 5 would no longer
            // exist.
            CurrentPage = 1;
            ActionSearchQueryCommand();
        }

        #endregion 分页

        /// <summary>
        /// 添加等待
        /// </summary>
        private void ActionInsertWaitingCommand()
        {
            // Mode 3 opens the dialog for a new waiting entry, with no online check.
            var win = new RoomAddAppointmentView(3) { Owner = OwnerWindow };
            var re = win.ShowDialog();
            if (re == true)
            {
                CMessageBox.ShowSuccess("新增等待成功");
                ActionSearchQueryCommand();
            }
        }

        /// <summary>
        /// 修改等待
        /// </summary>
        private void ActionUpdateWaitingCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择修改的等待");
                return;
            }
            // Same rule as appointments: cancelled, seated and completed waiting entries cannot be
            // edited.
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel || SelectAboutMaster.status == ParameterModel.AboutStatus.InGuest || SelectAboutMaster.status == ParameterModel.AboutStatus.Complete)
            {
                CMessageBox.Show("该等待不能修改");
                return;
            }
            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                var result = apiAboutBusiness.GetAboutByBillId(SelectAboutMaster.billid);
                if (result.Success && result.Data != null)
                {
                    var item = result.Data as t_about_masterDto;
                    // Mode 4 opens the dialog in waiting-edit mode with the record reloaded from
                    // the server.
                    var win = new RoomAddAppointmentView(4, item) { Owner = OwnerWindow };
                    var re = win.ShowDialog();

                    if (re == true)
                    {
                        CMessageBox.ShowSuccess("修改等待成功");
                        ActionSearchQueryCommand();
                    }
                }
                else
                {
                    // Also reached when Success is true but Data is null, in which case the
                    // message shown is whatever the API returned.
                    CMessageBox.Show(result.Message); return;
                }
            }
            else
            {
                CMessageBox.Show("请联网操作");
            }
        }

        /// <summary>
        /// 取消等待
        /// </summary>
        private void ActionCancelWaitingCommand()
        {
            if (SelectAboutMaster == null)
            {
                CMessageBox.Show("请选择要取消的等待");
                return;
            }
            if (SelectAboutMaster.status == ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("等待已经取消,请勿重复操作");
                return;
            }
            // Uses the same enum ordering as appointment cancellation: any status above Cancel
            // counts as seated.
            if (SelectAboutMaster.status > ParameterModel.AboutStatus.Cancel)
            {
                CMessageBox.Show("等待已经入客,不能取消");
                return;
            }

            if (ComBusinessLayer.BaseBusiness.CommBusiness.systemParam.IsOnline)
            {
                // The waiting entry is cancelled through the same status endpoint as appointments,
                // since both are records looked up by billid.
                var result = apiAboutBusiness.UpdateAboutStatus(SelectAboutMaster.billid, ParameterModel.AboutStatus.Cancel.ToString());
                if (result.Success)
                {
                    CMessageBox.ShowSuccess("取消等待成功");
                    ActionSearchQueryCommand();
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    // The failure is logged alongside the message box, as with appointment
                    // cancellation.
                    Log4NetService.NotesToFile("取消等待失败" + result.Message);
                }
            }
            else
            {
                CMessageBox.Show("请联网后操作");
            }
        }

        #endregion 命令执行函数
    }
}
