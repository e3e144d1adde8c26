/*
 * View model for a dialog that binds or changes the bed of a room. The constructor shows the given
 * beds, remembers the original bed id in _bedid, and chooses a bind or change title depending on
 * whether that id is empty. On OK a bed must be selected. The command then compares SelectbedId
 * with the original id and calls _closeAction when they are equal and _OkcloseAction when they
 * differ, so the caller can tell a real change from none.
 */
using VelmeVel.CommControls.CMessageBox;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using VelmeVel.ViewModelHelper;
using System.Collections.ObjectModel;

using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using SeviceLayer;
using VelmeVel.CommControls;
using ComBusinessLayer.IBaseBusiness;
using AutoMapper;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomUpdateBedViewModel: BaseViewModel
    {
        /// <summary>
        /// Beds are held as plain objects, so the view decides which fields to show.
        /// </summary>
        private ObservableCollection<object> m_BedList = null;
        public ObservableCollection<object> BedList
        {
            get { return m_BedList; }
            set
            {
                m_BedList = value;
                RaisePropertyChanged("BedList");
            }
        }

        private object m_SelectBed = null;
        public object SelectBed
        {
            get { return m_SelectBed; }
            set
            {
                m_SelectBed = value;
                RaisePropertyChanged("SelectBed");
            }
        }

        /// <summary>
        /// Starts as the original id. This class does not change it after construction, so any
        /// update must come from outside, and ActionOkCommand compares it with _bedid.
        /// </summary>
        private string m_SelectbedId = "";
        public string SelectbedId
        {
            get { return m_SelectbedId; }
            set
            {
                m_SelectbedId = value;
                RaisePropertyChanged("SelectbedId");
            }
        }
        private string m_OldBedName = "";
        public string OldBedName
        {
            get { return m_OldBedName; }
            set
            {
                m_OldBedName = value;
                RaisePropertyChanged("OldBedName");
            }
        }

      
        /// <summary>
        /// An empty or whitespace bedid means no bed is bound yet, which gives the bind title. Any
        /// other value gives the change title.
        /// </summary>
        public RoomUpdateBedViewModel(string bedid,string bedname, ObservableCollection<t_room_bedDto> bedDtos)
        {
            OldBedName =bedname;
            BedList = bedDtos.ToObservableCollection<object>();
            SelectbedId = bedid;
            _bedid = bedid;
            if (string.IsNullOrWhiteSpace(bedid))
            {
                WinTitle = "绑定床位";
            }
            else if (!string.IsNullOrWhiteSpace(bedid))
            {
                WinTitle = "更换床位";
            }
        }

        /// <summary>
        /// The bed id at construction, kept unchanged as the baseline for the OK comparison.
        /// </summary>
        private string _bedid;
        /// <summary>
        /// 确认按钮
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }
        private void ActionOkCommand()
        {
            if (SelectBed == null)
            {
                CMessageBox.Show("请选择床位");
                return;
            }
            // An unchanged id closes through _closeAction, and only a different id reports success
            // through _OkcloseAction.
            if (SelectbedId == _bedid)
            {
                _closeAction.Invoke();
            }
            else
            {
                _OkcloseAction.Invoke();
            }
            
        }
    }
}
