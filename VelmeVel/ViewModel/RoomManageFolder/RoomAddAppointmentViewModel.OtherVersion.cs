/*
 * Backs a dialog that creates a booking, checks one in, or edits one, working on a booking master
 * and its per-guest detail rows. The constructor's operation code picks the mode (0 new booking, 1
 * check-in, 2 edit booking, 3 new waiting entry, 4 edit waiting entry) and fills AboutMaster, the
 * Aboutdetail rows and the pick lists. Setting Qty runs QtyChange, which adds or removes rows at
 * the end so their number follows AboutMaster.qty. ActionSelectDetailsCommand fills a row through
 * a child details dialog, and the hand-card text commands filter a hand-card list that all rows
 * share. ActionOkCommand checks the master and every row, then saves through the booking API for
 * every operation except check-in, and closes the window when it succeeds. Global CommBusiness
 * state (operation mode, preselected technician ID, online flag, shop IDs) steers several
 * branches.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using VelmeVel.CommControls.CMessageBox;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using VelmeVel.ViewModelHelper;
using VelmeVel.View.AboutFolder;
using VelmeVel.View.RoomManageFolder;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    /// <summary>
    /// 预约服务模块的ViewModel
    /// </summary>
    public class RoomAddAppointmentViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for the booking master. Most other members read or write through it, so it
        /// must be non-null before SelectReferees is given a value or ActionOkCommand runs.
        /// </summary>
        t_about_masterDto m_AboutMaster;
        /// <summary>
        /// 预约主任单信息
        /// </summary>
        public t_about_masterDto AboutMaster
        {
            get { return m_AboutMaster; }
            set
            {
                m_AboutMaster = value;
                RaisePropertyChanged(() => AboutMaster);
            }
        }

        ObservableCollection<t_technician_infoDto> m_RefereesList;
        /// <summary>
        /// 推荐人技师列表
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            get { return m_RefereesList; }
            set
            {
                m_RefereesList = value;
                RaisePropertyChanged(() => RefereesList);
            }
        }

        t_technician_infoDto m_SelectReferees;
        /// <summary>
        /// 选中的推荐人
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectReferees; }
            set
            {
                // A non-null referee copies its job ID and name onto AboutMaster. Null leaves the
                // master's earlier referee fields as they were. The referee's user ID reaches
                // refid only when ActionOkCommand runs.
                m_SelectReferees = value;
                if (value != null)
                {
                    var refereesDto = value as t_technician_infoDto;
                    if (refereesDto != null)
                    {
                        AboutMaster.refjobid = refereesDto.jobid;
                        AboutMaster.refname = refereesDto.name;
                    }                
                }
                RaisePropertyChanged(() => SelectReferees);
            }
        }

        /// <summary>
        /// CreateList and RefereesList are both built in the constructor from the same GetTJList
        /// result, each through its own DeepClone call.
        /// </summary>
        ObservableCollection<object> m_CreateList;
        /// <summary>
        /// 单据来源
        /// </summary>
        public ObservableCollection<object> CreateList
        {
            get { return m_CreateList; }
            set
            {
                m_CreateList = value;
                RaisePropertyChanged(() => CreateList);
            }
        }

        ObservableCollection<object> m_ReserveTimeList;
        /// <summary>
        /// 预留时间列表
        /// </summary>
        public ObservableCollection<object> ReserveTimeList
        {
            get { return m_ReserveTimeList; }
            set
            {
                m_ReserveTimeList = value;
                RaisePropertyChanged(() => ReserveTimeList);
            }
        }

        ObservableCollection<object> m_UserTypeList;
        /// <summary>
        /// 顾客类型列表
        /// </summary>
        public ObservableCollection<object> UserTypeList
        {
            get { return m_UserTypeList; }
            set
            {
                m_UserTypeList = value;
                RaisePropertyChanged(() => UserTypeList);
            }
        }

        ObservableCollection<t_about_detailDto> m_Aboutdetail;
        /// <summary>
        /// 预约明细
        /// </summary>
        public ObservableCollection<t_about_detailDto> Aboutdetail
        {
            get { return m_Aboutdetail; }
            set
            {
                m_Aboutdetail = value;
                RaisePropertyChanged("Aboutdetail");
            }
        }

        /// <summary>
        /// 数量
        /// </summary>
        int m_Qty;
        public int Qty
        {
            get { return m_Qty; }
            set
            {
                // QtyChange adjusts the rows before the change notice goes out, so listeners see
                // the new Qty only once Aboutdetail already matches it.
                m_Qty = value;
                QtyChange();
                RaisePropertyChanged(() => Qty);
            }
        }

        /// <summary>
        /// 选中的房间Id
        /// </summary>
        string m_SelectId = "0";
        /// <summary>
        /// Set back to "0" after each choice of room, project or technician made in the details
        /// dialog.
        /// </summary>
        public string SelectId
        {
            get { return m_SelectId; }
            set
            {
                m_SelectId = value;
                RaisePropertyChanged("SelectId");
            }
        }

        /// <summary>
        /// 房间类型Id
        /// </summary>
        string m_RoomTypeId = "0";
        public string RoomTypeId
        {
            get { return m_RoomTypeId; }
            set
            {
                m_RoomTypeId = value;
                RaisePropertyChanged("RoomTypeId");
            }
        }

        /// <summary>
        /// 项目类型Id
        /// </summary>
        string m_SelectProjectTypeId = "0";
        public string SelectProjectTypeId
        {
            get { return m_SelectProjectTypeId; }
            set
            {
                m_SelectProjectTypeId = value;
                RaisePropertyChanged("SelectProjectTypeId");
            }
        }

        /// <summary>
        /// 预约窗口是否显示
        /// </summary>
        Visibility m_AboutVisibility = Visibility.Collapsed;
        public Visibility AboutVisibility
        {
            get { return m_AboutVisibility; }
            set
            {
                m_AboutVisibility = value;
                RaisePropertyChanged("AboutVisibility");
            }
        }

        /// <summary>
        /// 等待窗口是否显示
        /// </summary>
        Visibility m_WaitingVisibility = Visibility.Collapsed;
        public Visibility WaitingVisibility
        {
            get { return m_WaitingVisibility; }
            set
            {
                m_WaitingVisibility = value;
                RaisePropertyChanged("WaitingVisibility");
            }
        }


        /// <summary>
        /// 标记
        /// </summary>
        string m_Tag = "";
        /// <summary>
        /// Set to "1" only for operation 3. For every other operation it stays empty.
        /// </summary>
        public string Tag
        {
            get { return m_Tag; }
            set
            {
                m_Tag = value;
                RaisePropertyChanged("Tag");
            }
        }

        /// <summary>
        /// 选中预约明细行
        /// </summary>
        public ICommand SelectDetailsCommand
        {
            get
            {
                // Each read of a command property builds a new RelayCommand. The parameter is the
                // detail row the action works on.
                return new RelayCommand<t_about_detailDto>(ActionSelectDetailsCommand);
            }
        }

        /// <summary>
        /// 选择房间类型
        /// </summary>
        public ICommand SelectTabIndexCommand
        {
            get
            {
                // The parameter must be a numeric string, because the handler parses it with
                // int.Parse.
                return new RelayCommand<string>(ActionSelectTabIndexCommand);
            }
        }

        /// <summary>
        /// 接受选中
        /// </summary>
        public ICommand OkCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }


        /// <summary>
        /// 手牌号输入框改变
        /// </summary>
        public ICommand TextChangedCommand
        {
            get
            {
                return new RelayCommand<t_about_detailDto>(ActionTextChangedCommand);
            }
        }



        /// <summary>
        /// 手牌号输入框回车
        /// </summary>
        public ICommand TextEnterCommand
        {
            get
            {
                return new RelayCommand<t_about_detailDto>(ActionTextEnterCommand);
            }
        }



        /// <summary>
        /// Each view model creates its own business objects when it is built. The constructor and
        /// the command handlers call them directly and use their Success and Data results.
        /// </summary>
        private ComBusinessLayer.IWebApiBusiness.IApiAboutBusiness apiAboutBusiness = new ApiAboutBusiness();
        private ComBusinessLayer.IBaseBusiness.ITechnicianBusiness technicianBusiness = new TechnicianBusiness();
        private ComBusinessLayer.IWebApiBusiness.IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        private ComBusinessLayer.IWebApiBusiness.IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();
        /// <summary>
        /// Room chosen before the dialog opened. QtyChange copies it into each row it builds from
        /// scratch.
        /// </summary>
        t_room_infoDto _selectroom;

        /// <summary>
        /// Operations 0 and 3 create a new master when none is passed in. Operation 1 reads
        /// aboutmaster.status and its rows, so check-in needs a master with details.
        /// </summary>
        public RoomAddAppointmentViewModel(int operation, t_about_masterDto aboutmaster = null ,t_room_infoDto selectroom = null)
        {
            //预留时间（15分钟，30分钟，60分钟）
            ReserveTimeList = new ObservableCollection<object>
            {
                new { id = "15", name = "15分钟" },
                new { id = "30", name = "30分钟" },
                new { id = "60", name = "60分钟" }
            };
            // The room is stored before Qty is first set, because QtyChange reads it while it
            // builds rows.
            _selectroom = selectroom;
            AboutMaster = aboutmaster;
            if (AboutMaster != null)
            {
                // For an existing booking, each stored row gets one-entry room and project lists
                // built from its saved names. The lists hold only the current choice, not a full
                // catalogue.
                Aboutdetail = AboutMaster.aboutdetail.ToObservableCollection();
                foreach (var item in Aboutdetail)
                {
                    item.RoomList = new ObservableCollection<object>
                    {
                        new { id = 0, name = item.roomname },
                    };
                    item.ProjectList = new ObservableCollection<object>
                    {
                        new { id = 0, name = item.projectname },

                    };
                    var ctype = string.Empty;
                    // Maps the stored ctype code to its label. Codes outside 1 to 4 leave the
                    // label empty.
                    switch (item.ctype)
                    {
                        case 1:
                            ctype = "轮钟";
                            break;
                        case 2:
                            ctype = "选钟";
                            break;
                        case 3:
                            ctype = "点钟";
                            break;
                        case 4:
                            ctype = "call钟";
                            break;
                    }
                    // Rows with ctype 1 get no technician label here. When a technician name is
                    // present the label is "label-name", otherwise it is the bare label. For
                    // example, ctype 3 with tname "A" gives "点钟-A".
                    if (item.ctype != 1)
                    {
                        if (string.IsNullOrWhiteSpace(item.tname))
                        {
                            item.TList = new ObservableCollection<object>
                            {
                                new { id = "0", name = (ctype + item.tname) },
                            };
                        }
                        else
                        {
                            item.TList = new ObservableCollection<object>
                            {
                                new { id = "0", name = (ctype + "-" + item.tname) },
                            };
                        }  
                    }
                }
                // Aboutdetail already exists at this point, so QtyChange takes its else branch.
                // Because Qty equals AboutMaster.qty, it returns without touching any rows.
                Qty = AboutMaster.qty;
            }
            
            // Stored only after the rows above are prepared. ActionSelectDetailsCommand,
            // ActionOkCommand and the branches below all test it.
            _operation = operation;
            //新增预约或新增等待
            if (operation == 0 || operation == 3)
            {
                // For operation 3, the visibility set here is overridden later by the operation 3
                // branch, which switches to the waiting view.
                WinTitle = "新增预约";
                AboutVisibility = Visibility.Visible;
                WaitingVisibility = Visibility.Collapsed;

                if (AboutMaster == null)
                {
                    // A new master gets defaults that depend on the mode. Operation 0 books one
                    // hour ahead with a 15 minute hold. Operation 3 starts now with 120 minutes, a
                    // value that is not one of the ReserveTimeList entries.
                    AboutMaster = new t_about_masterDto();
                    //预约时间：当前时间后一小时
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
                    // The creator fields come from the logged-in system user in
                    // CommBusiness.systemParam.
                    AboutMaster.createid = CommBusiness.systemParam.SysUserModel.userid;
                    AboutMaster.createname = CommBusiness.systemParam.SysUserModel.name;

                    //消费数量默认为1
                    AboutMaster.qty = 1;
                    // Aboutdetail is still null here, so setting Qty makes QtyChange build one
                    // fresh row. AboutMaster must already exist, because QtyChange copies its
                    // referee fields into each row.
                    Qty = AboutMaster.qty;


                    //点钟的情况下，显示指定点钟技师的相关信息
                    if (!string.IsNullOrWhiteSpace(CommBusiness.sCurrPreGetTechID))
                    {
                        // When a technician ID was preselected globally, both the master and the
                        // row just built take that technician, and the row's clock type becomes
                        // ClockWayEnum.Call. If the lookup returns null, nothing changes.
                        var PreGetTechDto = Aboutdetail.FirstOrDefault() ?? new t_about_detailDto();
                        var tech = technicianBusiness.GetTechnicianByUserID(CommBusiness.sCurrPreGetTechID);
                        if (tech != null)
                        {
                            AboutMaster.tid = tech.userid;
                            AboutMaster.tname = tech.name;

                            PreGetTechDto.tid = tech.userid;
                            PreGetTechDto.tname = tech.name;
                            PreGetTechDto.ctype = (int)ClockWayEnum.Call;
                            PreGetTechDto.TList = new ObservableCollection<object>
                            {
                                 new { id = "0", name = "点钟" + "-" + tech.name },
                            };
                            // The row built when Qty was set is kept as the only row and given
                            // the preselected therapist. The count stays 1 and still matches
                            // AboutMaster.qty.
                            Aboutdetail.Clear();
                            Aboutdetail.Add(PreGetTechDto);
                        }
                    }


                }
                else
                {
                    // An existing master passed in for operation 0 or 3 is cut back to one row,
                    // because QtyChange removes rows from the end. For example, qty 3 removes
                    // indices 2 and 1 and sets qty to 1. selectIndex 2 becomes the tab index
                    // handed to the details dialog.
                    Qty = 1;
                    selectIndex = 2;
                    SelectId = "0";
                }

                // On both paths the row count already matches AboutMaster.qty when this runs, so
                // QtyChange returns without changes.
                QtyChange();
            }
            //预约入客----------
            if (operation == 1)
            {
                WinTitle = "预约入客";
                //根据预约主任单的状态显示预约服务或等待界面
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
            //修改预约
            else if (operation == 2)
            {
                WinTitle = "修改预约";
                AboutVisibility = Visibility.Visible;
                WaitingVisibility = Visibility.Collapsed;
            }
            //新增等待
            else if (operation == 3)
            {
                WinTitle = "新增等待";
                AboutVisibility = Visibility.Collapsed;
                WaitingVisibility = Visibility.Visible;
                Tag = "1";
            }
            //修改等待
            else if (operation == 4)
            {
                WinTitle = "修改等待";
                AboutVisibility = Visibility.Collapsed;
                WaitingVisibility = Visibility.Visible;
            }

            // A single GetTJList call feeds both the referee list and the source list. A null
            // result leaves both lists null.
            var technician = technicianBusiness.GetTJList();
            RefereesList = technician?.DeepClone().ToObservableCollection();
            CreateList = technician?.DeepClone().ToObservableCollection<object>();
            UserTypeList = new ObservableCollection<object>
            {
                new { id = 0, name = "普通客户"},
                new { id = 1, name = "VIP客户" }
            };


            if (operation == 1 && CommBusiness.OperationMode == "0")
            {
                //查询床位显示
                foreach (var blg in Aboutdetail)
                {
                    // For check-in in operation mode "0", each row loads its room's beds. Only
                    // beds with bedstatus 0 are listed, and the first of them is preselected. The
                    // bed section is shown even when the request fails.
                    var bedres = apiRoomBusiness.GetRoomBed(blg.roomid);
                    if (bedres.Success)
                    {
                        var selcetbedlist = (bedres.Data as List<t_room_bedDto>).Where(i => i.bedstatus == 0);
                        blg.BedList = selcetbedlist.ToObservableCollection<object>();
                        blg.SelectBedId = selcetbedlist?.FirstOrDefault()?.bedid;
                    }
                    blg.BedVisibility = Visibility.Visible;
                }

            }
            else if (operation == 1 && CommBusiness.OperationMode == "1")
            {
                // For check-in in mode "1", the hand-card list is fetched once, and every row gets
                // the same list reference, which the text commands then filter. If the request
                // fails, handCardList keeps whatever it held before.
                var handCardres = apiHandCardBusiness.GetHandcardList("", "", "", "");
                if (handCardres.Success)
                {
                    var list = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(handCardres.Data as List<GetHandCardListDto>);
                    this.handCardList = list;
                }

                foreach (var detail in Aboutdetail)
                {
                    detail.handCardList = this.handCardList;
                    detail.HandCardVisibility = Visibility.Visible;
                }
            }
        
        }



        private void ActionSelectTabIndexCommand(string selectindex)
        {
            // Throws FormatException on non-numeric input. The stored index is read only when the
            // details dialog opens.
            this.selectIndex = int.Parse(selectindex);
        }

        /// <summary>
        /// Tab index handed to RoomAddAboutDetailsView. It is 0 until a tab command runs, unless
        /// the constructor sets it to 2.
        /// </summary>
        int selectIndex;

        /// <summary>
        /// 选择预约明细的房间、项目和技师
        /// </summary>
        /// <param name="select"></param>
        private void ActionSelectDetailsCommand(t_about_detailDto select)
        {
            // Check-in opens the details dialog in room-arrangement mode. Every other operation
            // opens it without that mode.
            bool isRoomArrangement = false;
            if (this._operation == 1)
            {
                //如果是从预约界面进行入客操作 则默认走房间安排模式
                isRoomArrangement = true;
            }
            // The dialog receives the master and the row object itself. Its choices are read from
            // its view model only after ShowDialog returns true, so cancelling leaves the row as
            // it was.
            RoomAddAboutDetailsView view = new RoomAddAboutDetailsView(this.selectIndex, this.AboutMaster, select, isRoomArrangement);
            view.Owner = this.OwnerWindow;
            var result = view.ShowDialog();
            if (result == true)
            {
                var dataContext = view.DataContext as RoomAddAboutDetailsViewModel;
                //如果选择了房间
                if (dataContext.SelectRoom != null)
                {
                    // Both the row and the master take the chosen room, so when there are several
                    // rows the master holds the room chosen last.
                    select.roomid = (dataContext.SelectRoom as t_room_infoDto).roomid;
                    select.roomname = (dataContext.SelectRoom as t_room_infoDto).name;
                    AboutMaster.roomid = (dataContext.SelectRoom as t_room_infoDto).roomid;
                    AboutMaster.roomname = (dataContext.SelectRoom as t_room_infoDto).name;

                    select.RoomList = new ObservableCollection<object>
                          {
                              new { id = 0, name = (dataContext.SelectRoom as t_room_infoDto).name },
                          };


                    this.SelectId = "0";

                    //查询床位显示
                    var bedres = apiRoomBusiness.GetRoomBed(select.roomid);
                    if (bedres.Success)
                    {
                        var selcetbedlist = (bedres.Data as List<t_room_bedDto>).Where(i => i.bedstatus == 0);
                        select.BedList = selcetbedlist.ToObservableCollection<object>();
                        select.SelectBedId = selcetbedlist?.FirstOrDefault()?.bedid;


                    }
                }
                //如果选择了项目
                if (dataContext.SelectProject != null)
                {
                    // Copies the project ID, name, duration (smin as a string), price and tsflag.
                    // tsflag later decides whether ActionOkCommand checks this row's technician.
                    select.projectid = (dataContext.SelectProject as TechBasicProjectDto).projectid;
                    select.projectname = (dataContext.SelectProject as TechBasicProjectDto).name;
                    select.min = (dataContext.SelectProject as TechBasicProjectDto).smin.ToString();
                    select.price = (dataContext.SelectProject as TechBasicProjectDto).Price;
                    select.tsflag = (dataContext.SelectProject as TechBasicProjectDto).tsflag;

                    select.ProjectList = new ObservableCollection<object>
                    {
                        new { id = 0, name = (dataContext.SelectProject as TechBasicProjectDto).name },

                    };

                    this.SelectId = "0";
                }
                //如果选择了技师
                if (dataContext.SelectTechnician != null)
                {
                    var listseltechinfo = dataContext.SelectTechnician;
                    select.tid = listseltechinfo.userid;//技师
                    select.tname = listseltechinfo.name;
                    select.tlid = listseltechinfo.tlid;
                    // A technician with no sex value is recorded as Sex.All.
                    select.sex = listseltechinfo.sex == null ? (int)Sex.All : listseltechinfo.sex.Value;
                    // A pending preselected technician ID forces the Call clock type and is then
                    // cleared, so it affects only the first technician chosen after it was set.
                    if (!string.IsNullOrWhiteSpace(CommBusiness.sCurrPreGetTechID))
                    {
                        select.ctype = (int)ClockWayEnum.Call;
                        CommBusiness.sCurrPreGetTechID = "";
                    }
                    else
                    {
                        select.ctype = (int)dataContext.SelectClock;
                    }
                    var ctype = string.Empty;
                    switch (select.ctype)
                    {
                        case 1:
                            ctype = "轮钟";
                            break;
                        case 2:
                            ctype = "选钟";
                            break;
                        case 3:
                            ctype = "点钟";
                            break;
                        case 4:
                            ctype = "call钟";
                            break;
                    }
                    // Same label rule as in the constructor. ctype 2 with tname "B" gives "选钟-B",
                    // and an empty name gives only the label.
                    if (string.IsNullOrWhiteSpace(select.tname))
                    {
                        select.TList = new ObservableCollection<object>
                            {
                                new { id = "0", name = (ctype + select.tname) },
                            };
                    }
                    else
                    {
                        select.TList = new ObservableCollection<object>
                            {
                                new { id = "0", name = (ctype + "-" + select.tname) },
                            };
                    }                  
                    this.SelectId = "0";
                }
                else
                {
                    // With no technician chosen, OneClock plus a related-technician list takes sex
                    // and level from the first checked entries of the first list item, and the row
                    // is labelled "轮钟". In every case the row's clock type comes from the dialog.
                    if (dataContext.SelectClock == ClockWayEnum.OneClock && dataContext.ProjectRelatedTechnicianList != null)
                    {
                        var listseltechinfo = dataContext.ProjectRelatedTechnicianList?.FirstOrDefault();
                        select.sex = listseltechinfo.TechnicianSexList.FirstOrDefault(i => i.IsChecked).SextValue;
                        select.tlid = listseltechinfo.TechnicianlevelList.FirstOrDefault(i => i.IsChecked).tlid;
                        select.TList = new ObservableCollection<object>
                        {
                            new { id = "0", name = "轮钟" },
                        };
                    }
                   
                    select.ctype = (int)dataContext.SelectClock;
                    this.SelectId = "0";
                }
            }
        }

        /// <summary>
        /// 判断正确电话
        /// </summary>
        /// <param name="str_handset"></param>
        /// <returns></returns>
        public bool IsHandset(string str_handset)
        {
            // Accepts exactly 11 digits that start with 1 and whose second digit is 3 to 9. For
            // example, "13912345678" matches, while "12912345678" and "1391234567" do not.
            // Regex.IsMatch throws on null input.
            return Regex.IsMatch(str_handset, @"^1[3456789]\d{9}$"); ;
        }

        /// <summary>
        /// 确认选择
        /// </summary>
        private void ActionOkCommand()
        {
            #region 预约信息验证
            //1.判断预约明细是否有值

            if (this.Aboutdetail == null || this.Aboutdetail.Count == 0)
            {
                // Each check shows a message and returns at the first failure, so nothing is saved
                // until every check passes.
                CMessageBox.Show("请添加预约明细");
                return;
            }

            //2.判断预约明细 房间、项目是否为空
            //3.判断卡床模式下床为是否为空
            //4.判断卡序模式下手牌号是否为空

            if (string.IsNullOrWhiteSpace(this.AboutMaster.name) && this._operation != 3)
            {
                // Operation 3 skips the name, phone and phone-format checks. In the other modes
                // the format check runs only after the empty check, so IsHandset never receives a
                // blank or null number.
                CMessageBox.Show("请输入客户姓名");
                return;
            }
            if (string.IsNullOrWhiteSpace(this.AboutMaster.mobile) && this._operation != 3)
            {
                CMessageBox.Show("请输入客户电话");
                return;
            }
            if (this._operation != 3 && !IsHandset(this.AboutMaster.mobile))
            {
                CMessageBox.Show("请输入正确电话号码");
                return;
            }
            if (this.AboutMaster.reservemin == 0)
            {
                CMessageBox.Show("请选择预留时间");
                return;
            }

            foreach (var item in Aboutdetail)
            {
                // Every row needs a room. A project is required except in operation 3. A bed is
                // required only for check-in in mode "0", and a hand card only for check-in in
                // mode "1".
                if (string.IsNullOrWhiteSpace(item.roomid))
                {
                    CMessageBox.Show("请选择房间");
                    return;
                }
                if (string.IsNullOrWhiteSpace(item.projectid) && this._operation != 3)
                {
                    CMessageBox.Show("请选择项目");
                    return;
                }
                if (string.IsNullOrWhiteSpace(item.SelectBedId) && CommBusiness.OperationMode == "0" && this._operation == 1)
                {
                    CMessageBox.Show("请选择床位");
                    return;
                }
                if (item.SelectHandCard == null && CommBusiness.OperationMode == "1" && this._operation == 1)
                {
                    CMessageBox.Show("请选择手牌");
                    return;
                }
                // Technician checks apply only to rows whose clock type is not 1 and whose project
                // has tsflag 1. A missing tid is reported only in operation 3; otherwise the ID
                // goes straight to GetUserInfo, and a failed or empty lookup is reported as a
                // technician who does not exist.
                if (item.ctype != 1 && item.tsflag == 1)
                {
                    if (string.IsNullOrWhiteSpace(item.tid) && this._operation == 3)
                    {
                        CMessageBox.Show("请选择技师");
                        return;
                    }
                    t_technician_infoDto tech = null;
                    var techres = apiUserBusiness.GetUserInfo(item.tid);
                    if (techres.Success)
                    {
                        tech = techres.Data as t_technician_infoDto;
                    }
                    if (tech == null)
                    {
                        CMessageBox.Show("技师不存在");
                        return;
                    }
                    //如果是入客操作，则检验当前技师是否可用
                    if (this._operation == 1)
                    {
                        // For check-in only, a technician with clockflag 0, or with tstatus 1 or
                        // 2, blocks the whole confirmation. The status switch only supplies text
                        // for the message, and statuses 0 and 3 to 6 pass.
                        var status = string.Empty;
                        switch (tech.tstatus)
                        {
                            case 0:
                                status = "空闲";
                                break;
                            case 1:
                                status = "休息";
                                break;
                            case 2:
                                status = "请假";
                                break;
                            case 3:
                                status = "圈牌";
                                break;
                            case 4:
                                status = "预约";
                                break;
                            case 5:
                                status = "未上钟";
                                break;
                            case 6:
                                status = "服务中";
                                break;
                        }
                        if (tech.clockflag == 0)
                        {
                            CMessageBox.Show($"当前技师未上班,请更换其他技师");
                            return;
                        }
                        if (tech.tstatus == 1 || tech.tstatus == 2)
                        {
                            CMessageBox.Show($"当前技师技师【{tech.name}】{status},请更换其他技师");
                            return;
                        }
                    }                 
                }
            }


            #endregion

            // The edited rows replace the master's detail list. refid takes the selected referee's
            // user ID, or keeps its earlier value when no referee is selected.
            AboutMaster.aboutdetail = Aboutdetail?.ToList();
            AboutMaster.refid = SelectReferees?.userid ?? AboutMaster.refid;

            //非入客操作时，先保存预约单
            if (_operation != 1)
            {
                // Every non-check-in operation saves with status 0, and only while online. On
                // failure the server's message is shown and the window stays open for another try.
                AboutMaster.status = 0;
                if (CommBusiness.systemParam.IsOnline)
                {
                    var result = apiAboutBusiness.UpdateAbout(AboutMaster);
                    if (result.Success)
                    {
                        this._OkcloseAction();
                        return;
                    }

                    else
                    {
                        CMessageBox.Show(result.Message);
                        return;
                    }
                }
                else
                {
                    CMessageBox.Show("请联网后操作");
                    return;
                }
            }
            else
            {
                // Check-in closes through the OK action without calling UpdateAbout in this
                // method.
                this._OkcloseAction();
            }
        }

        /// <summary>
        /// Operation code from the constructor: 0 new booking, 1 check-in, 2 edit booking, 3 new
        /// waiting, 4 edit waiting, as the constructor's branches label them.
        /// </summary>
        int _operation;

        /// <summary>
        /// 数量改变
        /// </summary>
        private void QtyChange()
        {
            // With no rows yet, this builds Qty rows from scratch, each stamped with the shop IDs
            // and the master's referee fields. AboutMaster.qty is not updated in this branch, so
            // the caller sets it.
            if (Aboutdetail == null)
            {
                Aboutdetail = new ObservableCollection<t_about_detailDto>();
                for (int i = 0; i < Qty; i++)
                {
                    var detail = new t_about_detailDto()
                    {
                        sid = CommBusiness.SID,
                        spid = CommBusiness.SPID,

                        refid = AboutMaster.refid,
                        refname = AboutMaster.refname,
                        refjobid = AboutMaster.refjobid
                    };
                    // A preselected room is copied into each new row. In mode "0" the row gets a
                    // one-entry room list and the free beds, with no bed preselected. In any other
                    // mode the hand-card list is requested again for every row, and each row gets
                    // the latest result.
                    if (this._selectroom != null)
                    {

                        detail.roomid = _selectroom.roomid;
                        detail.roomname = _selectroom.name;

                        if (CommBusiness.OperationMode == "0")
                        {
                            detail.RoomList = new ObservableCollection<object>
                             {
                                 new { id = 0, name = _selectroom.name },
                             };
                            var bedres = apiRoomBusiness.GetRoomBed(_selectroom.roomid);
                            if (bedres.Success)
                            {
                                detail.BedList = (bedres.Data as List<t_room_bedDto>).Where(j => j.bedstatus == 0).ToObservableCollection<object>();
                            }
                        }
                        else
                        {
                            var handCardres = this.apiHandCardBusiness.GetHandcardList("", "", "", "");
                            if (handCardres.Success)
                            {
                                var list = DtoMapper.Convert<List<GetHandCardListDto>, List<t_handcard_infoDto>>(handCardres.Data as List<GetHandCardListDto>);
                                this.handCardList = list;
                                detail.handCardList = this.handCardList;
                            }
                        }
                    }
                    Aboutdetail.Add(detail);
                }
            }
            else
            {
                if (AboutMaster == null)
                {
                    AboutMaster = new t_about_masterDto();
                    AboutMaster.qty = 1;
                }
                // Growing appends blank rows that carry the master's bill ID, referee and remark.
                // For example, qty 2 with Qty 5 appends three rows, and then qty becomes 5.
                if (Qty > AboutMaster.qty)
                {
                    for (int i = 0; i < Qty - AboutMaster.qty; i++)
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
                        });
                    }
                }
                else
                {
                    // Shrinking removes rows from the end, starting at index AboutMaster.qty - 1,
                    // so it relies on the row count equalling AboutMaster.qty. For example, qty 5
                    // with Qty 2 gives i = 3, removes indices 4, 3 and 2, then sets qty to 2.
                    int i = AboutMaster.qty - Qty;
                    if (i == 0)
                    {
                        return;
                    }


                    int j = 0;
                    for (int k = AboutMaster.qty - 1; k >= 0; k--)
                    {
                        if (Aboutdetail == null)
                        {
                            return;
                        }
                        Aboutdetail.RemoveAt(k);
                        j++;
                        if (j == i)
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
        /// 修改文本框时间
        /// </summary>
        /// <param name="detailDto"></param>
        private void ActionTextChangedCommand(t_about_detailDto detailDto)
        {
            // Clearing the text closes the suggestion popup and drops any card already chosen.
            if (string.IsNullOrWhiteSpace(detailDto.NewHandCardNo))
            {
                detailDto.IsOpen = false;
                detailDto.SelectHandCard = null;
            }
            else
            {

                // Without a loaded list, the popup state is left as it was.
                if (detailDto.handCardList == null) return;
                // Matches cards whose handcardno contains the typed text, shortest number first,
                // so typing "12" lists "12" before "112" and "1203". The matches go into
                // HandCardList, while handCardList keeps the full set for the next keystroke.
                detailDto.HandCardList = detailDto.handCardList.Where(i => i.handcardno.Contains(detailDto.NewHandCardNo)).OrderBy(i => i.handcardno.Length).ToObservableCollection();
                if (detailDto.HandCardList != null && detailDto.HandCardList.Any())
                {
                    detailDto.IsOpen = true;
                }
                else
                {


                    detailDto.IsOpen = false;

                }
            }
        }

        /// <summary>
        /// Pressing Enter runs the same flow as a text change, but matches snnum exactly instead of
        /// searching handcardno for a substring. Results are still ordered by handcardno length.
        /// </summary>
        private void ActionTextEnterCommand(t_about_detailDto detaildto)
        {
            if (string.IsNullOrWhiteSpace(detaildto.NewHandCardNo))
            {
                detaildto.IsOpen = false;
                detaildto.SelectHandCard = null;
            }
            else
            {

                if (detaildto.handCardList == null) return;
                detaildto.HandCardList = detaildto.handCardList.Where(i => i.snnum == detaildto.NewHandCardNo).OrderBy(i => i.handcardno.Length).ToObservableCollection();
                if (detaildto.HandCardList != null && detaildto.HandCardList.Any())
                {
                    detaildto.IsOpen = true;
                }
                else
                {


                    detaildto.IsOpen = false;

                }
            }
        }
        /// <summary>
        /// Full hand-card list, shared by reference among the rows. It is filled by the constructor
        /// for check-in in mode "1", or by QtyChange for a preselected room outside mode "0".
        /// </summary>
        List<t_handcard_infoDto> handCardList;
        /// <summary>
        /// Field initializers run before the constructor body, so this object is ready even though
        /// it is declared after the constructor that uses it.
        /// </summary>
        private IApiHandCardBusiness apiHandCardBusiness = new ApiHandCardBusiness();
    }
}
