/*
 * Backs the add-clock dialog for one room or hand-card record. The constructor loads the shared
 * default added time, the project list for the record's tid, the stored print switch and which
 * display mode to show. The view then binds Qty, SelectProject and AddClockPrintPT. OkCommand
 * prints one ticket from the record and the selected project only when the switch is "1", and
 * closes in either case. PrintClickCommand writes the switch back as a stored parameter, which the
 * next constructor reads.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using Models.WebApiDto;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;




namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomAddClockViewModel : BaseViewModel
    {

        #region 业务模块
        private IParamBusiness paramBusiness = new ParamBusiness();
        private IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        private PrintModelHelper printModelHelper = new PrintModelHelper();
        private IProjectBusiness projectBusiness = new ProjectBusiness();

        #endregion

        #region 属性
        /// <summary>
        /// Starts at 5.0, but the constructor always replaces it with CommBusiness.addClockDefTime.
        /// </summary>
        private decimal m_Qty = 5.0m;
        public decimal Qty
        {
            get { return m_Qty; }
            set { m_Qty = value; RaisePropertyChanged(() => Qty); }
        }

        /// <summary>
        /// Keeps the value the dialog opened with. It is copied from Qty in the constructor, so it
        /// still holds that value after the user edits Qty.
        /// </summary>
        private decimal m_DefaultAddClockQty = 5.0m;
        public decimal DefaultAddClockQty
        {
            get { return m_DefaultAddClockQty; }
            set { m_DefaultAddClockQty = value; RaisePropertyChanged(() => DefaultAddClockQty); }
        }


        private RoomDetailsDto m_SelectroomDetailsDto;
        public RoomDetailsDto SelectroomDetailsDto
        {
            get { return m_SelectroomDetailsDto; }
            set { m_SelectroomDetailsDto = value; RaisePropertyChanged(() => SelectroomDetailsDto); }
        }


        private ObservableCollection<t_project_infoDto>  m_ProjectList;
        public ObservableCollection<t_project_infoDto> ProjectList
        {
            get { return m_ProjectList; }
            set { m_ProjectList = value; RaisePropertyChanged(() => ProjectList); }
        }


        private t_project_infoDto m_SelectProject;
        public t_project_infoDto SelectProject
        {
            get { return m_SelectProject; }
            set { m_SelectProject = value; RaisePropertyChanged(() => SelectProject); }
        }

        /// <summary>
        /// Print switch: only "1" makes OkCommand print a ticket, and any other value just closes.
        /// It defaults to "1" here, and the constructor also uses "1" when the stored parameter is
        /// blank.
        /// </summary>
        private string m_AddClockPrintPT = "1";
        public virtual string AddClockPrintPT
        {
            get { return m_AddClockPrintPT; }
            set { m_AddClockPrintPT = value; RaisePropertyChanged(() => AddClockPrintPT); }
        }
        #endregion

        #region 命令
        /// <summary>
        /// Each read of this property builds a new RelayCommand instance.
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand,false); }
        }

        public ICommand PrintClickCommand
        {
            get { return new RelayCommand(ActionPrintClickCommand,false); }
        }
        #endregion

        #region 构造
        public RoomAddClockViewModel(RoomDetailsDto roomDetailsDto)
        {
            SelectroomDetailsDto = roomDetailsDto;
            
            Qty = CommBusiness.addClockDefTime;

            DefaultAddClockQty = Qty;

            // A null result from the business call leaves ProjectList null instead of throwing,
            // and SelectProject below then stays null.
            ProjectList = this.projectBusiness.GetProjectListByTid(roomDetailsDto.tid)?.ToObservableCollection();

            // Preselects the record's current project. With no match or no list, SelectProject
            // stays null.
            SelectProject = ProjectList?.FirstOrDefault(i => i.projectid == roomDetailsDto.projectId);

            var printparam = paramBusiness.GetParameter("AddClockPrintPT");

            AddClockPrintPT = string.IsNullOrWhiteSpace(printparam) ? "1" : printparam;

            // A hand card takes precedence over a room id, so with both set the hand-card mode is
            // shown. With neither set, this constructor changes neither visibility.
            if (!string.IsNullOrWhiteSpace(roomDetailsDto.handcardid))
            {
                RoomModeVisibility = Visibility.Collapsed;
                HandModeVisibility = Visibility.Visible;
               
            }
            else if (!string.IsNullOrWhiteSpace(roomDetailsDto.roomid))
            {
                RoomModeVisibility = Visibility.Visible;
                HandModeVisibility = Visibility.Collapsed;
            }

           

        }
        #endregion

        #region 方法
        /// <summary>
        /// 确定
        /// </summary>
        private void ActionOkCommand()
        {
            // Any value other than "1" skips printing entirely but still closes the dialog through
            // BaseOKClose.
            if (AddClockPrintPT=="1")
            {
                PrnSendModelDto prnSendModelDto = new PrnSendModelDto();
                prnSendModelDto.PrnTicketNums = 1;
                prnSendModelDto.TicketRePrint = false;
                // Qty and the selected project's jprice become the ticket's qty and amt. With no
                // project selected, projectname is null and Convert.ToDecimal turns the null
                // jprice into 0.
                RoomProjectDto roomProjectDto = new RoomProjectDto()
                {
                    bedname = SelectroomDetailsDto.bedname,
                    handcardno = SelectroomDetailsDto.handcardno,
                    projectname = SelectProject?.name,
                    tid = SelectroomDetailsDto.tid,
                    tcode = SelectroomDetailsDto.tcode,
                    tname = SelectroomDetailsDto.Technician,
                    ctype = 5,
                    qty = Convert.ToDecimal(Qty),
                    amt = Convert.ToDecimal(SelectProject?.jprice)
                };

                // The helper turns the single project row into ticket lines labelled with the room
                // name. The print call then sends them once (PrnTicketNums 1, not a reprint) with
                // the shared printer settings.
                List<PrnTicketInfo> prnTicketInfos = printModelHelper.DispatchTickInfo(roomProjectDto,SelectroomDetailsDto?.roomname);
                prnModelBusiness.PrnGeneralPurposeTickInfo(prnTicketInfos, CommBusiness.sysPrnParam, prnSendModelDto,null);
            }

            BaseOKClose();
        }

        /// <summary>
        /// 打印模式修改切换
        /// </summary>
        private void ActionPrintClickCommand()
        {
            // Saves the current switch under code AddClockPrintPT for this SID and SPID. It does
            // not flip the value itself, so the view must already have bound the new value before
            // this runs.
            var paramDb = new Models.DBModels.t_bi_parameter
            {
                code = "AddClockPrintPT",
                sid = CommBusiness.SID,
                spid = CommBusiness.SPID,
                type = "MemoryParam",
                value = AddClockPrintPT
            };

            paramBusiness.UpdateParameter(paramDb);
        }
        #endregion
    }
}
