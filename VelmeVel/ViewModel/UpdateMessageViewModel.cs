/*
 * Backs the dialog that announces a new version and lets the user postpone the next reminder. The
 * constructor stores the version info and fills the reminder choices, selecting the first. Closing
 * with the no-update command turns the chosen option into a value and writes it to the "updatecue"
 * setting. The plain close command writes nothing.
 */
using VelmeVel.CommControls;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Timers;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel
{
    /// <summary>
    /// 提示版本信息
    /// </summary>
    public class UpdateMessageViewModel : BaseViewModel
    {
        private string m_Version = string.Empty;

        public virtual string Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                m_Version = value;
                RaisePropertyChanged(() => Version);
            }
        }

        private string m_Message = string.Empty;

        public virtual string Message
        {
            get
            {
                return m_Message;
            }
            set
            {
                m_Message = value;
                RaisePropertyChanged(() => Message);
            }
        }


        /// <summary>
        /// The option strings must match the cases in UpdateCueTime exactly; any text that matches
        /// none of them is stored as "1".
        /// </summary>
        private List<string> m_UpdateCueLsit;
        /// <summary>
        /// 更新提示版本号
        /// </summary>
        public List<string> UpdateCueLsit
        {
            get
            {
                return m_UpdateCueLsit;
            }
            set
            {
                m_UpdateCueLsit = value;
                RaisePropertyChanged(() => UpdateCueLsit);
            }
        }


        private string m_UpdateCue;

        public string UpdateCue
        {
            get { return m_UpdateCue; }
            set
            {
                m_UpdateCue = value;
                RaisePropertyChanged(() => UpdateCue);
            }
        }

        public ICommand CloseCommand
        {
            get { return new RelayCommand(ActionCloseCommand); }
        }
        public ICommand NoUpdateCommand
        {
            get { return new RelayCommand(ActionNoUpdateCommand); }
        }

        

        /// <summary>
        /// Set only by the constructor.
        /// </summary>
        public versioninfo newVersionInfo;

        public UpdateMessageViewModel(versioninfo newVersion)
        {
            newVersionInfo = newVersion;
            AddUpdateData();//添加更新提示
        }
        public string versionName
        {
            get;set;
        }
        /// <summary>
        /// 取消更新
        /// </summary>
        private void ActionNoUpdateCommand()
        {
            // The reminder setting is written before the dialog closes.
            Updatecue();//更新提示方法
            BaseClose();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        private void ActionCloseCommand()
        {
            BaseClose();
        }

     
        /// <summary>
        /// 更新提示方法
        /// </summary>
        private void Updatecue()
        {
            // The value comes from the currently selected UpdateCue and replaces any earlier
            // "updatecue" setting.
            string UpdateCueTimes = UpdateCueTime();
            SettingsHelper.WriteSettings("updatecue", UpdateCueTimes);
        }

        /// <summary>
        /// 更新提示时间
        /// </summary>
        /// <returns></returns>
        private string UpdateCueTime()
        {
            // "下次" stores "0". The day, week and month choices store today's date at midnight plus
            // that interval, as text from DateTime.ToString. Every other value, including "不再提示",
            // stores "1".
            switch (UpdateCue)
            {
                case "下次":
                    return "0";
                case "一天后":
                    return DateTime.Now.Date.AddDays(1).ToString();
                case "一周后":
                    return DateTime.Now.Date.AddDays(7).ToString();
                case "一个月后":
                    return DateTime.Now.Date.AddMonths(1).ToString();
                default:
                    return "1";
            }
        }
        public void AddUpdateData()
        {
            // A new list is assigned, so the setter raises the change before the items are added.
            UpdateCueLsit = new List<string>();
            UpdateCueLsit.Add("下次");
            UpdateCueLsit.Add("一天后");
            UpdateCueLsit.Add("一周后");
            UpdateCueLsit.Add("一个月后");
            UpdateCueLsit.Add("不再提示");
            // Selects the first option by default, so closing without a choice stores "0".
            UpdateCue = "下次";
        }
    }
}
