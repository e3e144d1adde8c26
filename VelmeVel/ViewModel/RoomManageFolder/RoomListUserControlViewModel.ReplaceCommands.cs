/*
 * Runs the room list's operations on a room or on a selected order line: appointments, lights,
 * room merge, beds, start time, project, technician, discount, referrer and product delivery. Most
 * commands follow the same shape. They check a permission and, if the user lacks it, ask for
 * authorization through UserAuth. They then require a selected room or detail line, open a modal
 * view owned by OwnerWindow and, unless it returns false, send the change to a business object.
 * Successful server results go through RoomOperationHelper.SetDataSource, and the screen is
 * rebuilt either for the selected hand card when HandCardIsChecked is set or through
 * NewRefreshRoomInfo. All of them read the shared selection state (SelectRoom, SelectbedId,
 * SelectRoomDetails, SelectDetailsList, SelectHandCard), which must be set before a command runs.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.UI;
using VelmeVel.ViewModelHelper;
using AutoMapper;
using Newtonsoft.Json;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 房间列表UserControl的ViewModel
    /// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// 弹出点钟和邀约窗口命令（共用一个方法）
        /// </summary>
        private void ActionAboutCommand(string selectTabIndex)
        {
            // Tab "0" needs the clock permission and tab "1" the appointment permission. When it
            // is missing, UserAuth asks for authorization and only a false result stops the
            // command. Any other tab value skips both checks and opens the view directly.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.点钟操作) && selectTabIndex == "0")
            {
                var win = new UserAuth(EnumPermission.点钟操作);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }
            else if(!BaseHelper.OnlyCheckPermission(EnumPermission.预约操作) && selectTabIndex == "1")
            {
                var win = new UserAuth(EnumPermission.预约操作);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }

            }

            // The view receives the whole RoomList plus the tab index. Its dialog result is not
            // checked, so the refresh below runs however it was closed.
            var view = new View.RoomManageFolder.RoomAboutManageView(RoomList, selectTabIndex);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
            GetRightAboutList();

            // A PageDisplayType of 1 refreshes tvm. Any other value refreshes this view model with
            // RefreshData(false).
            if (appearancesettingDto.PageDisplayType == 1)
            {
                tvm.RefreshData();
            }
            else
            {
                RefreshData(false);
            }
        }

        private void AcitonOpenLightCommand()
        {
            // The same authorization gate as the other commands: a missing light-on permission
            // opens UserAuth, and a false result ends the command before any room check.
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.灯光开灯按钮))
            {
                var win = new UserAuth(EnumPermission.灯光开灯按钮);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (SelectRoom is null)
            {
                CMessageBox.Show("您还未选择房间，无法打开灯光！");
                return;
            }

            // The success toast is shown before OpenCloseLight is called, so it reports the
            // request, not the outcome. The log line records room name, port and lamp number.
            CMessageBox.ShowSuccess("打开灯光");
            string message = "房间：" + SelectRoom.name + ",端口号：" + SelectRoom.lampport + ",灯控编号：" + SelectRoom.lampnum + ",手动执行开灯流程";
            Log4NetService.NotesToFile(message);
            // The call gets the lamp port, lamp number, direction and room id. Its outcome is not
            // checked here.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, OpenClose.open, SelectRoom.roomid);
        }

        private void AcitonCloseLightCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.灯光关灯按钮))
            {
                var win = new UserAuth(EnumPermission.灯光关灯按钮);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (SelectRoom is null)
            {
                CMessageBox.Show("您还未选择房间，无法关闭灯光！");
                return;
            }

            CMessageBox.ShowSuccess("关闭灯光");
            string message = "房间：" + SelectRoom.name + ",端口号：" + SelectRoom.lampport + ",灯控编号：" + SelectRoom.lampnum + ",手动执行关灯流程";
            Log4NetService.NotesToFile(message);
            // Mirrors the light-on command, differing only in OpenClose.close and the texts.
            CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, OpenClose.close, SelectRoom.roomid);
        }

        /// <summary>
        /// 联房打开窗口
        /// </summary>
        private void AcitonAlRoomCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.联房))
            {
                var win = new UserAuth(EnumPermission.联房);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            // Unlike the light commands, a missing room ends this command silently with no
            // message.
            if (SelectRoom is null)
            {
                return;
            }

            string message = "房间：" + SelectRoom.name + "联房开始";
            Log4NetService.NotesToFile(message);
            // The merge view receives the full RoomList as well as the selected room.
            var view = new RoomMergeView(RoomList, SelectRoom);
            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            view.ShowDialog();
            // Only an explicit false result skips the rest. Otherwise the end is logged and
            // UpdateAllRoomInfo rebuilds every room rather than RefreshData.
            if (view.DialogResult == false)
            {
                return;
            }

            message = "房间：" + SelectRoom.name + "联房结束";
            Log4NetService.NotesToFile(message);
            UpdateAllRoomInfo();

        }

        /// <summary>
        /// 房间床位管理
        /// </summary>
        private void ActionRoomBedManageCommand()
        {
            // Bed management has no permission check; a selected room is the only precondition.
            if (SelectRoom is null)
            {
                return;
            }

            var message = "房间：" + SelectRoom.name + "开始操作床位";
            Log4NetService.NotesToFile(message);
            var view = new RoomBedManageView(SelectRoom);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }
            message = "房间：" + SelectRoom.name + "操作床位结束";
            Log4NetService.NotesToFile(message);
            // Runs only when the dialog did not return false.
            RefreshData(false);
        }

        /// <summary>
        /// 修改上钟时间
        /// </summary>
        private void ActionUpdateOnClockCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.修改上钟时间))
            {
                var win = new UserAuth(EnumPermission.修改上钟时间);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            // Works on the selected detail line (SelectRoomDetails), not on the room, so a room
            // without a selected line does nothing.
            if (this.SelectRoomDetails is null)
            {
                return;
            }

            var message = "项目：" + SelectRoomDetails.Name + "开始修改上钟时间";
            Log4NetService.NotesToFile(message);
            var view = new View.RoomManageFolder.RoomUpdateOnClockView(SelectRoomDetails);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }
            // The new start time is copied into the local line before the online check. The line
            // therefore shows it even when offline or when the server call fails.
            var viewModel = view.DataContext as RoomUpdateOnClockViewModel;
            this.SelectRoomDetails.StartDateTime = viewModel.NewStartDatetime;
            if (CommBusiness.systemParam.IsOnline)
            {
                // On failure the message is only logged and the user sees nothing. On success the
                // returned data is loaded and the room view rebuilt, and the early return skips
                // the offline branch.
                BusinessResult result = apiRoomBusiness.UpdateClockTime(SelectRoomDetails.billid, viewModel.NewStartDatetime, 0);
                if (!result.Success)
                {
                    Log4NetService.NotesToFile(result.Message);
                    return;
                }
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                NewRefreshRoomInfo();
                return;
            }
            else
            {
                // Offline, nothing is sent; the local start time set above stays as it is.
                CMessageBox.Show("当前断网无法通知修改上钟时间");
                Log4NetService.NotesToFile("当前断网无法通知修改上钟时间");
            }
        }

        /// <summary>
        /// 换项目
        /// </summary>
        private void ActionReplaceProjectCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.换项目))
            {
                var win = new UserAuth(EnumPermission.换项目);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (this.SelectRoomDetails is null)
            {
                return;
            }

            var message = "项目：" + SelectRoomDetails.Name + "换项目开始";
            Log4NetService.NotesToFile(message);
            var view = new RoomReplaceProjectView(SelectRoomDetails);
            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }

            var viewModel = view.DataContext as RoomReplaceProjectViewModel;
            // The line is rewritten only when a project was picked. It is reset to one unit at the
            // project's Price for original, actual and sell price, marked not given, and its
            // Discount is set to 100.
            if (!(viewModel.SelectProject is null))
            {
                Log4NetService.NotesToFile("原项目" + SelectRoomDetails.Name);
                // With POSpcusercodeShow equal to 1 the creator is recorded by user code,
                // otherwise by user name.
                if (CommBusiness.POSpcusercodeShow == 1)
                {
                    SelectRoomDetails.createname = CommBusiness.systemParam.SysUserModel.code;
                }
                else
                {
                    SelectRoomDetails.createname = CommBusiness.systemParam.SysUserModel.name;
                }
                SelectRoomDetails.Count = 1;
                SelectRoomDetails.Name = viewModel.SelectProject.name;
                SelectRoomDetails.OrderDateTime = CommBusiness.GetDateTimeNow();
                SelectRoomDetails.IsGiving = false;
                SelectRoomDetails.OriginalPrice = viewModel.SelectProject.Price;
                SelectRoomDetails.ActualPrice = viewModel.SelectProject.Price;
                SelectRoomDetails.IsSelected = true;
                SelectRoomDetails.SellPrice = viewModel.SelectProject.Price;
                SelectRoomDetails.projectId = viewModel.SelectProject.projectid;
                SelectRoomDetails.Discount = new decimal(100);
                Log4NetService.NotesToFile("现项目" + SelectRoomDetails.Name);
            }
            // UpdateProject is sent even when no project was picked, in which case it carries the
            // unchanged line.
            if (CommBusiness.systemParam.IsOnline)
            {
                BusinessResult result = this.apiRoomBusiness.UpdateProject(SelectRoomDetails);
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    // Printing happens only after the server accepted the change, with false as
                    // the second argument.
                    RoomOperationHelper.PrintProjectInfo(SelectRoomDetails, false);
                    NewRefreshRoomInfo();
                }
                else
                {
                    // On failure the local edits above stay in SelectRoomDetails, and the end log
                    // is skipped by the return.
                    Log4NetService.NotesToFile("换项目失败" + result.Message);
                    return;
                }
            }
            else
            {
                // Offline, the edited line is kept locally and only a message is shown.
                CMessageBox.Show("当前断网无法通知app,app消息暂不能同步");
            }
            Log4NetService.NotesToFile("换项目结束");
        }

        /// <summary>
        /// 更换项目
        /// </summary>
        /// <param name="project"></param>
        private void UpdateProjectMethods(UpdateProjectDto project)
        {
            // Handles a project change that arrives from the app side, so there is no permission
            // check or dialog.
            Log4NetService.NotesToFile("app端项目换项目：" + project.billid);

            // SelectProject is called with the bill id first. The rest runs only if
            // SelectRoomDetails is non-null afterwards.
            SelectProject(project.billid);
            if (this.SelectRoomDetails != null)
            {
                var message = "项目：" + SelectRoomDetails.Name + "换项目开始";
                Log4NetService.NotesToFile(message);
                Log4NetService.NotesToFile("原项目" + SelectRoomDetails.Name);
                SelectRoomDetails.Name = project.projectname;
                SelectRoomDetails.IsGiving = false;
                // Original and actual price are unit price times quantity, while SellPrice keeps
                // the unit price. For example, price 98 and qty 2 give 196, 196 and 98. Count and
                // createname are not touched here.
                SelectRoomDetails.OriginalPrice = project.price * project.qty;
                SelectRoomDetails.ActualPrice = project.price * project.qty;
                SelectRoomDetails.IsSelected = true;
                SelectRoomDetails.SellPrice = project.price;
                SelectRoomDetails.projectId = project.projectid;
                SelectRoomDetails.Discount = new decimal(100);
                Log4NetService.NotesToFile("现项目" + SelectRoomDetails.Name);

                // The line is mapped to t_technician_order and written through technicianBusiness
                // only. No apiRoomBusiness call or screen refresh follows.
                var tmodel = DtoMapper.Convert<RoomDetailsDto, t_technician_order>(SelectRoomDetails);
                technicianBusiness.UpdateTechnicianOrder(tmodel);
                Log4NetService.NotesToFile("app端项目换项目结束");
            }
        }

        /// <summary>
        /// 换技师
        /// </summary>
        private void ActionReplaceTechnicianCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.换技师))
            {
                var win = new UserAuth(EnumPermission.换技师);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (SelectRoomDetails is null)
            {
                return;
            }

            var message = "项目：" + SelectRoomDetails.Name + "换技师开始";
            Log4NetService.NotesToFile(message);
            var view = new RoomReplaceTechnicianView(this.SelectRoomDetails);
            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }

            //页面绑定数据
            var viewModel = view.DataContext as RoomReplaceTechnicianViewModel;
            
            string _UserId = string.Empty;
            string _SelectTecName = string.Empty;
            string _SelectTecCode = string.Empty;
            // The technician is read by reflection, so its runtime type must have userid, name and
            // code properties with non-null values or ToString throws. With no technician picked,
            // the three empty strings are still sent.
            if (!(viewModel.SelectTechnician is null))
            {
                _UserId = viewModel.SelectTechnician.GetType().GetProperty("userid").GetValue(viewModel.SelectTechnician).ToString();
                _SelectTecName = viewModel.SelectTechnician.GetType().GetProperty("name").GetValue(viewModel.SelectTechnician).ToString();
                _SelectTecCode = viewModel.SelectTechnician.GetType().GetProperty("code").GetValue(viewModel.SelectTechnician).ToString();
            }
            //换技师
            IApiUserBusiness userBusiness = new ApiUserBusiness();
            // Price defaults to 0 and type to the line's current ctype. Both are kept when no
            // clock way is checked.
            decimal price = 0;
            string type = SelectRoomDetails.ctype;
            var project = projectBusiness.GetProjectByProjectId(SelectRoomDetails.projectId);
            // Only the first checked clock way counts; null means none is checked.
            var clockWayEnum = viewModel.ClockWays.FirstOrDefault(i => i.IsChecked)?.ClockWayEnum;
            if (clockWayEnum != null)
            {
                // Each clock way picks its own project price and type code: 单钟 uses lprice and
                // "1", X钟 dprice and "3", C钟 cprice and "4", 选钟 xprice and "2".
                switch (clockWayEnum)
                {
                    case ClockWayEnum.单钟:
                        price = project.lprice;
                        type = "1";
                        break;
                    case ClockWayEnum.X钟:
                        price = project.dprice;
                        type = "3";
                        break;
                    case ClockWayEnum.C钟:
                        price = project.cprice;
                        type = "4";
                        break;
                    case ClockWayEnum.选钟:
                        price = project.xprice;
                        type = "2";
                        break;
                    default:
                        break;
                }
            }

            // For example, a cprice of 120 with Count 2 gives a subtotal of 240. With no clock way
            // checked, both price and subtotal are 0.
            var subtotal = price * SelectRoomDetails.Count;
            // The bill id is kept so the same line can be found again in SelectDetailsList after
            // SetDataSource reloads it.
            var selectbillid = SelectRoomDetails.billid;
            BusinessResult bussresult = userBusiness.UpdateTid(SelectRoomDetails.billid, _UserId, _SelectTecName, price, subtotal, SelectRoomDetails.Count, type, _SelectTecCode, 0, viewModel?.SelectTlid, viewModel?.SelectSexId);

            //刷新
            if (!bussresult.Success)
            {


                // The failure text is the localized prefix followed by the server's message.
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg22, "") + bussresult.Message);
                return;
            }

            // When the server returns no Data, the room view is not reloaded, but technician data
            // is still refreshed below.
            if (!(bussresult.Data is null))
            {
                RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, bussresult, HandCardList, HandCardIsChecked);
                SelectRoomDetails = SelectDetailsList.FirstOrDefault(i=>i.billid==selectbillid);
                if (HandCardIsChecked && SelectHandCard != null)
                {
                    SelectHandCardAction(SelectHandCard);
                }
                else
                {
                    NewRefreshRoomInfo();
                }

            }
            // Refreshes technician data after every successful call, whether or not Data came
            // back.
            RefreshTechnicianData();
            Log4NetService.NotesToFile("换技师结束");
        }

        /// <summary>
        /// 点击打折按钮命令
        /// </summary>
        private void ActionDiscountCommand(string operation)
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.打折))
            {
                var win = new UserAuth(EnumPermission.打折);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (SelectRoomDetails == null)
            {
                return;
            }

            // A line of type 1 is refused when dscflag is not 1. Lines of other types reach the
            // dialog whatever their dscflag.
            if (SelectRoomDetails.dscflag != 1 && SelectRoomDetails.type == 1)
            {
                CMessageBox.Show("该商品不能打折,请到后台设置");
                return;
            }

            // The discount view gets the line and its type.
            var view = new View.RoomManageFolder.RoomDetailDiscountView(this.SelectRoomDetails, SelectRoomDetails.type);
            view.Owner = OwnerWindow;
            BaseHelper.WindowTopmoust(view);
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }

            // This method sends nothing itself; after the dialog it only refreshes. Operation mode
            // "2" or hand-card mode skips the room name display and RefreshData.
            if (CommBusiness.OperationMode != "2" && !HandCardIsChecked)
            {
                SelectRoom.DisplayTName(SelectDetailsList);
                RefreshData(false);
            }

            if (HandCardIsChecked && SelectHandCard != null)
            {
                SelectHandCardAction(SelectHandCard);
            }
        }

        /// <summary>
        /// 换推卡人
        /// </summary>
        private void ActionReplaceRefereesCommand(string operation)
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.换推卡人))
            {
                var win = new UserAuth(EnumPermission.换推卡人);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            if (this.SelectRoomDetails is null)
            {
                return;
            }
            var view = new RoomReplaceRefereesView(this.SelectRoomDetails, operation);
            BaseHelper.WindowTopmoust(view);
            view.Owner = OwnerWindow;
            view.ShowDialog();
            if (view.DialogResult == false)
            {
                return;
            }

            var viewModel = view.DataContext as RoomUpdateRefereesViewModel;
            if (!(viewModel.SelectReferees is null))
            {
                // Operation "1" changes the referrer of the one selected line by its onlyid. Any
                // other value changes it for every project under the line's bill id.
                if (operation == "1")
                {
                    // The referrer is read by reflection, so its type must expose userid, jobid,
                    // name and tlid. Room and hand card ids come from the current selection and
                    // are null when nothing is selected.
                    UpdateProductRefDto dto = new UpdateProductRefDto
                    {
                        onlyid = SelectRoomDetails.onlyid,
                        refid = viewModel.SelectReferees.GetType().GetProperty("userid").GetValue(viewModel.SelectReferees).ToString(),
                        refjobid = viewModel.SelectReferees.GetType().GetProperty("jobid").GetValue(viewModel.SelectReferees).ToString(),
                        refname = viewModel.SelectReferees.GetType().GetProperty("name").GetValue(viewModel.SelectReferees).ToString(),
                        reftlid = viewModel.SelectReferees.GetType().GetProperty("tlid").GetValue(viewModel.SelectReferees).ToString(),
                        roomid = SelectRoom?.roomid,
                        handcardid = SelectHandCard?.handcardid
                    };
                    var result = apiRoomBusiness.UpdateProductRef(dto);
                    if (result.Success)
                    {
                        if (!(result.Data is null))
                        {
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            if (HandCardIsChecked && SelectHandCard != null)
                            {
                                SelectHandCardAction(SelectHandCard);
                            }
                            else
                            {
                                NewRefreshRoomInfo();
                            }
                        }
                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }

                }
                else
                {
                    //换所有项目的推卡人
                    var result = apiRoomBusiness.UpdateProjectRefid(this.SelectRoomDetails.billid, viewModel.SelectReferees.GetType().GetProperty("userid").GetValue(viewModel.SelectReferees).ToString(), SelectRoomDetails.roomid, SelectRoomDetails.handcardid);

                    // This branch takes room and hand card from the detail line itself and sends
                    // only the referrer's userid. After success only the hand-card view is
                    // re-applied, with no NewRefreshRoomInfo when HandCardIsChecked is false.
                    if (result.Success)
                    {
                        if (!(result.Data is null))
                        {
                            RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                            if (HandCardIsChecked && SelectHandCard != null)
                            {
                                SelectHandCardAction(SelectHandCard);
                            }
                        }
                    }
                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// 商品配送
        /// </summary>
        private void ActionDistributionCommand()
        {
            if (!BaseHelper.OnlyCheckPermission(EnumPermission.商品配送))
            {
                var win = new UserAuth(EnumPermission.商品配送);
                var diaresult = win.ShowDialog();
                if (diaresult == false)
                {
                    return;
                }
            }

            // At least one selected line is required before either path runs.
            if (SelectDetailsList.Where(i => i.IsSelected).Count() == 0)
            {
                CMessageBox.Show("请选择配送的项目或者商品");
                return;
            }
            foreach (var item in SelectDetailsList.Where(i => i.IsSelected && i.PayStatus == 0))
            {
                if(item.PayStatus == 1)
                {
                    CMessageBox.Show("商品"+item.Name+"已经支付,无法操作");
                    return;
                }
            }

            //到后台已经被配送
            if (SelectRoomDetails.State == 1)
            {
                // Which path runs depends only on the State of SelectRoomDetails, not on every
                // selected line. State 1 leads here, to cancelling delivery.
                var removeList = SelectDetailsList.Where(i => i.IsSelected && i.State == 1 && i.PayStatus == 0).Select(i => i.Name);
                // The confirmation lists the names of selected, unpaid lines with State 1. Any
                // answer other than Yes cancels.
                if (CMessageBox.Show($"取消配送商品【{string.Join(",", removeList)}】？", "取消配送", CMessageBoxButton.YesNO) != CMessageBoxResult.Yes)
                {
                    return;
                }
                // The payload narrows further to Type 1 lines and carries only each onlyid. A
                // listed line of another type is named in the prompt but not sent.
                var distributions = SelectDetailsList.Where(i => i.IsSelected && i.State == 1&&i.Type==1 &&i.PayStatus == 0).Select(i =>new { i.onlyid}).ToList<object>();
                // ToProduct serves both cancelling and delivering; what differs is the payload.
                // Cancel entries hold only onlyid, while delivery entries also carry a counter.
                var result= apiRoomBusiness.ToProduct(SelectRoom?.roomid, distributions, SelectHandCard?.handcardid);


                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                    else
                    {
                        NewRefreshRoomInfo();
                    }
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                // Reached only after a successful call, since the failure branch returns.
                CMessageBox.ShowSuccess("取消配送成功");
            }
            //没有配送打开窗口
            else
            {
                // The view is given the selected, undelivered (State 0) Type 1 lines, plus room,
                // bed and hand card numbers taken from SelectRoomDetails.
                var view = new RoomDeliveryProductView(SelectDetailsList.Where(i => i.IsSelected && i.State == 0 && i.Type == 1).ToList(), SelectRoomDetails.roomname, SelectRoomDetails.bedname, SelectRoomDetails.handcardno);
                view.Owner = OwnerWindow;
                BaseHelper.WindowTopmoust(view);
                view.ShowDialog();
                // Unlike the other dialogs here, a null result also cancels; only true continues.
                if (!view.DialogResult.HasValue || !view.DialogResult.Value)
                {
                    return;
                }

                var viewModel = view.DataContext as RoomDeliveryProductViewModel;
                // If no row was checked in the dialog, the command ends without a message.
                if (!viewModel.DistributionList.Where(i => i.IsChecked).Any())
                {
                    return;
                }
                // Each checked row sends its onlyid with the counter chosen in the dialog, both id
                // and name.
                var distributions = viewModel.DistributionList.Where(i => i.IsChecked).Select(i => new { counterid = i.SelectCounterid, onlyid = i.onlyid, countername = i.selectcountername }).ToList<object>();
                var result = apiRoomBusiness.ToProduct(SelectRoom?.roomid, distributions, SelectHandCard?.handcardid);
                if (result.Success)
                {
                    RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, result, HandCardList, HandCardIsChecked);
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(SelectHandCard);
                    }
                    else
                    {
                        NewRefreshRoomInfo();
                    }
                }
                else
                {
                    CMessageBox.Show(result.Message);
                    return;
                }
                // Shown only after the server accepted the delivery and the view was refreshed.
                CMessageBox.ShowSuccess("配送成功");
            }
        }
    }
}
