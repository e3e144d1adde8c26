/*
 * Backs the dialog that creates, edits, checks in or queues an appointment: one t_about_masterDto
 * plus one t_about_detailDto row per guest in Aboutdetail. The integer operation given to the
 * constructor picks the title, which of the appointment or waiting panels shows, and the defaults:
 * 0 "新增预约", 1 "预约入客", 2 "修改预约", 3 "新增等待", 4 "修改等待". Setting Qty runs QtyChange, which builds,
 * grows or trims Aboutdetail against AboutMaster.qty. Each row is filled through the
 * RoomAddAboutDetailsView dialog, and the hand-card text box filters a per-row card list.
 * ActionOkCommand checks the master and every row, then either sends the master through
 * UpdateAbout or only closes when operation is 1.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GalaSoft.MvvmLight.Command;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.RoomManageFolder;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;

//------------------------------------------------------------------------------
//*
//*   主要功能描述：房间管理-新增预约VM
//*
//*------------------------------------------------------------------------------

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// View model for the add/edit appointment window; the operation code, the store flag
    /// chescardflag and CommBusiness.OperationMode together decide which fields are shown and which
    /// checks apply.
    /// </summary>
    public class RoomAddAppointmentViewModel : BaseViewModel
    {
        /// <summary>
        /// The appointment being edited; QtyChange and the SelectReferees setter both write into
        /// it, so it must be set before Qty or SelectReferees is first assigned.
        /// </summary>
        public t_about_masterDto AboutMaster
        {
            get { return m_AboutMaster; }
            set { m_AboutMaster = value; RaisePropertyChanged(() => AboutMaster); }
        }
        /// <summary>
        /// 推荐人
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            get { return m_RefereesList; }
            set { m_RefereesList = value; RaisePropertyChanged(() => RefereesList); }
        }
        /// <summary>
        /// Picking a referee also copies its jobid and name into AboutMaster; setting null leaves
        /// the master's referee fields as they were.
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectReferees; }
            set
            {
                m_SelectReferees = value;
                // Guarded so that clearing the selection does not dereference a null technician.
                if(value != null)
                {
                    AboutMaster.refjobid = value.jobid;
                    AboutMaster.refname = value.name;
                }
                RaisePropertyChanged(() => SelectReferees);
            }
        }
        /// <summary>
        /// Filled from the same GetTJList result as RefereesList, but typed as object for binding.
        /// </summary>
        public ObservableCollection<object> CreateList
        {
            get { return m_CreateList; }
            set { m_CreateList = value; RaisePropertyChanged(() => CreateList); }
        }

        /// <summary>
        /// 预留时间
        /// </summary>
        public ObservableCollection<object> ReserveTimeList
        {
            // Reserve-time choices whose ids are minute counts held as strings: "15", "30" and
            // "60".
            get { return m_ReserveTimeList; }
            set { m_ReserveTimeList = value; RaisePropertyChanged(() => ReserveTimeList); }
        }
        /// <summary>
        /// 客户类型
        /// </summary>
        public ObservableCollection<object> UserTypeList
        {
            // Customer type choices with integer ids 0 and 1.
            get { return m_UserTypeList; }
            set { m_UserTypeList = value; RaisePropertyChanged(() => UserTypeList); }
        }
        /// <summary>
        /// 预约明细
        /// </summary>
        public ObservableCollection<t_about_detailDto> Aboutdetail
        {
            // One row per guest; its count is kept equal to AboutMaster.qty by QtyChange.
            get { return m_Aboutdetail; }
            set { m_Aboutdetail = value; RaisePropertyChanged(() => Aboutdetail); }
        }
        /// <summary>
        /// 人数
        /// </summary>
        public int Qty
        {
            get { return m_Qty; }
            // QtyChange runs before the change is announced, so listeners already see the resized
            // Aboutdetail when they are notified.
            set { m_Qty = value; QtyChange(); RaisePropertyChanged(() => Qty); }
        }
        /// <summary>
        /// 选中ID
        /// </summary>
        public string SelectId
        {
            // Set to "0" after each row edit, the same id that every single-entry RoomList,
            // ProjectList and TList uses.
            get { return m_SelectId; }
            set { m_SelectId = value; RaisePropertyChanged(() => SelectId); }
        }

        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set { m_RoomTypeId = value; RaisePropertyChanged(() => RoomTypeId); }
        }

        public string SelectProjectTypeId
        {
            get { return m_SelectProjectTypeId; }
            set { m_SelectProjectTypeId = value; RaisePropertyChanged(() => SelectProjectTypeId); }
        }
        /// <summary>
        /// Appointment panel; the constructor shows it or WaitingVisibility, never both.
        /// </summary>
        public Visibility AboutVisibility
        {
            get { return m_AboutVisibility; }
            set { m_AboutVisibility = value; RaisePropertyChanged(() => AboutVisibility); }
        }
        public Visibility WaitingVisibility
        {
            get { return m_WaitingVisibility; }
            set { m_WaitingVisibility = value; RaisePropertyChanged(() => WaitingVisibility); }
        }
        /// <summary>
        /// Becomes "1" for operation 3 or when chescardflag is 1; stays empty otherwise.
        /// </summary>
        public string Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; RaisePropertyChanged(() => Tag); }
        }
        /// <summary>
        /// Label text: "手牌信息" in 美发 mode, otherwise a localized string.
        /// </summary>
        public string ConnentText
        {
            get { return m_ConnentText; }
            set { m_ConnentText = value; RaisePropertyChanged(() => ConnentText); }
        }
        public Visibility RoomVisibility
        {
            get { return m_RoomVisibility; }
            set { m_RoomVisibility = value; RaisePropertyChanged(() => RoomVisibility); }
        }
        /// <summary>
        /// Grid row index for the hand-card area: 0 in 美发 mode where the room area is collapsed, 1
        /// otherwise.
        /// </summary>
        public int Handgridrow
        {
            get { return m_Handgridrow; }
            set { m_Handgridrow = value; RaisePropertyChanged(() => Handgridrow); }
        }
        /// <summary>
        /// 选中明细
        /// </summary>
        public ICommand SelectDetailsCommand
        {
            // Each read of these command properties returns a new RelayCommand bound to the
            // matching Action method.
            get { return new RelayCommand<t_about_detailDto>(ActionSelectDetailsCommand); }
        }
        public ICommand SelectTabIndexCommand
        {
            get { return new RelayCommand<string>(ActionSelectTabIndexCommand); }
        }
        /// <summary>
        /// 确定
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        /// <summary>
        /// 手牌改变事件
        /// </summary>
        public ICommand TextChangedCommand
        {
            get { return new RelayCommand<t_about_detailDto>(ActionTextChangedCommand); }
        }
        /// <summary>
        /// 回车
        /// </summary>
        public ICommand TextEnterCommand
        {
            get { return new RelayCommand<t_about_detailDto>(ActionTextEnterCommand); }
        }

        /// <summary>
        /// Sets up defaults, loads an existing appointment's rows or builds new ones, then adjusts
        /// the panels and lists for operation, store flag and OperationMode. operation 1 reads
        /// aboutmaster.status, so it needs a non-null aboutmaster; selectroom is only used when
        /// QtyChange builds fresh rows.
        /// </summary>
        public RoomAddAppointmentViewModel(int operation, t_about_masterDto aboutmaster = null, t_room_infoDto selectroom = null)
        {
            m_SelectId = "0";
            m_RoomTypeId = "0";
            m_SelectProjectTypeId = "0";
            m_AboutVisibility = Visibility.Collapsed;
            m_WaitingVisibility = Visibility.Collapsed;
            m_Tag = "";
            m_ConnentText = "";
            m_Handgridrow = 1;
            apiAboutBusiness = new ApiAboutBusiness();
            technicianBusiness = new TechnicianBusiness();
            apiUserBusiness = new ApiUserBusiness();
            apiRoomBusiness = new ApiRoomBusiness();
            apiHandCardBusiness = new ApiHandCardBusiness();
            handBusiness = new HandBusiness();
            // Fixed reserve-time options; operation 0 defaults to 15 minutes and operation 3 to
            // 120, neither taken from this list.
            ReserveTimeList = new ObservableCollection<object>()
            {
                new {id="15",name= "15分钟" },
                new {id="30",name= "30分钟" },
                new {id="60",name= "60分钟"}
            };

            // Kept for QtyChange, which pre-fills each newly built row with this room and loads
            // its beds or hand cards.
            this._selectroom = selectroom;

            AboutMaster = aboutmaster;
            if (AboutMaster != null)
            {
                // Existing rows are shown as read-only single-entry lists built from their stored
                // names, not from a lookup.
                Aboutdetail = AboutMaster?.aboutdetail?.ToObservableCollection();
                foreach (t_about_detailDto item in Aboutdetail)
                {
                    item.RoomList = new ObservableCollection<object>() {
                     new {id= 0,name= item.roomname }
                    };
                    item.ProjectList = new ObservableCollection<object>() {
                     new {id= 0,name= item.projectname }
                    };

                    // Turns the clock type code 1 to 4 into the label prefix; any other code
                    // leaves the prefix empty.
                    var _clockname = string.Empty;
                    switch (item.ctype)
                    {
                        case 1:
                            _clockname = "轮钟";
                            break;
                        case 2:
                            _clockname = "选钟";
                            break;
                        case 3:
                            _clockname = "点钟";
                            break;
                        case 4:
                            _clockname = "call钟";
                            break;
                    }

                    // With chescardflag other than 1, the technician cell shows prefix and name,
                    // for example ctype 3 with tname "A" gives "点钟-A" and a blank name gives only
                    // "点钟". With chescardflag 1 the technician cell is hidden.
                    if (CommBusiness.systemParam.StoreInfo.chescardflag != 1)
                    {
                        if (string.IsNullOrWhiteSpace(item.tname))
                        {
                            item.TList = new ObservableCollection<object>() {
                               new {id="0",name=_clockname +item.tname }
                             };
                        }
                        else
                        {
                            item.TList = new ObservableCollection<object>() {
                               new {id="0",name=_clockname +"-"+ item.tname }
                             };
                        }
                    }
                    else
                    {
                        item.UserVisibility = Visibility.Hidden;
                    }
                }

                // Aboutdetail is already filled and Qty equals AboutMaster.qty here, so QtyChange
                // takes its zero-difference path and changes no rows.
                Qty = AboutMaster.qty;
            }
            _operation = operation;
            if (operation == 0 || operation == 3)
            {
                WinTitle = "新增预约";
                AboutVisibility = Visibility.Visible;
                WaitingVisibility = Visibility.Collapsed;
                // New appointment: operation 0 books one hour ahead with 15 reserved minutes,
                // operation 3 (a waiting entry) starts now with 120 minutes, and the current user
                // is stored as creator.
                if (AboutMaster == null)
                {
                    AboutMaster = new t_about_masterDto();
                    if (operation == 0)
                    {
                        AboutMaster.tostoretime = DateTime.Now.AddHours(1);
                        AboutMaster.reservemin = 15;
                    }
                    else if (operation == 3)
                    {
                        AboutMaster.tostoretime = DateTime.Now;
                        AboutMaster.reservemin = 120;
                    }
                    AboutMaster.createid = CommBusiness.systemParam.SysUserModel.userid;
                    AboutMaster.createname = CommBusiness.systemParam.SysUserModel.name;
                    AboutMaster.qty = 1;
                    // Aboutdetail is still null at this point, so this assignment makes QtyChange
                    // build exactly one blank row.
                    Qty = AboutMaster.qty;

                    // A technician id left in CommBusiness.sCurrPreGetTechID is applied to that
                    // first row.
                    if (string.IsNullOrWhiteSpace(CommBusiness.sCurrPreGetTechID) == false)
                    {
                        t_about_detailDto detailDto = Aboutdetail.FirstOrDefault() ?? new t_about_detailDto();
                        t_technician_infoDto technician = technicianBusiness.GetTechnicianByUserID(CommBusiness.sCurrPreGetTechID);
                        if (technician != null)
                        {
                            AboutMaster.tid = technician.userid;
                            AboutMaster.tname = technician.name;

                            detailDto.tid = technician.userid;
                            detailDto.tname = technician.name;

                            detailDto.ctype = 3;
                            detailDto.TList = new ObservableCollection<object>() {
                               new {id="0",name="点钟-"+technician.name }
                             };
                            // The blank row from QtyChange is kept as the only row and given the
                            // pre-selected technician as a 点钟 (ctype 3) booking.
                            // CommBusiness.sCurrPreGetTechID is not cleared here;
                            // ActionSelectDetailsCommand clears it when a technician is picked.
                            Aboutdetail.Clear();
                            Aboutdetail.Add(detailDto);
                        }
                    }
                }
                else
                {
                    // Editing an existing entry with operation 0 or 3 trims it to one guest: with
                    // AboutMaster.qty 3, QtyChange removes rows 2 and 1 and sets qty to 1.
                    // selectIndex 2 is the tab the detail dialog opens on.
                    Qty = 1;
                    selectIndex = 2;
                    SelectId = "0";
                }
                QtyChange();
            }
            if (operation == 1)
            {
                WinTitle = "预约入客";
                // Check-in shows the appointment panel only while status is 0; any other status
                // shows the waiting panel.
                if (aboutmaster.status == 0)
                {
                    AboutVisibility = Visibility.Visible;
                    WaitingVisibility = Visibility.Collapsed;
                }
                else
                {
                    AboutVisibility = Visibility.Collapsed;
                    WaitingVisibility = Visibility.Visible;
                }
            }
            else if (operation == 2)
            {
                WinTitle = "修改预约";
                AboutVisibility = Visibility.Visible;
                WaitingVisibility = Visibility.Collapsed;
            }
            else if (operation == 3)
            {
                WinTitle = "新增等待";
                AboutVisibility = Visibility.Collapsed;
                WaitingVisibility = Visibility.Visible;
                Tag = "1";
            }
            else if (operation == 4)
            {
                WinTitle = "修改等待";
                AboutVisibility = Visibility.Collapsed;
                WaitingVisibility = Visibility.Visible;
            }

            if (CommBusiness.systemParam.StoreInfo.chescardflag == 1)
            {
                Tag = "1";
            }

            // If no referees are cached, the user list is refreshed once and fetched again; a
            // second empty or null result leaves both lists empty or null.
            var refereeslist = technicianBusiness.GetTJList();

            if (refereeslist == null || refereeslist.Count == 0)
            {
                //更新人员信息
                MsgBusiness.UpdateUserListAction();
                refereeslist = technicianBusiness.GetTJList();
                // RefereesList and CreateList are each built from their own DeepClone call.
                RefereesList = refereeslist?.DeepClone().ToObservableCollection();
                CreateList = refereeslist?.DeepClone().ToObservableCollection<object>();
            }
            else
            {
                RefereesList = refereeslist?.DeepClone().ToObservableCollection();
                CreateList = refereeslist?.DeepClone().ToObservableCollection<object>();
            }
            UserTypeList = new ObservableCollection<object>()
            {
                new {id=0,name= "普通客户" },
                new {id=1,name= "VIP客户"}
            };

            // Check-in prepares the next step per row: in mode "0" it loads the room's free beds
            // and preselects the first, otherwise it attaches the hand-card list and shows the
            // card picker.
            if (operation == 1)
            {
                if (CommBusiness.OperationMode == "0")
                {
                    foreach (var item in Aboutdetail)
                    {
                        var result = apiRoomBusiness.GetRoomBed(item.roomid);
                        if (result.Success)
                        {
                            // Only beds whose status is RoomRunStatusEnum.空闲 are offered;
                            // SelectBedId stays null when none are free.
                            var bedlist = (result.Data as List<t_room_bedDto>).Where(i => i.bedstatus == (int)RoomRunStatusEnum.空闲);
                            item.BedList = bedlist.ToObservableCollection<object>();
                            item.SelectBedId = bedlist?.FirstOrDefault()?.bedid;
                        }

                        if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                        {
                            item.BedVisibility = Visibility.Visible;
                        }
                    }
                }
                else if (CommBusiness.OperationMode != "0")
                {
                    // One hand-card list is fetched and the same list object is given to every
                    // row.
                    handCardList = handBusiness.GetHandList("", "", "");
                    foreach (var item in Aboutdetail)
                    {
                        item.handCardList = handCardList;
                        item.HandCardVisibility = Visibility.Visible;
                    };
                }
            }

            ConnentText = CommBusiness.OperationMode == OperationModeEnum.美发.ToString("d")
                ? "手牌信息"
                : LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg1, "");

            // 美发 mode has no rooms, so the room column is collapsed and the hand-card area moves
            // up to row 0.
            if (CommBusiness.OperationMode == OperationModeEnum.美发.ToString("d"))
            {
                RoomVisibility = Visibility.Collapsed;
                Handgridrow = 0;
            }
            else
            {
                RoomVisibility = Visibility.Visible;
                Handgridrow = 1;
            }

        }

        private void ActionSelectTabIndexCommand(string selectindex)
        {
           // Expects the tab index as a numeric string; int.Parse throws on anything else.
           selectIndex = int.Parse(selectindex);
        }

        /// <summary>
        /// Opens the detail dialog for one row and, on OK, writes back whichever of room, project
        /// and technician were chosen. Each choice replaces the row's single-entry display list and
        /// resets SelectId.
        /// </summary>
        private void ActionSelectDetailsCommand(t_about_detailDto select)
        {
            // Check-in (operation 1) tells the dialog to show its extra content.
            bool isishow = false;
            if (_operation == 1)
            {
                isishow = true;
            }
            RoomAddAboutDetailsView view = new RoomAddAboutDetailsView(selectIndex, AboutMaster, select, isishow);
            view.Owner = OwnerWindow;
            var result = view.ShowDialog();
            if (result == true)
            {
                RoomAddAboutDetailsViewModel vm = view.DataContext as RoomAddAboutDetailsViewModel;
                // A chosen room is written to both the row and the master, and the row's bed list
                // is reloaded with only free beds, the first preselected.
                if (vm.SelectRoom != null)
                {
                    select.roomid = vm.SelectRoom.roomid;
                    select.roomname = vm.SelectRoom.name;

                    AboutMaster.roomid = vm.SelectRoom.roomid;
                    AboutMaster.roomname = vm.SelectRoom.name;

                    select.RoomList = new ObservableCollection<object>() {
                       new {id= 0,name= vm.SelectRoom.name }
                    };
                    SelectId = "0";

                    var bedResult = apiRoomBusiness.GetRoomBed(vm.SelectRoom.roomid);
                    if (bedResult.Success)
                    {
                        var bedlist = (bedResult.Data as List<t_room_bedDto>).Where(i => i.bedstatus == (int)RoomRunStatusEnum.空闲);
                        select.BedList = bedlist.ToObservableCollection<object>();
                        select.SelectBedId = bedlist?.FirstOrDefault()?.bedid;
                    }
                }

                if (vm.SelectProject != null)
                {
                    select.projectid = vm.SelectProject.projectid;
                    select.projectname = vm.SelectProject.name;
                    // The project's smin is stored as text in min, and tsflag decides whether
                    // ActionOkCommand later checks the technician.
                    select.min = vm.SelectProject.smin.ToString();
                    select.price = vm.SelectProject.Price;
                    select.tsflag = vm.SelectProject.tsflag;
                    select.ProjectList = new ObservableCollection<object>() {
                       new {id= 0,name= vm.SelectProject.name }
                    };
                    SelectId = "0";
                }
                // A named technician forces ctype 3 while a pre-picked technician id is pending
                // and clears that id; otherwise the dialog's clock choice is used.
                if(vm.SelectTechnician != null)
                {
                    t_technician_infoDto technician = vm.SelectTechnician;
                    select.tid = technician.userid;
                    select.tname = technician.name;
                    select.tlid = technician.tlid;

                    select.sex = technician.sex == null ? (int)TechnicianSexEnum.保密 : technician.sex.Value;
                    if (string.IsNullOrWhiteSpace(CommBusiness.sCurrPreGetTechID) == false)
                    {
                        select.ctype = 3;
                        CommBusiness.sCurrPreGetTechID = "";
                    }
                    else
                    {
                        select.ctype = (int)vm.SelectClock;
                    }

                    var _clockname = string.Empty;
                    switch (select.ctype)
                    {
                        case 1:
                            _clockname = "轮钟";
                            break;
                        case 2:
                            _clockname = "选钟";
                            break;
                        case 3:
                            _clockname = "点钟";
                            break;
                        case 4:
                            _clockname = "call钟";
                            break;
                    }
                    // The label format matches the constructor's, for example "选钟-A" for ctype 2.
                    if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                    {
                        if (string.IsNullOrWhiteSpace(select.tname))
                        {
                            select.TList = new ObservableCollection<object>() {
                              new {id="0",name=_clockname +select.tname }
                            };
                        }
                        else
                        {
                            select.TList = new ObservableCollection<object>() {
                              new {id="0",name=_clockname +"-"+ select.tname }
                            };
                        }
                    }
                    else
                    {
                        if (string.IsNullOrWhiteSpace(select.tname))
                        {
                            select.TList = new ObservableCollection<object>() {
                              new {id="0",tname=select.tname }
                            };
                        }
                        else
                        {
                            select.TList = new ObservableCollection<object>() {
                              new {id="0",name=select.tname  }
                            };
                        }
                    }
                    SelectId = "0";
                    // Returning here keeps the final ctype assignment below from overwriting the 3
                    // set for a pre-picked technician.
                    return;
                }
                else if (vm.SelectClock == ClockWayEnum.轮钟 && vm.ProjectRelatedTechnicianList != null)
                {
                    // Round-robin without a named technician keeps only the checked sex and level
                    // of the first related-technician entry, so a later technician can be matched
                    // by them.
                    ProjectRelatedTechnicianDto technician = vm.ProjectRelatedTechnicianList.FirstOrDefault();
                    select.sex = technician.TechnicianSexList.FirstOrDefault(i => i.IsChecked == true).SextValue;
                    select.tlid = technician.TechnicianlevelList.FirstOrDefault(i => i.IsChecked == true).tlid;
                    if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                    {
                        select.TList = new ObservableCollection<object>() {
                          new {id="0",name="轮钟" }
                        };
                    }
                    else
                    {
                        select.TList = new ObservableCollection<object>() {
                          new {id="0",name="" }
                        };
                    }
                }
                // Reached when no technician was named, so the row takes the dialog's clock type
                // as it is.
                select.ctype = (int)vm.SelectClock;
                SelectId = "0";
            }
        }

        /// <summary>
        ///     判断输入的是否是一个合法的手机号
        /// </summary>
        /// <param name="str_handset">输入要判断的字符串</param>
        /// <returns></returns>
        public bool IsHandset(string str_handset)
        {
            // Accepts 11 digits that start with 1 followed by 3 to 9: "13912345678" passes,
            // "12912345678" and "1391234567" fail. ActionOkCommand calls it only after the
            // blank-mobile check, so null never reaches it.
            return System.Text.RegularExpressions.Regex.IsMatch(str_handset, @"^1[3456789]\d{9}$");
        }
        /// <summary>
        /// Validates in a fixed order and stops at the first failure with a message. Waiting
        /// entries (operation 3) skip the name, mobile and project checks but must name a
        /// technician when one is required. Check-in (operation 1) also needs a bed or hand card
        /// and a technician who can take clocks.
        /// </summary>
        private void ActionOkCommand()
        {
            if (Aboutdetail == null || Aboutdetail.Count == 0)
            {
                CMessageBox.Show("请添加预约明细");
                return;
            }
            if (string.IsNullOrWhiteSpace(AboutMaster.name)&& _operation != 3)
            {
                CMessageBox.Show("请输入客户姓名");
                return;
            }
            if (string.IsNullOrWhiteSpace(AboutMaster.mobile)&& _operation != 3)
            {
                CMessageBox.Show("请输入客户电话");
                return;
            }
            if (_operation != 3)
                if (!IsHandset(AboutMaster.mobile))
                {
                    CMessageBox.Show("请输入正确电话号码");
                    return;
                }
            // A reservemin of 0 means no reserve time was chosen.
            if (AboutMaster.reservemin == 0)
            {
                CMessageBox.Show("请选择预留时间");
                return;
            }

            foreach (var item in Aboutdetail)
            {
                // A room is required on every row except in OperationMode "2".
                if (string.IsNullOrWhiteSpace(item.roomid) && CommBusiness.OperationMode != "2")
                {
                    CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg2, ""));
                    return;
                }
                if(CommBusiness.systemParam.StoreInfo.chescardflag != 1)
                if (string.IsNullOrWhiteSpace(item.projectid) && _operation != 3)
                {
                    CMessageBox.Show("请选择项目");
                    return;
                }
                // A bed is only required at check-in in mode "0" with chescardflag 0, the same
                // case in which the constructor shows the bed picker.
                if (string.IsNullOrWhiteSpace(item.SelectBedId) && CommBusiness.OperationMode == "0" && _operation == 1 && CommBusiness.systemParam.StoreInfo.chescardflag == 0)
                {
                    CMessageBox.Show("请选择床位");
                    return;
                }
                // Outside mode "0", check-in needs a hand card picked from the popup list, unless
                // chescardflag is 1.
                if (CommBusiness.systemParam.StoreInfo.chescardflag != 1)
                if (item.SelectHandCard == null && CommBusiness.OperationMode != "0" && _operation == 1)
                {
                    CMessageBox.Show("请选择手牌");
                    return;
                }
                // Technician checks apply only to rows whose clock type is not round-robin and
                // whose project has tsflag 1.
                if (item.ctype != (int)ClockWayEnum.轮钟 && item.tsflag == 1)
                {
                    if (string.IsNullOrWhiteSpace(item.tid) && _operation == 3)
                    {
                        CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg3,""));
                        return;
                    }

                    t_technician_infoDto technician = null;
                    // The technician is fetched again so the check uses the current status rather
                    // than the one held in the row.
                    var result = apiUserBusiness.GetUserInfo(item.tid);
                    if (result.Success)
                    {
                        technician = (result.Data as t_technician_infoDto);
                    }
                    if (technician == null)
                    {
                        CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg4, ""));
                        return;
                    }
                    else
                    {
                        if (_operation == 1)
                        {
                            string tstatus = string.Empty;
                            // The status code 0 to 6 is turned into text only for the refusal
                            // message below.
                            switch (technician.tstatus)
                            {
                                case 0:
                                    tstatus = "空闲";
                                    break;
                                case 1:
                                    tstatus = "休息";
                                    break;
                                case 2:
                                    tstatus = "请假";
                                    break;
                                case 3:
                                    tstatus = "圈牌";
                                    break;
                                case 4:
                                    tstatus = "预约";
                                    break;
                                case 5:
                                    tstatus = "未上钟";
                                    break;
                                case 6:
                                    tstatus = "服务中";
                                    break;
                            }

                            // At check-in, a technician whose clockflag is 否 is refused outright,
                            // and one on rest or leave is refused with name and status, for
                            // example "【A】休息".
                            if(technician.clockflag == (int)YesNoEnum.否)
                            {
                                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg5,""));
                                return;
                            }

                            if (technician.tstatus == (int)TechnicianStatusEnum.休息 || technician.tstatus == (int)TechnicianStatusEnum.请假)
                            {
                                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg6, "") + "【" + technician.name + "】" + tstatus + ",请更换其他" + LangHelper.GetXmlLocalizedString(Constants.Appointment_AddAppointmentMsg7,""));
                                return;
                            }
                        }
                    }
                }
            }
            
            // Rows are copied into the master only after every check passes; the referee id keeps
            // its old value when no referee is selected.
            AboutMaster.aboutdetail = Aboutdetail?.ToList();
            AboutMaster.refid = SelectReferees?.userid ?? AboutMaster.refid;
            // Every operation except check-in saves the appointment as 预约中 through UpdateAbout and
            // only while online; the window closes on success and shows the server message on
            // failure.
            if (_operation != 1)
            {
                AboutMaster.status = (int)AboutStatusEnum.预约中;

                if (CommBusiness.systemParam.IsOnline)
                {
                    var result = apiAboutBusiness.UpdateAbout(AboutMaster);
                    if (result.Success)
                        _OkcloseAction();
                    else
                        CMessageBox.Show(result.Message);
                }
                else
                {
                    CMessageBox.Show("请联网后操作");
                }
            }
            else
            {
                // Check-in closes the window without sending anything through apiAboutBusiness.
                _OkcloseAction();
            }
        }
        /// <summary>
        /// Keeps Aboutdetail in step with Qty, with AboutMaster.qty holding the current row count.
        /// The first call builds Qty rows; later calls append blank rows or remove rows from the
        /// end and then store Qty into AboutMaster.qty. The first build reads AboutMaster's referee
        /// fields, so AboutMaster must already be set.
        /// </summary>
        private void QtyChange()
        {
            if (Aboutdetail == null)
            {
                Aboutdetail = new ObservableCollection<t_about_detailDto>();
                for (int i = 0; i < Qty; i++)
                {
                    t_about_detailDto detailDto = new t_about_detailDto()
                    {
                        sid = CommBusiness.SID,
                        spid = CommBusiness.SPID,
                        refid = AboutMaster.refid,
                        refname = AboutMaster.refname,
                        refjobid = AboutMaster.refjobid,
                        UserVisibility = CommBusiness.systemParam.StoreInfo.chescardflag == 1 ? Visibility.Collapsed : Visibility.Visible
                    };

                    // Rows built while a room was passed in start on that room: mode "0" loads its
                    // free beds without preselecting one; other modes load hand cards.
                    if(_selectroom != null)
                    {
                        detailDto.roomid = _selectroom.roomid;
                        detailDto.roomname = _selectroom.name;
                        if (CommBusiness.OperationMode == "0")
                        {
                            detailDto.RoomList = new ObservableCollection<object>() {
                                new {id= 0,name= _selectroom.name }
                            };
                            // The first-build branch does not update AboutMaster.qty, so that
                            // value must already equal Qty when the build runs, as it does in the
                            // constructor.
                            var result = apiRoomBusiness.GetRoomBed(_selectroom.roomid);
                            if (result.Success)
                            {
                                detailDto.BedList = (result.Data as List<t_room_bedDto>).Where(j => j.bedstatus == (int)RoomRunStatusEnum.空闲).ToObservableCollection<object>();
                            }
                        }
                        else
                        {
                            //请求手牌接口
                            var result = apiHandCardBusiness.GetHandcardList("","","",1,9999,"");
                            // Requests page 1 with size 9999 so a single call returns the full
                            // card list, which is mapped to t_handcard_infoDto and shared by all
                            // rows.
                            if (result.Success)
                            {
                                var handCard = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(result.Data as List<GetHandCardListDto>);
                                handCardList = handCard;
                                detailDto.handCardList = handCardList;
                            }
                        }
                    }

                    if (CommBusiness.OperationMode != "0" && _operation == 1)
                    {
                        detailDto.HandCardVisibility = Visibility.Visible;
                    }

                    Aboutdetail.Add(detailDto);
                }
            }
            else
            {
                if (AboutMaster == null)
                {
                    AboutMaster = new t_about_masterDto();
                    AboutMaster.qty = 1;
                }
                // Growing from qty 2 to Qty 4 appends two rows carrying the master's bill id,
                // referee and remark, then stores 4.
                if (Qty > AboutMaster.qty)
                {
                    for (int i = 0; i < (Qty - AboutMaster.qty); i++)
                    {
                        Aboutdetail.Add(new t_about_detailDto
                        {
                            billid = AboutMaster.billid,
                            refid = AboutMaster.refid,
                            refname = AboutMaster.refname,
                            refjobid = AboutMaster.refjobid,
                            remark = AboutMaster.remark,
                            sid = CommBusiness.SID,
                            spid = CommBusiness.SPID,
                            HandCardVisibility = CommBusiness.OperationMode != "0" && _operation == 1 ? Visibility.Visible : Visibility.Collapsed,
                            UserVisibility = CommBusiness.systemParam.StoreInfo.chescardflag == 1? Visibility.Collapsed : Visibility.Visible
                        });
                    }
                }
                else
                {
                    // Shrinking from qty 4 to Qty 2 gives number 2: indexes 3 and 2 are removed,
                    // qty becomes 2 and the method returns. Equal counts return at once with
                    // nothing changed.
                    int number = AboutMaster.qty - Qty;
                    if (number == 0)
                        return;

                    int k = 0;
                    for (int i = (AboutMaster.qty - 1); i >= 0; i--)
                    {
                        if (Aboutdetail == null)
                        {
                            return;
                        }
                        // Rows are removed from the end, so the rows the user filled first are
                        // kept.
                        Aboutdetail.RemoveAt(i);
                        k++;
                        if (k == number)
                        {
                            AboutMaster.qty = Qty;
                            return;
                        }
                    }
                }
                AboutMaster.qty = Qty;
            }
        }

        /// <summary>
        /// Filters the row's cards to those whose number contains the typed text, shortest first.
        /// Typing "12" lists "12", then "112", then "1200". The popup opens only when something
        /// matches, and a blank box closes it and clears the chosen card.
        /// </summary>
        private void ActionTextChangedCommand(t_about_detailDto detailDto)
        {
            if (string.IsNullOrWhiteSpace(detailDto.NewHandCardNo))
            {
                // 关闭Pop  
                detailDto.IsOpen = false;
                detailDto.SelectHandCard = null;
                return;
            }
           
            // Without a loaded card list there is nothing to filter and the popup is left as it
            // is.
            if (detailDto.handCardList == null)
                return;
            detailDto.HandCardList = detailDto.handCardList.Where(i => i.handcardno.Contains(detailDto.NewHandCardNo)).OrderBy(i=>i.handcardno.Length).ToObservableCollection();

            if (detailDto.HandCardList != null && detailDto.HandCardList.Any())
            {
                detailDto.IsOpen = true;
            }
            else
            {
                detailDto.IsOpen = false;
            }
        }
        /// <summary>
        /// On Enter the match is exact and on snnum rather than handcardno, so only a card whose
        /// snnum equals the text is listed.
        /// </summary>
        private void ActionTextEnterCommand(t_about_detailDto detaildto)
        {
            if (string.IsNullOrWhiteSpace(detaildto.NewHandCardNo))
            {
                detaildto.IsOpen = false;
                detaildto.SelectHandCard = null;
                return;
            }
            if (detaildto.handCardList == null)
                return;
            detaildto.HandCardList = detaildto.handCardList.Where(i => i.snnum == detaildto.NewHandCardNo).OrderBy(i=>i.handcardno.Length).ToObservableCollection();

            if (detaildto.HandCardList != null && detaildto.HandCardList.Any())
            {
                detaildto.IsOpen = true;
            }
            else
            {
                detaildto.IsOpen = false;
            }
        }

        private Models.DtoModels.t_about_masterDto m_AboutMaster;
        private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_technician_infoDto> m_RefereesList;
        private Models.DtoModels.t_technician_infoDto m_SelectReferees;
        private System.Collections.ObjectModel.ObservableCollection<object> m_CreateList;
        private System.Collections.ObjectModel.ObservableCollection<object> m_ReserveTimeList;
        private System.Collections.ObjectModel.ObservableCollection<object> m_UserTypeList;
        private System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_about_detailDto> m_Aboutdetail;
        /// <summary>
        /// Backing value for Qty; AboutMaster.qty is the row count that QtyChange compares against
        /// it.
        /// </summary>
        private int m_Qty;
        /// <summary>
        /// Last hand-card list loaded; every row given a list holds the same list object.
        /// </summary>
        private System.Collections.Generic.List<Models.DtoModels.t_handcard_infoDto> handCardList;
        /// <summary>
        /// Room passed to the constructor; may be null.
        /// </summary>
        private Models.DtoModels.t_room_infoDto _selectroom;
        private string m_SelectId;
        private string m_RoomTypeId;
        private string m_SelectProjectTypeId;
        private System.Windows.Visibility m_AboutVisibility;
        private System.Windows.Visibility m_WaitingVisibility;
        /// <summary>
        /// Operation code from the constructor (0 to 4); it picks the title, the defaults and which
        /// checks ActionOkCommand runs.
        /// </summary>
        private int _operation;
        private string m_Tag;
        private string m_ConnentText;
        private System.Windows.Visibility m_RoomVisibility;
        private int m_Handgridrow;
        /// <summary>
        /// Tab index passed to the detail dialog; set from the tab command or to 2 when an existing
        /// entry is edited with operation 0 or 3.
        /// </summary>
        private int selectIndex;
        /// <summary>
        /// Business services created in the constructor and used for saving, technician and user
        /// lookups, beds and hand cards.
        /// </summary>
        IApiAboutBusiness apiAboutBusiness;
        ITechnicianBusiness technicianBusiness;
        IApiUserBusiness apiUserBusiness;
        IApiRoomBusiness apiRoomBusiness;
        IApiHandCardBusiness apiHandCardBusiness;
        IHandBusiness handBusiness;
    }
}
