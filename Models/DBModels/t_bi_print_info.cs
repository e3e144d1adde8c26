/*
 * Holds one printer's configuration: connection (IP, Port, port type, printer name), paper and
 * layout (PageType, PageCharNum, Cut, FreeCount), print behaviour (PrintWay, PrintTimes, format
 * name) and runtime state (Status, PrintStatus, StatusDesc, ExceptionTime). Most properties keep a
 * backing field and raise a change notification under their own name on every set, so bound views
 * refresh. CDPrintType and ProjectTypeId are plain auto-properties and raise nothing. The field
 * initializers give a new instance its defaults.
 */
using Model.Attributes;
using Models.Attributes;
using System;
using System.ComponentModel.DataAnnotations;

namespace Models.DBModels
{
    /// <summary>
    /// Serializers that honour this attribute write the private m_ fields, not the properties.
    /// </summary>
    [Serializable]
    [Model.Attributes.LastUpdateDateTime("2025-07-25 15:00:00")]
    public class t_bi_print_info : BaseModel
    {
        private long m_SID;
        /// <summary>
        /// ID
        /// </summary>
        public long SID { get { return m_SID; } set { m_SID = value; RaisePropertyChanged("SID"); } }

        /// <summary>
        /// A new record is named "厨房打印" until a Name is assigned; PrintTitle below has no default
        /// and stays null.
        /// </summary>
        private string m_Name = "厨房打印";
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get { return m_Name; } set { m_Name = value; RaisePropertyChanged("Name"); } }

        private string m_PrintTitle;
        /// <summary>
        /// 印出的标题
        /// </summary>
        public string PrintTitle { get { return m_PrintTitle; } set { m_PrintTitle = value; RaisePropertyChanged("PrintTitle"); } }

        private string m_IP = "127.0.0.1";
        /// <summary>
        /// 端口IP地址
        /// </summary>
        public string IP { get { return m_IP; } set { m_IP = value; RaisePropertyChanged("IP"); } }

        private string m_Port = "9100";
        /// <summary>
        /// 端口
        /// </summary>
        public string Port { get { return m_Port; } set { m_Port = value; RaisePropertyChanged("Port"); } }

        /// <summary>
        /// Cut and FreeCount start at 0. Like the other int settings here they are plain numbers,
        /// and the setters accept any value without a range check.
        /// </summary>
        private int m_Cut;
        /// <summary>
        /// 自动切纸
        /// </summary>
        public int Cut { get { return m_Cut; } set { m_Cut = value; RaisePropertyChanged("Cut"); } }

        private int m_FreeCount;
        /// <summary>
        /// 自动进纸行
        /// </summary>
        public int FreeCount { get { return m_FreeCount; } set { m_FreeCount = value; RaisePropertyChanged("FreeCount"); } }

        /// <summary>
        /// PageType defaults to 80 and PageCharNum to 42. The two are stored separately, so
        /// changing the paper width does not adjust the characters per line.
        /// </summary>
        private int m_PageType = 80;
        /// <summary>
        /// 单据规格 80 58等等
        /// </summary>
        public int PageType { get { return m_PageType; } set { m_PageType = value; RaisePropertyChanged("PageType"); } }

        private int m_PrintType = 1;
        /// <summary>
        /// 打印类型 1正面整张机打时有左右之分  2背面打印
        /// </summary>
        public int PrintType { get { return m_PrintType; } set { m_PrintType = value; RaisePropertyChanged("PrintType"); } }

        private int m_PrintWay;
        /// <summary>
        /// 打印方式  0只打印一张 1全部打印
        /// </summary>
        public int PrintWay { get { return m_PrintWay; } set { m_PrintWay = value; RaisePropertyChanged("PrintWay"); } }

        private int m_PrinterType = 1;
        /// <summary>
        /// 打印机类型 1宝珠打印机 2激光打印机
        /// </summary>
        public int PrinterType { get { return m_PrinterType; } set { m_PrinterType = value; RaisePropertyChanged("PrinterType"); } }

        private int m_StopFlag;
        /// <summary>
        /// 暂停标示 0否 1是
        /// </summary>
        public int StopFlag { get { return m_StopFlag; } set { m_StopFlag = value; RaisePropertyChanged("StopFlag"); } }

        /// <summary>
        /// Status starts at 1 and StatusDesc at "正常", so a new record reads as in normal use;
        /// PrintStatus also starts at 1.
        /// </summary>
        private int m_Status = 1;
        /// <summary>
        /// 状态  0未启用  1正常使用
        /// </summary>
        public int Status { get { return m_Status; } set { m_Status = value; RaisePropertyChanged("Status"); } }

        private int m_PageCharNum = 42;
        /// <summary>
        /// 每行字符数
        /// </summary>
        public int PageCharNum { get { return m_PageCharNum; } set { m_PageCharNum = value; RaisePropertyChanged("PageCharNum"); } }

        private int m_NoPrintCount;
        /// <summary>
        /// 印量
        /// </summary>
        public int NoPrintCount { get { return m_NoPrintCount; } set { m_NoPrintCount = value; RaisePropertyChanged("NoPrintCount"); } }

        private int m_PrintStatus = 1;
        /// <summary>
        /// 打印状态
        /// </summary>
        public int PrintStatus { get { return m_PrintStatus; } set { m_PrintStatus = value; RaisePropertyChanged("PrintStatus"); } }

        private string m_StatusDesc = "正常";
        /// <summary>
        /// 状态描述
        /// </summary>
        public string StatusDesc { get { return m_StatusDesc; } set { m_StatusDesc = value; RaisePropertyChanged("StatusDesc"); } }

        /// <summary>
        /// Null means no error time has been recorded.
        /// </summary>
        private DateTime? m_ExceptionTime;
        /// <summary>
        /// 上次报错时间
        /// </summary>
        public DateTime? ExceptionTime { get { return m_ExceptionTime; } set { m_ExceptionTime = value; RaisePropertyChanged("ExceptionTime"); } }

        /// <summary>
        /// BeepTimes defaults to 3 and BeepTimeLen to 1.
        /// </summary>
        private int m_BeepTimes = 3;
        /// <summary>
        /// 蜂鸣次数
        /// </summary>
        public int BeepTimes { get { return m_BeepTimes; } set { m_BeepTimes = value; RaisePropertyChanged("BeepTimes"); } }

        private int m_BeepTimeLen = 1;
        /// <summary>
        /// 蜂鸣时长
        /// </summary>
        public int BeepTimeLen { get { return m_BeepTimeLen; } set { m_BeepTimeLen = value; RaisePropertyChanged("BeepTimeLen"); } }

        private int m_ChkStatus = 1;
        /// <summary>
        /// 是否检查打印机状态
        /// </summary>
        public int ChkStatus { get { return m_ChkStatus; } set { m_ChkStatus = value; RaisePropertyChanged("ChkStatus"); } }

        /// <summary>
        /// Kept as a string with the default "22"; the setter stores whatever string it gets
        /// without parsing it.
        /// </summary>
        private string m_StatusCmd = "22";
        /// <summary>
        /// 状态检查时发送的指令
        /// </summary>
        public string StatusCmd
        {
            get { return m_StatusCmd; }
            set
            {
                m_StatusCmd = value;
                RaisePropertyChanged("StatusCmd");
            }
        }

        private int m_PrintTimes = 1;
        /// <summary>
        /// 打印次数
        /// </summary>
        public int PrintTimes
        {
            get { return m_PrintTimes; }
            set
            {
                m_PrintTimes = value;
                // nameof yields "PrintTimes", the same text the literal-named setters use, so a
                // rename keeps the notification name in step.
                RaisePropertyChanged(nameof(PrintTimes));
            }
        }

        /// <summary>
        /// Defaults to "默认格式(不能修改)", and sPrinterName defaults to "NONE". The setters store both
        /// strings without checking them.
        /// </summary>
        private string m_sPrnRepName = "默认格式(不能修改)";
        /// <summary>
        /// 打印格式
        /// </summary>
        public string sPrnRepName
        {
            get { return m_sPrnRepName; }
            set
            {
                m_sPrnRepName = value;
                RaisePropertyChanged(nameof(sPrnRepName));
            }
        }

        private string m_sPrinterName = "NONE";
        /// <summary>
        /// 打印机名
        /// </summary>
        public string sPrinterName
        {
            get { return m_sPrinterName; }
            set
            {
                m_sPrinterName = value;
                RaisePropertyChanged(nameof(sPrinterName));
            }
        }

        /// <summary>
        /// 票据打印方式 1纸质型 2图片型
        /// </summary>
        public int CDPrintType { get; set; }

        /// <summary>
        /// PrinterPortType defaults to 0. The doc lists 0 and 2 as values, and the setter does not
        /// restrict it to those.
        /// </summary>
        private int m_PrinterPortType = 0;
        /// <summary>
        /// 打印机端口类型(0网络端口  2 自动打印服务器)
        /// </summary>
        public int PrinterPortType { get { return m_PrinterPortType; } set { m_PrinterPortType = value; RaisePropertyChanged("PrinterPortType"); } }

        /// <summary>
        /// 玻璃杯配置模板ID
        /// </summary>
        public long PrnGlassLabelModeID { get { return m_PrnGlassLabelModeID; } set { m_PrnGlassLabelModeID = value; RaisePropertyChanged("PrnGlassLabelModeID"); } }
        /// <summary>
        /// Declared after its property. Field order in C# does not matter here: the initializer
        /// still runs when the object is built, so the ID starts at 0.
        /// </summary>
        private long m_PrnGlassLabelModeID = 0;

        /// <summary>
        /// 商品类型ID
        /// </summary>
        public string ProductTypeId { get { return m_ProductTypeId; } set { m_ProductTypeId = value; RaisePropertyChanged("ProductTypeId"); } }
        /// <summary>
        /// Starts null, so a new record has no product type set.
        /// </summary>
        private string m_ProductTypeId = null;

        /// <summary>
        /// 项目类型ID
        /// </summary>
        public string ProjectTypeId { get; set; } = null;

        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks { get { return m_Remarks; } set { m_Remarks = value; RaisePropertyChanged("Remarks"); } }
        private string m_Remarks;

        /// <summary>
        /// 金额重叠处字体大小值
        /// </summary>
        public int TicketDetailFontNo { get { return m_TicketDetailFontNo; } set { m_TicketDetailFontNo = value; RaisePropertyChanged("TicketDetailFontNo"); } }
        /// <summary>
        /// Declared after its property like the fields above; a new record uses the font size value
        /// 9.
        /// </summary>
        private int m_TicketDetailFontNo = 9;
    }

}
