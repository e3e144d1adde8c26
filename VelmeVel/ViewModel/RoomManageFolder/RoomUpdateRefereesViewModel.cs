/*
 * View model for a dialog that chooses the referring technician for a room detail line. The
 * constructor takes the line's current refid as the initial selected id and stores the caller's
 * close callback. It sets the label from the operation code and loads the technician list through
 * technicianBusiness. OK invokes the callback without any check, so the caller reads SelectTJTid
 * or SelectReferees afterwards.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using System;
using System.Collections.ObjectModel;

using System.Windows.Input;
using ComBusinessLayer;
using AutoMapper;
using ComBusinessLayer.IBaseBusiness;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomUpdateRefereesViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by the constructor to fetch the technician list.
        /// </summary>
        private ITechnicianBusiness technicianBusiness =new TechnicianBusiness();

        public RoomDetailsDto SelectroomDetailsDto { get; set; }

        private ObservableCollection<t_technician_infoDto> m_RefereesList = null;
        /// <summary>
        /// 技师下拉列表
        /// </summary>
        public ObservableCollection<t_technician_infoDto> RefereesList
        {
            get { return m_RefereesList; }
            set
            {
                m_RefereesList = value;
                RaisePropertyChanged(()=>RefereesList);
            }
        }

        private t_technician_infoDto m_SelectReferees = null;
        /// <summary>
        /// 当前下拉的技师的实体
        /// </summary>
        public t_technician_infoDto SelectReferees
        {
            get { return m_SelectReferees; }
            set
            {
                m_SelectReferees = value;
                RaisePropertyChanged(()=>SelectReferees);
            }
        }
        /// <summary>
        /// Object-typed so it can hold refid as given. It starts as the line's current referrer.
        /// </summary>
        private object m_SelectTJTid = null;
        /// <summary>
        /// 当前下拉的技师id值
        /// </summary>
        public object SelectTJTid
        {
            get { return m_SelectTJTid; }
            set
            {
                m_SelectTJTid = value;
                RaisePropertyChanged(()=>SelectTJTid);
            }
        }
        private string m_DisplayName = null;
        public string DisplayName
        {
            get { return m_DisplayName; }
            set
            {
                m_DisplayName = value;
                RaisePropertyChanged(()=>DisplayName);
            }
        }

        /// <summary>
        /// 确认按钮
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// okclose is stored as the OK action, so the dialog's result reaches the caller through
        /// it.
        /// </summary>
        public RoomUpdateRefereesViewModel(Action  okclose,RoomDetailsDto selectroomDetailsDto,string operation)
        {
            SelectroomDetailsDto = selectroomDetailsDto;
            SelectTJTid = selectroomDetailsDto.refid;
            _OkcloseAction = okclose;

            // Only "1" gives the goods label. Any other value, including null, gives the project
            // label.
            if (operation== "1")
            {
                DisplayName = "商品:";
            }
            else {
                DisplayName = "项目:";
            }
            //加载技师列表
            var list = technicianBusiness.GetTJList();
            // If GetTJList returns null, RefereesList stays null instead of becoming an empty
            // collection.
            RefereesList = list?.ToObservableCollection<t_technician_infoDto>();
        }
       
        /// <summary>
        /// Closes even when no technician is selected, so a null selection is possible for the
        /// caller.
        /// </summary>
        private void ActionOkCommand()
        {
            _OkcloseAction.Invoke();
        }

    }
}
