/*
 * Backs a dialog that either records a technician's leave or cancels one, depending on the
 * operation type passed to the constructor. Type 1 means a new leave. Any other value gets the
 * cancel title, and 2 is the value that loads and submits a cancellation. The constructor loads
 * the technician and leave-type lists through ITechnicianBusiness. It then builds the editable
 * UserAskLeaveDto with a 24-hour default window, or for type 2 adopts the caller's record, and
 * preselects the technician and leave type. ActionOkCommand sends that record through
 * IApiUserBusiness as an insert or a cancel and closes the dialog on success.
 */
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Models.WebApiDto;

using System.Collections.ObjectModel;
using VelmeVel.View.TechnicianManageFolder;
using VelmeVel.CommControls.CMessageBox;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    /// <summary>
    /// 排钟请假界面
    /// </summary>
    public class TechnicianAskForLeaveViewModel : BaseViewModel
    {
        /// <summary>
        /// Used only by the constructor to fetch the technician list and the leave-type list.
        /// </summary>
        private ITechnicianBusiness technicianBusiness = new TechnicianBusiness();

        /// <summary>
        /// Read by ActionOkCommand to pick the call: 1 submits through userLeaveInsert and 2
        /// through CanceluserLeaveInsert.
        /// </summary>
        public int iCurrOperType = 1;

        /// <summary>
        /// 技师
        /// </summary>
        public TechnicianListDetailDto TechnicianListDetailDto { get; set; }

        /// <summary>
        /// 请假时长
        /// </summary>
        private string m_LeaveTime;
        public string LeaveTime
        {
            get { return m_LeaveTime; }
            set
            {
                // The assigned value is discarded and the text is recomputed from
                // CurrUserAskLeaveDto, which must already be set. With the constructor defaults
                // (end = start + 24h) this gives "24.00小时"; a 90-minute span gives "1.50小时".
                m_LeaveTime = (CurrUserAskLeaveDto.endtime - CurrUserAskLeaveDto.starttime).TotalHours.ToString("0.00") + "小时";
                RaisePropertyChanged(() => LeaveTime);
            }
        }

        /// <summary>
        /// 窗体标题
        /// </summary>
        private string m_WinTitle;
        public string WinTitle
        {
            get { return m_WinTitle; }
            set
            {
                m_WinTitle = value;
                RaisePropertyChanged(() => WinTitle);
            }
        }


        /// <summary>
        /// 技师列表
        /// </summary>
        private List<t_technician_infoDto> m_TechnicianList;
        public List<t_technician_infoDto> TechnicianList
        {
            get { return m_TechnicianList; }
            set
            {
                m_TechnicianList = value;
                RaisePropertyChanged("TechnicianList");
            }
        }

        /// <summary>
        /// 显示的 技师列表
        /// </summary>
        private ObservableCollection<t_technician_infoDto> m_DisPlayTechnicianList;
        public ObservableCollection<t_technician_infoDto> DisPlayTechnicianList
        {
            get { return m_DisPlayTechnicianList; }
            set
            {
                m_DisPlayTechnicianList = value;
                RaisePropertyChanged("DisPlayTechnicianList");
            }
        }


        /// <summary>
        /// 选择的 技师编号
        /// </summary>
        private string m_SelectTid;
        public string SelectTid
        {
            get { return m_SelectTid; }
            set
            {
                m_SelectTid = value;
                RaisePropertyChanged("SelectTid");
            }
        }


        /// <summary>
        /// 默认选择的 技师
        /// </summary>
        private t_technician_infoDto m_SelectTechnician;
        /// <summary>
        /// ActionOkCommand refuses to submit while this is null, and it takes the submitted userid
        /// from here rather than from SelectTid.
        /// </summary>
        public t_technician_infoDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                ActionSelectTechnicianCommand(value);
                RaisePropertyChanged("SelectTechnician");
            }
        }

        /// <summary>
        /// 显示的 假期列表
        /// </summary>
        private ObservableCollection<object> m_DisPlayLeaveTypeList;
        public ObservableCollection<object> DisPlayLeaveTypeList
        {
            get { return m_DisPlayLeaveTypeList; }
            set
            {
                m_DisPlayLeaveTypeList = value;
                RaisePropertyChanged("DisPlayLeaveTypeList");
            }
        }

        /// <summary>
        /// 假期列表
        /// </summary>
        private List<t_bi_leavetypeDto> m_LeaveTypeList;
        public List<t_bi_leavetypeDto> LeaveTypeList
        {
            get { return m_LeaveTypeList; }
            set
            {
                m_LeaveTypeList = value;
                RaisePropertyChanged("LeaveTypeList");
            }
        }

        /// <summary>
        /// 默认选择的 假期
        /// </summary>
        private object m_SelectLeaveType;
        public object SelectLeaveType
        {
            get { return m_SelectLeaveType; }
            set
            {
                m_SelectLeaveType = value;
                RaisePropertyChanged("SelectLeaveType");
            }
        }

        /// <summary>
        /// 默认选中假期ID
        /// </summary>
        private string m_leavetypeid;
        /// <summary>
        /// Preselected leave-type id: the first loaded type for operation 1, and for operation 2
        /// the record's own id, or the first type when the record has none.
        /// </summary>
        public string leavetypeid
        {
            get { return m_leavetypeid; }
            set
            {
                m_leavetypeid = value;
                RaisePropertyChanged("leavetypeid");
            }
        }

        /// <summary>
        /// 写的备注
        /// </summary>
        private string m_beizhu;
        public string beizhu
        {
            get { return m_beizhu; }
            set
            {
                m_beizhu = value;
                RaisePropertyChanged("beizhu");
            }
        }


        /// <summary>
        /// 请假记录实体
        /// </summary>
        private UserAskLeaveDto m_CurrUserAskLeaveDto;
        /// <summary>
        /// The record sent on OK. For operation 2 it is the caller's own object, so edits made in
        /// this dialog land on that same instance.
        /// </summary>
        public UserAskLeaveDto CurrUserAskLeaveDto
        {
            get { return m_CurrUserAskLeaveDto; }
            set
            {
                m_CurrUserAskLeaveDto = value;
                RaisePropertyChanged(() => CurrUserAskLeaveDto);
            }
        }


        /// <summary>
        /// 确定按钮 命令
        /// </summary>
        public ICommand OkCommand
        {
            // A new RelayCommand is built on every read of this property.
            get { return new RelayCommand(ActionOkCommand); }
        }

        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();

        public TechnicianAskForLeaveViewModel(UserAskLeaveDto UserAskLeaveDto,int opertype)
        {
            iCurrOperType = opertype;
            if (opertype == 1)
            {

                WinTitle = "请假";
                beizhu = "请假原因:";
            }
            else
            {
                WinTitle = "取消请假";
                beizhu = "取消原因:";
            }
            //技师列表
            TechnicianList = technicianBusiness.GetAllTechnicianList();

            // Preselects only when the caller supplies a non-blank userid. If no technician
            // matches, FirstOrDefault leaves SelectTechnician null, and OK will ask for a
            // selection.
            if (UserAskLeaveDto != null && !String.IsNullOrWhiteSpace(UserAskLeaveDto.userid))
            {
                //默认选中技师
                SelectTechnician = TechnicianList.FirstOrDefault(i => i.userid == UserAskLeaveDto.userid);
            }

            //显示的技师列表

            DisPlayTechnicianList = TechnicianList?.ToObservableCollection();

            LeaveTypeList = technicianBusiness.GetLeaveTypeList();
            //显示的假期列表

            DisPlayLeaveTypeList = LeaveTypeList?.ToObservableCollection<object>();

            // Fresh record starting now and ending 24 hours later; operation 2 replaces this whole
            // object further down.
            CurrUserAskLeaveDto = new UserAskLeaveDto();
            CurrUserAskLeaveDto.starttime = DateTime.Now;
            CurrUserAskLeaveDto.endtime = DateTime.Now.AddHours(24);

            // SelectTid is filled even for a blank userid, whereas SelectTechnician above is set
            // only for non-blank ids.
            if (UserAskLeaveDto != null)
            {
                //默认选中技师编号
                SelectTid = UserAskLeaveDto.userid;
                CurrUserAskLeaveDto.name = UserAskLeaveDto.name;
            }

            // Null when no record was passed in; ActionOkCommand overwrites it with the selected
            // technician's userid before submitting.
            CurrUserAskLeaveDto.userid = SelectTid;

            // A new leave defaults to the first leave type when at least one was loaded; otherwise
            // no type is preset.
            if (opertype == 1 && LeaveTypeList != null && LeaveTypeList.Count > 0)
            {
                leavetypeid = LeaveTypeList[0].leavetypeid;
                CurrUserAskLeaveDto.leavetypeid = LeaveTypeList[0].leavetypeid;
                CurrUserAskLeaveDto.leavetypename = LeaveTypeList[0].name;
            }
            // A cancellation reuses the caller's record, including its start and end times,
            // instead of the fresh 24-hour record built above.
            if (opertype == 2 && UserAskLeaveDto != null)
            {
                
                CurrUserAskLeaveDto = UserAskLeaveDto;
                // A record without a leave type takes the first entry of LeaveTypeList, which
                // fills both the view's leavetypeid and the record.
                if (String.IsNullOrWhiteSpace(UserAskLeaveDto.leavetypeid))
                {
                    leavetypeid = LeaveTypeList[0].leavetypeid;
                    CurrUserAskLeaveDto.leavetypeid = LeaveTypeList[0].leavetypeid;
                    CurrUserAskLeaveDto.leavetypename = LeaveTypeList[0].name;
                }
                else
                {
                    leavetypeid = UserAskLeaveDto.leavetypeid;
                }
            }
        }

        void ActionSelectTechnicianCommand(object selectTechnician)
        {
        }

        /// <summary>
        /// Handles OK by validating the selection, choosing insert or cancel by iCurrOperType, then
        /// reporting the BusinessResult.
        /// </summary>
        void ActionOkCommand()
        {
            if (SelectTechnician == null)
            {
                CMessageBox.Show("请选择请假人", CMessageBoxIcon.None);
                return;
            }
            BusinessResult res = null;
            // Takes the userid from the current selection, so a technician changed in the dialog
            // replaces the one passed to the constructor.
            CurrUserAskLeaveDto.userid = SelectTechnician.userid;
            if (iCurrOperType == 1)
            {
                // Recomputes the name from the record's leavetypeid so it matches the id being
                // sent; an id that is not in LeaveTypeList yields a null name.
                CurrUserAskLeaveDto.leavetypename = LeaveTypeList?.FirstOrDefault(i=>i.leavetypeid== CurrUserAskLeaveDto.leavetypeid)?.name;
                res = apiUserBusiness.userLeaveInsert(CurrUserAskLeaveDto);
            }
            if (iCurrOperType == 2)
            {
                res = apiUserBusiness.CanceluserLeaveInsert(CurrUserAskLeaveDto);
            }
            // Success shows a confirmation, then closes through BaseOKClose. Failure shows the
            // server message and leaves the dialog open for another try.
            if (res.Success)
            {
                CMessageBox.ShowOK("提交成功！", "", CMessageBoxIcon.None);
                BaseOKClose();
            }
            else
            {
                CMessageBox.Show(res.Message, CMessageBoxIcon.None);
            }
        }

    }
}
