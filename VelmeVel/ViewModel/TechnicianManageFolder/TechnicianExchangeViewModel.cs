/*
 * Lets the user reorder the technician queue for a chosen job type and shift, then push the new
 * order to the server. The job-type and shift lists come from ITechnicianBusiness.
 * SearchArtificerChange loads rows into TechnicianListDetail through IApiUserBusiness, filtered by
 * the first checked entry of each list, TechCode, and a day flag kept in m_DayCsFlag. The move
 * commands shift the selected row within that collection and renumber every isort from 1.
 * ActionConfirmChangeCommand sends each userid with its isort to ChangeSort.
 * TechnicianInitExchangeViewModel reuses all of this with the day flag set to "1" and an OK
 * command that closes its window.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.TechnicianManageFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.TechnicianManageFolder
{
    public class TechnicianExchangeViewModel : BaseViewModel
    {
        ITechnicianBusiness technicianBusines = new TechnicianBusiness();
        IApiUserBusiness apiUserBusiness = new ApiUserBusiness();
        /// <summary>
        /// Day flag passed to GetArtificerChangeList. Every re-query reuses the last value: "0"
        /// here, and "1" once TechnicianInitExchangeViewModel's constructor has run.
        /// </summary>
        private string m_DayCsFlag = "0";

        private ObservableCollection<sys_jobDto> m_TechnicianTypeList = new ObservableCollection<sys_jobDto>();
        public ObservableCollection<sys_jobDto> TechnicianTypeList
        {
            get { return m_TechnicianTypeList; }
            set
            {
                m_TechnicianTypeList = value;
                RaisePropertyChanged("TechnicianTypeList");
            }
        }

        private ObservableCollection<t_shiftDto> m_WorkList = new ObservableCollection<t_shiftDto>();
        public ObservableCollection<t_shiftDto> WorkList
        {
            get { return m_WorkList; }
            set
            {
                m_WorkList = value;
                RaisePropertyChanged("WorkList");
            }
        }
        /// <summary>
        /// Rows in display order. After any move command, a row's position, not the value the
        /// server returned, decides the isort sent on confirm.
        /// </summary>
        private ObservableCollection<ArtificerChangeDto> m_TechnicianListDetail = new ObservableCollection<ArtificerChangeDto>();
        public ObservableCollection<ArtificerChangeDto> TechnicianListDetail
        {
            get { return m_TechnicianListDetail; }
            set
            {
                m_TechnicianListDetail = value;
                RaisePropertyChanged("TechnicianListDetail");
            }
        }
        /// <summary>
        /// Code filter passed to the list query; an empty string by default.
        /// </summary>
        private string m_TechCode = "";
        public string TechCode
        {
            get { return m_TechCode; }
            set
            {
                m_TechCode = value;
                RaisePropertyChanged("TechCode");
            }
        }

        ArtificerChangeDto m_SelectTechnician;
        public ArtificerChangeDto SelectTechnician
        {
            get { return m_SelectTechnician; }
            set
            {
                m_SelectTechnician = value;
                RaisePropertyChanged(() => SelectTechnician);
            }
        }



        public ICommand WorkSelectCommand
        {
            get { return new RelayCommand<string>(ActionWorkSelectCommand); }
        }

        public ICommand JobSelectCommand
        {
            get { return new RelayCommand<string>(ActionJobSelectCommand); }
        }

        public ICommand UpMoveCommand
        {
            get { return new RelayCommand(ActionUpMoveCommand); }
        }

        public ICommand DownMoveCommand
        {
            get { return new RelayCommand(ActionDownMoveCommand); }
        }

        public ICommand TopMoveCommand
        {
            get { return new RelayCommand(ActionTopMoveCommand); }
        }

        public ICommand BottomMoveCommand
        {
            get { return new RelayCommand(ActionBottomMoveCommand); }
        }


        public ICommand ConfirmChangeCommand
        {
            get { return new RelayCommand(ActionConfirmChangeCommand); }
        }

        public ICommand TodayInitRankingCommand
        {
            get { return new RelayCommand(ActionTodayInitRankingCommand); }
        }

        public ICommand SearchQueryCommand
        {
            get { return new RelayCommand(ActionSearchQueryCommand); }
        }

        /// <summary>
        /// Checks the first job type so the query has a job id, then loads with flag "0". If no job
        /// types exist, no query runs and the row list stays empty.
        /// </summary>
        public TechnicianExchangeViewModel()
        {
            TechnicianTypeList = technicianBusines.GetTechnicianType(false).ToObservableCollection<sys_jobDto>();
            List<t_shiftDto> lstShift = technicianBusines.GetWorkList(false);

            WorkList = lstShift.ToObservableCollection<t_shiftDto>();

            if (TechnicianTypeList != null && TechnicianTypeList.Count > 0)
            {
                TechnicianTypeList[0].IsChecked = true;
                SearchArtificerChange("0");
            }
        }

        public void SearchArtificerChange(string daycsflag = "0")
        {
            m_DayCsFlag = daycsflag;
            // Only the first checked job type and the first checked shift are used; either id is
            // null when nothing in its list is checked.
            string strjobid = TechnicianTypeList.FirstOrDefault(i => i.IsChecked)?.jobid;
            string strshiftid = WorkList?.FirstOrDefault(i => i.IsChecked)?.shiftid;
            var res = apiUserBusiness.GetArtificerChangeList(strjobid, strshiftid, TechCode, "", "", "","", daycsflag);
            if (res.Success)
            {
                if (res.Data != null)
                {
                    // The `as` cast gives null when Data is not an
                    // ObservableCollection<ArtificerChangeDto>. When Data is null, the previous
                    // rows stay and are relabelled below.
                    TechnicianListDetail = res.Data as ObservableCollection<ArtificerChangeDto>;
                }
                foreach (var _item in TechnicianListDetail)
                {
                    // Label example: with POSpcusercodeShow equal to 1, a row with code "12" shows
                    // "12"; otherwise it shows "12-" followed by its name.
                    if (CommBusiness.POSpcusercodeShow == 1)
                    {
                        _item.displayusernaame = _item.code;
                    }
                    else
                    {
                        _item.displayusernaame = _item.code + "-" + _item.name;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter is unused. The query reads the IsChecked flags instead, so those must
        /// already be updated when the command fires.
        /// </summary>
        void ActionWorkSelectCommand(string shiftid)
        {
            SearchArtificerChange(m_DayCsFlag);
        }

        void ActionJobSelectCommand(string jobid)
        {
            SearchArtificerChange(m_DayCsFlag);
        }



        void ActionUpMoveCommand()
        {
            if (SelectTechnician == null)
                return;
            int intIndex = TechnicianListDetail.IndexOf(SelectTechnician);
            // A row at index 0 is already on top and does not move, but renumbering below still
            // runs.
            if (intIndex >= 1)
            {

                TechnicianListDetail.Move(intIndex, intIndex - 1);
            }

            // Renumbers every row 1..n in current order. Moving the third of five rows up puts it
            // at index 1 with isort 2, and the former second row gets isort 3.
            int intI = 1;
            foreach (ArtificerChangeDto _item in TechnicianListDetail)
            {
                _item.isort = intI;
                intI = intI + 1;
            }
        }

        void ActionDownMoveCommand()
        {
            if (SelectTechnician == null)
                return;
            int intIndex = TechnicianListDetail.IndexOf(SelectTechnician);
            // The last row, at index Count-1, stays where it is.
            if (intIndex <= TechnicianListDetail.Count - 2)
            {
                TechnicianListDetail.Move(intIndex, intIndex + 1);
            }

            int intI = 1;
            foreach (ArtificerChangeDto _item in TechnicianListDetail)
            {
                _item.isort = intI;
                intI = intI + 1;
            }
        }

        void ActionTopMoveCommand()
        {
            if (SelectTechnician == null)
                return;
            int intIndex = TechnicianListDetail.IndexOf(SelectTechnician);

            // Move shifts the row in place, so every row between its old index and 0 slides down
            // one position before renumbering.
            TechnicianListDetail.Move(intIndex,0);

            int intI = 1;
            foreach (ArtificerChangeDto _item in TechnicianListDetail)
            {
                _item.isort = intI;
                intI = intI + 1;
            }
        }

        void ActionBottomMoveCommand()
        {
            if (SelectTechnician == null)
                return;
            int intIndex = TechnicianListDetail.IndexOf(SelectTechnician);

            // The target index is the last position, so the selected row ends with isort equal to
            // the row count after renumbering.
            TechnicianListDetail.Move(intIndex, TechnicianListDetail.Count()-1);

            int intI = 1;
            foreach (ArtificerChangeDto _item in TechnicianListDetail)
            {
                _item.isort = intI;
                intI = intI + 1;
            }
        }


        void ActionConfirmChangeCommand()
        {
            // Sends only userid and isort for each row. If no move ran since the last load, these
            // are the isort values the server returned.
            List<object> lstObject = TechnicianListDetail.Select(i => new { userid = i.userid, isort = i.isort }).ToList<object>();
            var res = apiUserBusiness.ChangeSort(lstObject);
            if (res.Success)
            {
                CMessageBox.Show("调牌完成！", CMessageBoxIcon.None);
            }
            else
            {
                CMessageBox.Show(res.Message, CMessageBoxIcon.None);
            }
        }

        void ActionTodayInitRankingCommand()
        {
            // ShowDialog blocks until the initial-ranking window closes. This list is not reloaded
            // afterwards and keeps the rows loaded before.
            Window win = new TechnicianInitExchangeView();
            win.WindowTopmoust();
            win.ShowDialog();
        }

        void ActionSearchQueryCommand()
        {
            SearchArtificerChange(m_DayCsFlag);
        }

    }

    /// <summary>
    /// Initial-ranking variant: same list, filters and move and confirm commands, loaded with day
    /// flag "1" and closed through OkCommand.
    /// </summary>
    public class TechnicianInitExchangeViewModel : TechnicianExchangeViewModel
    {
        public ICommand OkCommand
        {
            get;
        }

        public TechnicianInitExchangeViewModel()
        {
            // By now the base constructor has checked the first job type and queried with "0".
            // This repeats the check and queries with "1", so the window opens on flag-"1" rows,
            // and m_DayCsFlag stays "1" for later searches.
            OkCommand = new RelayCommand(base.BaseClose);
            if (TechnicianTypeList != null && TechnicianTypeList.Count > 0)
            {
                TechnicianTypeList[0].IsChecked = true;
                SearchArtificerChange("1");
            }
        }
    }
}
