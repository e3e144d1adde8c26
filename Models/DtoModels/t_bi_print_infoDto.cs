using System;
using Newtonsoft.Json;

namespace Models.DtoModels
{
    /// <summary>
    /// 打印机
    /// </summary>
    [Serializable]
    public class t_bi_print_infoDto : NotificationObject
    {
        #region 字段
        private bool m_IsSelected;
        private int m_ID;
        private long m_SID;
        /// <summary>
        /// Default name 厨房打印 (kitchen printing) is what a new instance shows until Name is set.
        /// </summary>
        private string m_Name = "厨房打印";
        private string m_PrintTitle;
        private string m_IP = "127.0.0.1";
        /// <summary>
        /// Port is kept as a string, not an int, so any numeric use needs parsing; the default 9100
        /// is the port commonly used for raw network printing.
        /// </summary>
        private string m_Port = "9100";
        private int m_Cut;
        private int m_FreeCount;
        /// <summary>
        /// The defaults 80 and 42 form one of the pairs that the PageType setter keeps together;
        /// changing one initialiser without the other gives a new instance a mismatched line width.
        /// </summary>
        private int m_PageType = 80;
        private int m_PrintType = 1;
        private int m_PrintWay = 1;
        private int m_PrinterType = 1;
        private int m_StopFlag;
        private int m_UpdateID;
        /// <summary>
        /// Status 1, PrintStatus 1 and StatusDesc 正常 start a new instance as enabled, idle and
        /// normal.
        /// </summary>
        private int m_Status = 1;
        private int m_PageCharNum = 42;
        private int m_NoPrintCount;
        private int m_PrintStatus = 1;
        private string m_StatusDesc = "正常";
        /// <summary>
        /// Left at DateTime.MinValue until an exception time is recorded; FormatExceptionTime
        /// treats MinValue as no exception and shows nothing.
        /// </summary>
        private DateTime m_ExceptionTime;
        private int m_BeepTimes = 3;
        private int m_BeepTimeLen = 1;
        private int m_ChkStatus = 1;
        /// <summary>
        /// A new object is created here, so lock on a fresh instance's Locker works
        /// until a caller assigns another one.
        /// </summary>
        private object m_Locker = new object();
        /// <summary>
        /// Default 22 matches the normal state listed on StatusCmd.
        /// </summary>
        private string m_StatusCmd = "22";
        private int m_PrintTimes = 1;
        private string m_sPrnRepName = "默认格式";
        /// <summary>
        /// Defaults to the literal text NONE rather than null, so string operations on a fresh
        /// instance do not meet a null reference.
        /// </summary>
        private string m_sPrinterName = "NONE";
        private int m_PrinterPortType = 1;
        private long m_PrnGlassLabelModeID;
        private string m_ProductTypeId;
        private string m_Remarks;
        private string m_ProjectTypeId;
        #endregion

        #region 属性
        /// <summary>
        /// 打印机列表选中
        /// </summary>
        public virtual bool IsSelected
        {
            get
            {
                return this.m_IsSelected;
            }
            set
            {
                this.m_IsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// ID
        /// </summary>
       
        public virtual int ID
        {
            get
            {
                return this.m_ID;
            }
            set
            {
                this.m_ID = value;
                RaisePropertyChanged("ID");
            }
        }

        /// <summary>
        /// SID is a long while ID is an int; like the other members here it is virtual, so a
        /// derived class can override its storage or notification.
        /// </summary>
        public virtual long SID
        {
            get
            {
                return this.m_SID;
            }
            set
            {
                this.m_SID = value;
                RaisePropertyChanged("SID");
            }
        }

        /// <summary>
        /// 打印机名称
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.m_Name;
            }
            set
            {
                this.m_Name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 打印标题
        /// </summary>
        public virtual string PrintTitle
        {
            get
            {
                return this.m_PrintTitle;
            }
            set
            {
                this.m_PrintTitle = value;
                RaisePropertyChanged("PrintTitle");
            }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public virtual string IP
        {
            get
            {
                return this.m_IP;
            }
            set
            {
                this.m_IP = value;
                RaisePropertyChanged("IP");
            }
        }

        /// <summary>
        /// 端口号
        /// </summary>
        public virtual string Port
        {
            get
            {
                return this.m_Port;
            }
            set
            {
                this.m_Port = value;
                RaisePropertyChanged("Port");
            }
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        public virtual int Cut
        {
            get
            {
                return this.m_Cut;
            }
            set
            {
                this.m_Cut = value;
                RaisePropertyChanged("Cut");
            }
        }

        /// <summary>
        /// 空行个数
        /// </summary>
        public virtual int FreeCount
        {
            get
            {
                return this.m_FreeCount;
            }
            set
            {
                this.m_FreeCount = value;
                RaisePropertyChanged("FreeCount");
            }
        }

        public virtual int PageType
        {
            get
            {
                return this.m_PageType;
            }
            set
            {
                // The field is stored before PageCharNum is adjusted, and PageType is announced
                // last, so a handler for PageType already sees the matching line width.
                this.m_PageType = value;
                // Picks the characters per line from the width: 80 gives 42, 76 gives 40, 58 gives
                // 32. It assigns through the PageCharNum property, so that change is announced
                // too; any other width, such as 110, leaves PageCharNum at its previous value.
                if (value == 80)
                {
                    this.PageCharNum = 42;
                }
                else if (value == 76)
                {
                    this.PageCharNum = 40;
                }
                else if (value == 58)
                {
                    this.PageCharNum = 32;
                }
                RaisePropertyChanged("PageType");
            }
        }

        /// <summary>
        /// 打印面单类别， 
        /// 1：销售小票，2：结算小票，3：厨房打印，
        /// 4：外卖小票，5：会员消费小票
        /// </summary>
        public virtual int PrintType
        {
            get
            {
                return this.m_PrintType;
            }
            set
            {
                this.m_PrintType = value;
                RaisePropertyChanged("PrintType");
            }
        }

        /// <summary>
        /// 打印方式，1：端口，2：本地打印，3：网络共享
        /// 99：虚拟打印
        /// </summary>
        public virtual int PrintWay
        {
            get
            {
                return this.m_PrintWay;
            }
            set
            {
                this.m_PrintWay = value;
                RaisePropertyChanged("PrintWay");
            }
        }

        /// <summary>
        /// 1小票，2标签
        /// </summary>
        public virtual int PrinterType
        {
            get
            {
                return this.m_PrinterType;
            }
            set
            {
                this.m_PrinterType = value;
                RaisePropertyChanged("PrinterType");
            }
        }

        public virtual int StopFlag
        {
            get
            {
                return this.m_StopFlag;
            }
            set
            {
                this.m_StopFlag = value;
                RaisePropertyChanged("StopFlag");
            }
        }

        public virtual int UpdateID
        {
            get
            {
                return this.m_UpdateID;
            }
            set
            {
                this.m_UpdateID = value;
                RaisePropertyChanged("UpdateID");
            }
        }

        /// <summary>
        /// 1：启用， 2：停用
        /// </summary>
        public virtual int Status
        {
            get
            {
                return this.m_Status;
            }
            set
            {
                this.m_Status = value;
                RaisePropertyChanged("Status");
            }
        }

        /// <summary>
        /// 一行可打印多少字符, (80---42, 76---40, 58---32)
        /// </summary>
        public virtual int PageCharNum
        {
            get
            {
                return this.m_PageCharNum;
            }
            // PageCharNum set directly is not checked against PageType, so a custom width can be
            // entered after choosing a page size; a later PageType of 80, 76 or 58 overwrites it.
            set
            {
                this.m_PageCharNum = value;
                RaisePropertyChanged("PageCharNum");
            }
        }

        /// <summary>
        /// 未打印次数
        /// </summary>
        public virtual int NoPrintCount
        {
            get
            {
                return this.m_NoPrintCount;
            }
            set
            {
                this.m_NoPrintCount = value;
                RaisePropertyChanged("NoPrintCount");
            }
        }

        /// <summary>
        /// 打印机状态， 1：空闲， 2打印中
        /// </summary>
        public virtual int PrintStatus
        {
            get
            {
                return this.m_PrintStatus;
            }
            set
            {
                this.m_PrintStatus = value;
                RaisePropertyChanged("PrintStatus");
            }
        }

        /// <summary>
        /// 打印机状态描述
        /// </summary>
        public virtual string StatusDesc
        {
            get
            {
                return this.m_StatusDesc;
            }
            set
            {
                this.m_StatusDesc = value;
                RaisePropertyChanged("StatusDesc");
            }
        }

        /// <summary>
        /// 异常发生时间
        /// </summary>
        public virtual DateTime ExceptionTime
        {
            get
            {
                return this.m_ExceptionTime;
            }
            set
            {
                // Setting ExceptionTime or PrintStatus raises no change for FormatExceptionTime,
                // so a bound display of that text updates only when it is read again.
                this.m_ExceptionTime = value;
                RaisePropertyChanged("ExceptionTime");
            }
        }

        /// <summary>
        /// 响铃次数
        /// </summary>
        public virtual int BeepTimes
        {
            get
            {
                return this.m_BeepTimes;
            }
            set
            {
                this.m_BeepTimes = value;
                RaisePropertyChanged("BeepTimes");
            }
        }

        /// <summary>
        /// 响铃间隔 
        /// </summary>
        public virtual int BeepTimeLen
        {
            get
            {
                return this.m_BeepTimeLen;
            }
            set
            {
                this.m_BeepTimeLen = value;
                RaisePropertyChanged("BeepTimeLen");
            }
        }

        /// <summary>
        /// 启用异常提示
        /// </summary>
        public virtual int ChkStatus
        {
            get
            {
                return this.m_ChkStatus;
            }
            set
            {
                this.m_ChkStatus = value;
                RaisePropertyChanged("ChkStatus");
            }
        }

        /// <summary>
        /// 异常发生时间格式
        /// </summary>
        public virtual string FormatExceptionTime
        {
            get
            {
                // Returns empty when no exception time has been recorded or the printer is idle
                // (PrintStatus 1), so an exception time is hidden once the printer is back to 1
                // even if ExceptionTime is still set.
                if (this.m_ExceptionTime == DateTime.MinValue || this.m_PrintStatus == 1)
                {
                    return "";
                }
                else
                {
                    // Duration makes the span positive even if ExceptionTime lies in the future,
                    // and Math.Ceiling rounds partial minutes up: an exception 90 seconds ago
                    // gives 1.5 minutes and the text 2分钟, and one 10 seconds ago gives 1分钟.
                    TimeSpan diff = DateTime.Now.Subtract(this.m_ExceptionTime).Duration();
                    return Math.Ceiling(diff.TotalMinutes).ToString() + "分钟";
                }
            }
        }

        /// <summary>
        /// 锁
        /// </summary>
       
        public virtual object Locker
        {
            get
            {
                return this.m_Locker;
            }
            set
            {
                // Two threads that read Locker on either side of this assignment lock different
                // objects and no longer exclude each other, so any replacement has to happen
                // before locking starts.
                this.m_Locker = value;
                RaisePropertyChanged("Locker");
            }
        }

        /// <summary>
        /// 打印机状态命令,22.正常,20.缺纸,21.盖打开
        /// </summary>
        public virtual string StatusCmd
        {
            get
            {
                return this.m_StatusCmd;
            }
            set
            {
                this.m_StatusCmd = value;
                RaisePropertyChanged("StatusCmd");
            }
        }

        /// <summary>
        /// 打印份数
        /// </summary>
        public virtual int PrintTimes
        {
            get
            {
                return this.m_PrintTimes;
            }
            set
            {
                // Cut and PrintTimes carry the same label but are independent values; PrintTimes
                // defaults to 1 while Cut defaults to 0.
                this.m_PrintTimes = value;
                RaisePropertyChanged("PrintTimes");
            }
        }

        /// <summary>
        /// 对应的打印格式
        /// </summary>
        public virtual string sPrnRepName
        {
            get
            {
                return this.m_sPrnRepName;
            }
            set
            {
                this.m_sPrnRepName = value;
                RaisePropertyChanged("sPrnRepName");
            }
        }

        /// <summary>
        /// 打印机名，打印方式为本地打印3时
        /// </summary>
        public virtual string sPrinterName
        {
            get
            {
                return this.m_sPrinterName;
            }
            set
            {
                this.m_sPrinterName = value;
                RaisePropertyChanged("sPrinterName");
            }
        }

        /// <summary>
        /// 打印机端口类型，1.为TCP，2.为自定义COM，10.USB
        /// </summary>
        public virtual int PrinterPortType
        {
            get
            {
                return this.m_PrinterPortType;
            }
            set
            {
                this.m_PrinterPortType = value;
                RaisePropertyChanged("PrinterPortType");
            }
        }

        /// <summary>
        /// 玻璃标签模型ID
        /// </summary>
        public virtual long PrnGlassLabelModeID
        {
            get
            {
                return this.m_PrnGlassLabelModeID;
            }
            set
            {
                this.m_PrnGlassLabelModeID = value;
                RaisePropertyChanged("PrnGlassLabelModeID");
            }
        }

        /// <summary>
        /// 关联产品类别,多个类别用逗号隔开
        /// </summary>
        public string ProductTypeId
        {
            get
            {
                return this.m_ProductTypeId;
            }
            set
            {
                this.m_ProductTypeId = value;
                RaisePropertyChanged("ProductTypeId");
            }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string Remarks
        {
            get
            {
                return this.m_Remarks;
            }
            set
            {
                this.m_Remarks = value;
                RaisePropertyChanged("Remarks");
            }
        }

        /// <summary>
        /// 菜单打印类型,1.套菜子菜合并显示,2.套菜子菜分开显示
        /// </summary>
        public int CDPrintType { get; set; }

        /// <summary>
        /// 关联项目类别
        /// </summary>
        public string ProjectTypeId
        {
            get
            {
                return this.m_ProjectTypeId;
            }
            set
            {
                this.m_ProjectTypeId = value;
                RaisePropertyChanged("ProjectTypeId");
            }
        }

        /// <summary>
        /// 票据打印字号
        /// </summary>
        public int TicketDetailFontNo
        {
            get
            {
                return this.m_TicketDetailFontNo;
            }
            set
            {
                this.m_TicketDetailFontNo = value;
                RaisePropertyChanged("TicketDetailFontNo");
            }
        }

        /// <summary>
        /// Declared after its property but initialised like the other fields, so a new instance
        /// reports font number 9.
        /// </summary>
        private int m_TicketDetailFontNo = 9;
        #endregion
    }
}
