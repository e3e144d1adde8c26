/*
 * Prepares the read-only summary and the reason text for the 退钟 or 退套餐 dialog. The constructor
 * copies the technician, room, bed and project names from a RoomDetailsDto and derives a status
 * text from its State and StartDateTime. It then uses setmealflag to pick the window title and
 * which of the two panels is visible. OkCommand only invokes the close action, leaving Cause and
 * billid on the view model.
 */
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using System;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public class RoomReturnClockViewModel : BaseViewModel
    {
        /// <summary>
        /// 技师名称
        /// </summary>
        private string m_Tname;

        /// <summary>
        /// 房间名称
        /// </summary>
        private string m_RoomName;

        /// <summary>
        /// 项目名称
        /// </summary>
        private string m_ProjectName;

        /// <summary>
        /// 状态
        /// </summary>
        private string m_Status;

        /// <summary>
        /// 退套餐消息
        /// </summary>
        private string m_TTCMsg;

        /// <summary>
        /// 退钟显示
        /// </summary>
        private Visibility m_TZVisibility;

        /// <summary>
        /// 退套餐显示
        /// </summary>
        private Visibility m_TTCVisibility = Visibility.Collapsed;

        /// <summary>
        /// 订单ID
        /// </summary>
        public string billid { get; set; }

        /// <summary>
        /// 技师名称
        /// </summary>
        public string TName
        {
            get { return m_Tname; }
            set
            {
                m_Tname = value;
                RaisePropertyChanged(() => TName);
            }
        }

        /// <summary>
        /// 房间名称
        /// </summary>
        public string RoomName
        {
            get { return m_RoomName; }
            set
            {
                m_RoomName = value;
                RaisePropertyChanged(() => RoomName);
            }
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName
        {
            get { return m_ProjectName; }
            set
            {
                m_ProjectName = value;
                RaisePropertyChanged(() => ProjectName);
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public string Status
        {
            get { return m_Status; }
            set
            {
                m_Status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        /// <summary>
        /// 原因
        /// </summary>
        private string m_Cause = "不想要了";

        /// <summary>
        /// 原因
        /// </summary>
        public string Cause
        {
            get { return m_Cause; }
            set
            {
                m_Cause = value;
                RaisePropertyChanged(() => Cause);
            }
        }

        /// <summary>
        /// 退套餐消息
        /// </summary>
        public string TTCMsg
        {
            get { return m_TTCMsg; }
            set
            {
                m_TTCMsg = value;
                RaisePropertyChanged(() => TTCMsg);
            }
        }

        /// <summary>
        /// 退钟显示
        /// </summary>
        public Visibility TZVisibility
        {
            get { return m_TZVisibility; }
            set
            {
                m_TZVisibility = value;
                RaisePropertyChanged(() => TZVisibility);
            }
        }

        /// <summary>
        /// 退套餐显示
        /// </summary>
        public Visibility TTCVisibility
        {
            get { return m_TTCVisibility; }
            set
            {
                m_TTCVisibility = value;
                RaisePropertyChanged(() => TTCVisibility);
            }
        }

        /// <summary>
        /// 确定命令
        /// </summary>
        public ICommand OkCommand
        {
            get { return new RelayCommand(ActionOkCommand); }
        }

        /// <summary>
        /// roomDetailsDto must be non-null. msg is shown only in the 退套餐 case and is otherwise
        /// ignored.
        /// </summary>
        public RoomReturnClockViewModel(RoomDetailsDto roomDetailsDto, string msg)
        {
            TName = roomDetailsDto.Technician;
            RoomName = roomDetailsDto.roomname;
            billid = roomDetailsDto.billid;
            if (!string.IsNullOrWhiteSpace(roomDetailsDto.bedname))
            {
                // A bed name, when present, is appended in parentheses; for example, room "A01"
                // with bed "2" gives "A01(2)".
                RoomName = RoomName + "(" + roomDetailsDto.bedname + ")";
            }
            ProjectName = roomDetailsDto.Name;

            // State 0 gives 未处理 and State 1 with a start time gives the elapsed minutes. Anything
            // else falls to 服务完成, including State 1 with no start time.
            if (roomDetailsDto.State == 0)
            {
                Status = "未处理";
            }
            else if (roomDetailsDto.State == 1 && roomDetailsDto.StartDateTime != null)
            {
                // The int cast truncates toward zero, so a start 45.8 minutes ago shows 45. A
                // start time later than now gives a negative count.
                Status = string.Format("服务中(已服务{0}分钟)", (int)(DateTime.Now - roomDetailsDto.StartDateTime).Value.TotalMinutes);
            }
            else
            {
                Status = "服务完成";
            }

            // Only setmealflag 1 selects the 退套餐 title, panel and message; every other value
            // selects 退钟.
            if (roomDetailsDto.setmealflag == 1)
            {
                WinTitle = "退套餐";
                TZVisibility = Visibility.Collapsed;
                TTCVisibility = Visibility.Visible;
                TTCMsg = msg;
            }
            else
            {
                WinTitle = "退钟";
                TZVisibility = Visibility.Visible;
                TTCVisibility = Visibility.Collapsed;
            }
        }

        private void ActionOkCommand()
        {
            // Cause is not checked before closing. It starts as 不想要了 but may hold any text,
            // including an empty one.
            _OkcloseAction();
        }
    }
}
