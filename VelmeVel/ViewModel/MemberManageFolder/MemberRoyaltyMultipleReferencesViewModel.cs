/*
 * Edits a list of referrer rows for a member royalty, one MemberRoyalyModelDto per referrer, each
 * with a technician list from technicianBusiness.GetTJList and a rate string. Setting Qty grows or
 * shrinks the list through QtyChange and then splits 100 evenly over the rows. The text-changed
 * commands set and clear per-row IsOpen and IsUserFocused flags and select a text box's contents.
 * OKCommand will not close while any row is still focused or has no SelectUser; otherwise it calls
 * _OkcloseAction.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace VelmeVel.ViewModel.MemberManageFolder
{
    public class MemberRoyaltyMultipleReferencesViewModel : BaseViewModel
    {
        #region 字段属性

        /// <summary>
        /// m_qty tracks the row count and starts at 1 to match the single default row the
        /// constructor builds when no list is passed.
        /// </summary>
        private int m_qty = 1;
        private ObservableCollection<MemberRoyalyModelDto> m_MemberRoyalyModelList;
        public int Qty
        {
            get { return m_qty; }
            set
            {
                // Values below 1 clamp the backing field to 1 without touching the rows and
                // without raising change notification.
                if (value < 1)
                    m_qty = 1;
                else
                {
                    // The old Qty is read before m_qty is overwritten, so the difference is the
                    // number of rows to add or remove; e.g. going from 2 to 5 adds 3 rows, and
                    // from 5 to 2 removes 3.
                    if (value > Qty)
                    {
                        QtyChange(0, (value - Qty));
                    }
                    else
                    {
                        QtyChange(1, (Qty - value));
                    }
                    m_qty = value;
                    this.RaisePropertyChanged("Qty");
                }
            }
        }

        public ObservableCollection<MemberRoyalyModelDto> MemberRoyalyModelList
        {
            get
            {
                return m_MemberRoyalyModelList;
            }
            set
            {
                m_MemberRoyalyModelList = value;
                this.RaisePropertyChanged(() => MemberRoyalyModelList);
            }
        }
        #endregion

        #region Command

        public ICommand UserTextChangedCommand
        {
            get
            {
                return new RelayCommand<MemberRoyalyModelDto>(ActionUserTextChangedCommand);
            }
        }

        public ICommand UserTextChanged1Command
        {
            get
            {
                return new RelayCommand<object>(ActionUserTextChanged1Command);
            }
        }
        public ICommand UserTextChanged2Command
        {
            get
            {
                return new RelayCommand<object>(ActionUserTextChanged2Command);
            }
        }
        #endregion

        ITechnicianBusiness technicianBusiness = new TechnicianBusiness();

        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand(ActionOkCommand);
            }
        }

        /// <summary>
        /// A null list gives one row at rate "100". A given list is used as is, and m_qty is set
        /// directly to its Count so that the Qty setter, and with it QtyChange, does not run during
        /// construction and the existing rates are kept.
        /// </summary>
        public MemberRoyaltyMultipleReferencesViewModel(ObservableCollection<MemberRoyalyModelDto> memberRoyalyModelList)
        {
            if (memberRoyalyModelList == null)
            {
                MemberRoyalyModelList = new ObservableCollection<MemberRoyalyModelDto>()
                {
                    new MemberRoyalyModelDto()
                    {
                        SourceUserList=technicianBusiness.GetTJList(),
                        UserList=technicianBusiness.GetTJList().ToObservableCollection<t_technician_infoDto>(),
                        rate="100",
                    }
                };
            }
            else
            {
                MemberRoyalyModelList = memberRoyalyModelList;
                m_qty = memberRoyalyModelList.Count;
            }
        }

        /// <summary>
        /// Option 0 appends qty rows and option 1 removes up to qty rows from the end; any other
        /// value does nothing. Both paths then reset every row's rate, so rates typed by the user
        /// are overwritten.
        /// </summary>
        private void QtyChange(int option, int qty)
        {
            //增加
            if (option == 0)
            {
                for (int i = 0; i < qty; i++)
                {
                    MemberRoyalyModelList.Add(new MemberRoyalyModelDto()
                    {
                        SourceUserList = technicianBusiness.GetTJList(),
                        UserList = technicianBusiness.GetTJList().ToObservableCollection<t_technician_infoDto>(),
                        rate = "100",
                    }
                    );
                }
                foreach (var item in MemberRoyalyModelList)
                {
                    // Integer division truncates the share before formatting: with 3 rows, 100 / 3
                    // = 33, so each rate becomes "33.00" and the rates add up to 99, not 100.
                    int rate = (100 / MemberRoyalyModelList.Count);
                    item.rate = rate.ToString("#0.00");
                }
            }

            //减少
            if (option == 1)
            {
                for (int i = qty; i > 0; i--)
                {
                    // The Count guard keeps at least one row, even when qty exceeds the number of
                    // rows present.
                    if (MemberRoyalyModelList.Count > 1)
                        MemberRoyalyModelList.RemoveAt(MemberRoyalyModelList.Count - 1);
                }
                foreach (var item in MemberRoyalyModelList)
                {
                    int rate = (100 / MemberRoyalyModelList.Count);
                    item.rate = rate.ToString("#0.00");
                }
            }
        }

        /// <summary>
        /// Marks the edited row as having its popup open and its user box focused; the focused flag
        /// holds OK back until UserTextChanged2Command clears it.
        /// </summary>
        private void ActionUserTextChangedCommand(MemberRoyalyModelDto obj)
        {
            obj.IsOpen = true;
            obj.IsUserFocused = true;
        }

        private void ActionUserTextChanged1Command(object obj)
        {
            if (obj is TextBox txt)
            {
                // SelectAll is queued at ContextIdle priority rather than called directly, so it
                // runs after higher-priority dispatcher work that is already pending, such as the
                // input being handled.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txt.SelectAll();
                }), System.Windows.Threading.DispatcherPriority.ContextIdle);
            }
        }
        private void ActionUserTextChanged2Command(object obj)
        {
            if (obj is MemberRoyalyModelDto md)
            {
                md.IsUserFocused = false;
            }
        }

        private void ActionOkCommand()
        {

            if (MemberRoyalyModelList != null)
            {
                // A row still being edited blocks OK silently, with no message.
                if (MemberRoyalyModelList.Any(i => i.IsUserFocused))
                {
                    return;
                }
            }

            if (MemberRoyalyModelList != null)
            {
                // Every row needs a selected referrer; a single empty row stops the close and
                // shows a warning.
                if (MemberRoyalyModelList.Any(i => i.SelectUser == null))
                {
                    CMessageBox.Show("请选择推荐人", CMessageBoxIcon.Warning);
                    return;
                }
            }

            //关闭当前窗口
            _OkcloseAction();
        }

    }
}
