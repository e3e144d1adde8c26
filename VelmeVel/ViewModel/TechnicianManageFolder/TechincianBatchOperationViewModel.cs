/*
 * Drives a batch technician screen: the constructor loads technician job types and shifts, checks
 * the first job type and queries the matching technicians. SearchArtificerChange is the single
 * refresh path. It reads the checked job type, the checked shift and TechCode, then replaces
 * TechnicianListDetail and sets each row's display name. The job and shift commands and both batch
 * actions call it again, so the grid always reflects the current filters and the server state
 * after a change. The batch actions work only on rows whose IsSelected is true, which
 * CheckedCommand can set for every row at once.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows.Input;




namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    public class TechincianBatchOperationViewModel : BaseViewModel
    {
        /// <summary>
        /// 技师类型集合
        /// </summary>
        public ObservableCollection<sys_jobDto> TechnicianTypeList
        {
            get { return m_TechnicianTypeList; }
            set
            {
                m_TechnicianTypeList = value;
                RaisePropertyChanged("TechnicianTypeList");
            }
        }
        private ObservableCollection<sys_jobDto> m_TechnicianTypeList = new ObservableCollection<sys_jobDto>();

        public ObservableCollection<t_shiftDto> WorkList
        {
            get { return m_WorkList; }
            set
            {
                m_WorkList = value;
                RaisePropertyChanged("WorkList");
            }
        }
        private ObservableCollection<t_shiftDto> m_WorkList = new ObservableCollection<t_shiftDto>();

        /// <summary>
        /// 技师台牌集合
        /// </summary>
        public ObservableCollection<ArtificerChangeDto> TechnicianListDetail
        {
            get { return m_TechnicianListDetail; }
            set
            {
                m_TechnicianListDetail = value;
                RaisePropertyChanged("TechnicianListDetail");
            }
        }
        private ObservableCollection<ArtificerChangeDto> m_TechnicianListDetail = new ObservableCollection<ArtificerChangeDto>();


        /// <summary>
        /// Each view model instance creates its own business objects; they carry the technician
        /// query and the batch status and clock calls.
        /// </summary>
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        ITechnicianBusiness technicianBusines = new TechnicianBusiness();//技师


        /// <summary>
        /// 技师类型
        /// </summary>
        public TechincianBatchOperationViewModel()
        {
            // Job types are loaded with the arguments true and "", while the shift list below is
            // loaded with false.
            TechnicianTypeList = BaseHelper.ToObservableCollection<sys_jobDto>(technicianBusines.GetTechnicianType(true,""));
            List<t_shiftDto> worklist = technicianBusines.GetWorkList(false);
            WorkList = BaseHelper.ToObservableCollection<t_shiftDto>(worklist);
            // The initial search runs only when at least one job type exists, because
            // SearchArtificerChange needs a checked job type to read its jobid.
            if (TechnicianTypeList != null && TechnicianTypeList.Count > 0)
            {
                TechnicianTypeList[0].IsChecked = true;
                SearchArtificerChange();
            }
        }
        /// <summary>
        /// 查询技师
        /// </summary>
        public void SearchArtificerChange()
        {
            
            // The job type is taken from the first entry with IsChecked set, so exactly one
            // checked entry is expected when this runs.
            string jobid=TechnicianTypeList.FirstOrDefault(i => i.IsChecked == true).jobid;
            // The shift filter is optional: with no checked shift the null-conditional yields null
            // and null is passed as workid.
            string workid = WorkList.FirstOrDefault(i => i.IsChecked == true)?.shiftid;
            // TechCode is passed as the third filter; editing it does not search by itself, so a
            // command has to call this method afterwards.
            BusinessResult business= apiUserBusiness.GetArtificerListBat( jobid,  workid,   TechCode);

            if (business.Success)
            {
                if (business.Data != null)
                {
                    // The list is replaced only when Data is non-null, so a successful call
                    // without data keeps the previous rows.
                    TechnicianListDetail = business.Data as ObservableCollection<ArtificerChangeDto>;
                }

                // Display names are rebuilt after every refresh. For example, code "12" and name
                // "Z" give "12" when POSpcusercodeShow is 1 and "12-Z" for any other setting.
                foreach (var item in TechnicianListDetail)
                {
                    if(CommBusiness.POSpcusercodeShow==1)
                    {
                        item.displayusernaame = item.code;
                    }
                    else
                    {
                        item.displayusernaame = item.code + "-" + item.name;
                    }
                }
            }
        }





        ICommand _jobSelectCommand;
        /// <summary>
        /// 技师选择事件
        /// </summary>
        public ICommand JobSelectCommand
        {
            get
            {
                if (_jobSelectCommand == null)
                    _jobSelectCommand = new RelayCommand<string>(ActionJobSelectCommand);
                return _jobSelectCommand;
            }
        }
        /// <summary>
        /// The jobid argument is not read; the search takes the selection from the IsChecked flags
        /// already set in TechnicianTypeList.
        /// </summary>
        private void ActionJobSelectCommand(string jobid)
        {
            SearchArtificerChange();
        }

        ICommand _workSelectCommand;
        /// <summary>
        /// 班次选择事件
        /// </summary>
        public ICommand WorkSelectCommand
        {
            get
            {
                if (_workSelectCommand == null)
                    _workSelectCommand = new RelayCommand<string>(ActionWorkSelectCommand);
                return _workSelectCommand;
            }
        }
        /// <summary>
        /// As with the job command, the search reads the checked shift from WorkList rather than
        /// the shiftid argument.
        /// </summary>
        private void ActionWorkSelectCommand(string shiftid)
        {
            SearchArtificerChange();
        }

        /// <summary>
        /// 台牌全选
        /// </summary>
        /// <param name="ischeck"></param>
        public void CheckedCommand(bool? ischeck)
        {
            // Sets IsSelected on every row currently in TechnicianListDetail to the given value,
            // which the batch actions then use to build their user id lists.
            foreach (ArtificerChangeDto item in TechnicianListDetail)
            {
                item.IsSelected = ischeck.Value;
            }
        }

        /// <summary>
        /// 台牌状态
        /// </summary>
        ICommand _userstatusCommand;
        public ICommand UserstatusCommand
        {
            get
            {
                if (_userstatusCommand == null)
                    _userstatusCommand = new RelayCommand<string>(ActionUserstatusCommand);
                return _userstatusCommand;
            }
        }
        /// <summary>
        /// Free-text technician code filter sent with every search; it starts as an empty string.
        /// </summary>
        public string TechCode
        {
            get { return m_TechCode; }
            set
            {
                m_TechCode = value;
                RaisePropertyChanged("TechCode");
            }
        }
        private string m_TechCode = "";
        private void ActionUserstatusCommand(string status)
        {
            //设置状态  8在线  0不在线、休假中

            List<string> useridlist = TechnicianListDetail.Where(i => i.IsSelected == true).Select(i => i.userid).ToList();

            // With no selected rows nothing is sent; a localized prompt is shown instead.
            if (useridlist == null || useridlist.Count == 0)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.T_technicianMsg));
                return;
            }
            // The status string from the command parameter is passed through unchanged, and the
            // success message shown depends on whether it is "0".
            BusinessResult business= apiUserBusiness.UserBatchstatus(useridlist,status);
            if (business.Success)
            {
                if (status == "0")
                {
                    CMessageBox.Show("批量取消圈牌成功");
                }
                else
                {
                    CMessageBox.Show("批量圈牌成功");
                }
                // The list is queried again after success so the rows show the statuses the server
                // now holds; on failure the list is left as it was.
                SearchArtificerChange();
            }
            else
            {
                 CMessageBox.Show(business.Message);
            }
        }


        ICommand _batchPunchCommand;
        public ICommand BatchPunchCommand
        {
            get
            {
                if (_batchPunchCommand == null)
                    _batchPunchCommand = new RelayCommand<string>(ActionBatchPunchCommand);
                return _batchPunchCommand;
            }
        }
        /// <summary>
        /// 批量上下班
        /// </summary>
        /// <param name="clockflag"></param>
        private void ActionBatchPunchCommand(string clockflag)
        {
            // Same selection rule as the status command: only rows with IsSelected true are sent,
            // by userid.
            List<string> useridlist = TechnicianListDetail.Where(i => i.IsSelected == true).Select(i => i.userid).ToList();

            if (useridlist == null || useridlist.Count == 0)
            {
                CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.T_technicianMsg));
                return;
            }
            // clockflag comes from the command parameter; "0" shows the clock-off success message
            // and any other value shows the clock-on message.
            BusinessResult business = apiUserBusiness.UserBatchPunchIn(useridlist,clockflag);
            if (business.Success)
            {
                if (clockflag == "0")
                {
                    CMessageBox.Show("批量下班成功");
                }
                else
                {
                    CMessageBox.Show("批量上班成功");
                }
                // Re-querying after a successful punch refreshes the rows; a failure shows the
                // server message and keeps the current list.
                SearchArtificerChange();
            }
            else
            {
                CMessageBox.Show(business.Message);
            }
        }
    }
}
