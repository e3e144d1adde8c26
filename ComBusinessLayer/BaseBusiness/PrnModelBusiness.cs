/*
 * Turns lists of receipt text lines into PrnTicketInfo records and routes them to a printer chosen
 * by the port settings in PrinterParamDto: the system print driver, USB, a COM port or an LPT
 * port. Most entry points come through PrnHandOverInfo, which builds the records and passes them
 * to AllPrnContent for routing. The other methods are string helpers that measure width as the
 * byte count under Encoding.Default, cut or wrap text to a width, and merge cash and change
 * entries into summary lines. State is shared through CommBusiness: sysPrnParam selects the ticket
 * language and item-length rules, and sCurrDefaultPrinter caches the default printer name.
 */
using ComBusinessLayer.IBaseBusiness;
using Models;
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ComBusinessLayer.BaseBusiness
{
    public partial class PrnModelBusiness : IPrnModelBusiness
    {
        /// <summary>
        /// Per-instance serial port object and an int handle; the int matches the handle type used
        /// by the kernel32 imports below.
        /// </summary>
        private SerialPort serialPort = null;
        private int iHandle;

        /// <summary>
        /// Win32 CreateFile opens a device or file by name and returns its handle as an int, which
        /// WriteFile, ReadFile and CloseHandle then take.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern int CreateFile(string lpFileName,
                                uint dwDesiredAccess,
                                int dwShareMode,
                                int lpSecurityAttributes,
                                int dwCreationDisposition,
                                int dwFlagsAndAttributes,
                                int hTemplateFile);

        /// <summary>
        /// Writes a byte buffer to an open handle; the OVERLAPPED structure is passed by reference,
        /// and the count actually written comes back through lpNumberOfBytesWritten.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern bool WriteFile(int hFile,
                                            byte[] lpBuffer,
                                            int nNumberOfBytesToWrite,
                                            ref int lpNumberOfBytesWritten,
                                            ref OVERLAPPED lpOverlapped);

        [DllImport("kernel32.dll")]
        private static extern bool CloseHandle(int hObject);

        /// <summary>
        /// Reads up to nNumberOfBytesToRead bytes into lpBuffer; SetLastError lets a failure code
        /// be fetched with Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("kernel32.dll ", SetLastError = true)]
        private static extern bool ReadFile(int hFile,
                                            byte[] lpBuffer,
                                            int nNumberOfBytesToRead,
                                            ref int lpNumberOfBytesRead,
                                            int lpOverlapped);
    
        public EnumPrinterStatus PrnHandOverInfo(List<string> sWorkListStr, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            // An empty list prints nothing and still reports PRINT_OK.
            if (sWorkListStr.Count > 0)
            {
                try
                {
                    List<PrnTicketInfo> SendPrnInfo = new List<PrnTicketInfo>();
                    PrnTicketInfo PrnItemInfo;

                    foreach (string sprnLine in sWorkListStr)
                    {
                        PrnItemInfo = new PrnTicketInfo();
                        // Strips every carriage return and line feed character, so each entry
                        // becomes exactly one print line.
                        PrnItemInfo.sPrnLineStr = Regex.Replace(sprnLine, "[\r\n]", string.Empty, RegexOptions.Compiled);
                        PrnItemInfo.iUnderLine = 0;
                        // Every line gets the same fixed style: font number 8, with underline,
                        // iSolid and height multiplier all at 0.
                        PrnItemInfo.iPrnFontNo = 8;
                        PrnItemInfo.iSolid = 0;
                        PrnItemInfo.iHeigtTimes = 0;

                        SendPrnInfo.Add(PrnItemInfo);
                    }

                    return AllPrnContent(SendPrnInfo, PrnReceipt, PrnSendParam);
                }
                catch
                {
                    // Any exception while building the records or routing them is reported as an
                    // internal error rather than being thrown to the caller.
                    return EnumPrinterStatus.PRNERR_INTERNALERROR;
                }
            }
            else
            {
                return EnumPrinterStatus.PRINT_OK;
            }
        }


        /**
	     * 强制截取字符串
	     * @param str 源字符串
	     * @param length 目标长度
	     * @return 截取后的结果
	     */
        public string cutRightSubstring(String str, int length)
        {
            if (str == null || str.Length == 0 || length < 0)
            {
                return "";
            }
            // Encodes the text as UTF-16 little-endian, two bytes per character, so the loop can
            // look at each character's high byte. A character with a zero high byte counts as
            // width 1 and any other character counts as 2.
            byte[] bt = Encoding.Unicode.GetBytes(str);
            int strLength = 0;
            int rsLength = 0;
            string rsString = "";
            int i = 0;
            // Counts width until it reaches length. For "ab中c" with length 3, the count reaches 3
            // on the low byte of 中, leaving i at 5.
            for (; i < bt.GetLength(0) && strLength < length; ++i)
            {
                if (i % 2 == 0)
                {
                    strLength++;
                }
                else
                {
                    if (bt[i] > 0)
                    {
                        strLength++;
                    }
                }
            }

            rsLength = i;
            // An odd stop means the count ended partway through a character. If that character is
            // wide, its low byte is dropped so it is not split (i=5 becomes 4, prefix "ab"). If it
            // is narrow, its high byte is included (for "abc" with length 2, i=3 becomes 4, prefix
            // "ab").
            if (rsLength % 2 == 1)
            {//如果是中文
                if (bt[rsLength] > 0)
                {
                    --rsLength;
                }
                else
                {
                    ++rsLength;
                }
            }

            // A length of 0 leaves rsLength at 0 and returns "". When length is at least the whole
            // width, the entire string is the prefix, so "" is returned as well.
            if (rsLength > 0)
            {
                rsString = Encoding.Unicode.GetString(bt, 0, rsLength);
                // The decoded prefix text is removed from the start of str only.
                return str.Substring(rsString.Length);
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// 单项字符串处理函数
        /// </summary>
        /// <param name="sItemStr">处理的字符串</param>
        /// <param name="iItemWidth">限制的打印宽度</param>
        /// <param name="iItemCutType">字符串打印宽度不足 想打印的宽度，是否截之或换行,0是截取,1是不截且换行,2是默认不换行且不截</param>
        /// <param name="sActStr">实际截取的字符串</param>
        /// <param name="iActLine">实际打印宽度占的行数</param>
        public void PrnItemWordCutAndLine(string sItemStr, int iItemWidth, int iItemCutType, ref string sActStr, ref int iActLine)
        {
            int sItemStrWidth = 0;
            int cutLen = 0;
            int iTmpActLine = 1;
            string sTmpStr = "";

            // Null or whitespace-only text counts as width 0, so it never triggers cutting.
            if (string.IsNullOrEmpty(sItemStr) || string.IsNullOrWhiteSpace(sItemStr))
            {
                sItemStrWidth = 0;
            }
            else
            {
                // Width is the byte count under Encoding.Default, not the character count.
                sItemStrWidth = Encoding.Default.GetBytes(sItemStr).Length;  //获得字符串长度
            }

            // A positive cutLen is how many width units overflow the item width.
            cutLen = sItemStrWidth - iItemWidth;

            if (cutLen > 0) //有截取
            {
                if (iItemCutType == 0)    //截断
                {
                    iTmpActLine = 1;
                    sTmpStr = sItemStr;
                    // Removes cutLen units from the left and keeps the rightmost part. For
                    // example, "abcdefgh" with width 5 gives cutLen 3 and returns "defgh".
                    sTmpStr = cutRightSubstring(sTmpStr, cutLen);
                }
                else if (iItemCutType == 1)  //不截断且换行
                {
                    iTmpActLine = 1;
                    sTmpStr = sItemStr;
                    // Keeps the left part up to the item width through SubStringByCharLeft, and
                    // still reports one line.
                    sTmpStr = sTmpStr.SubStringByCharLeft(iItemWidth);
                }
                else if (iItemCutType == 2)  //不截断且默认不换行直接超出换行
                {
                    sTmpStr = sItemStr;
                    // Keeps the full text and reports the line count as the width divided by
                    // iItemWidth, rounded up. For example, 11 bytes at width 5 gives 3 lines. A
                    // zero iItemWidth reaches this division.
                    if (sItemStrWidth % iItemWidth == 0)
                    {
                        iTmpActLine = sItemStrWidth / iItemWidth;
                    }
                    else
                    {
                        iTmpActLine = sItemStrWidth / iItemWidth + 1;
                    }
                }
            }
            else
            {
                sTmpStr = sItemStr;
                iTmpActLine = 1;
            }

            // An overflowing string with a cut type other than 0, 1 or 2 comes back as "" on one
            // line. Text that fits comes back unchanged on one line.
            sActStr = sTmpStr;
            iActLine = iTmpActLine;
        }

        /// <summary>
        /// 全角字符串切割
        /// </summary>
        /// <param name="str">查找的字符串</param>
        /// <param name="len">需要查找子字符串的长度</param>
        /// <param name="iAlign">剩余字符的位置,0是右对齐,1是左对齐,centry,空格在左边</param>
        /// <returns></returns>
        public List<string> SplitStrByLen(string str, int iLen, int iAlign)
        {
            string sSource = str;
            string sTmpInfo = "";
            string sRemainInfo = "";
            List<string> retList = new List<string>();
            // Length is measured in Encoding.Default bytes, the same width measure used by
            // PrnItemWordCutAndLine.
            int iSrcLen = Encoding.Default.GetBytes(sSource).Length;  //获得字符串长度

            int iLines = 1;
            // Clamping iLen to at least 1 keeps the line-count division below from dividing by
            // zero.
            if(iLen < 1)
            {
                iLen = 1;
            }

            // The line count is a ceiling division. For example, 10 bytes at iLen 4 gives 3 lines,
            // and the loop always adds exactly that many entries.
            if (iSrcLen % iLen == 0)  //剩余行
            {
                iLines = iSrcLen / iLen;
            }
            else
            {
                iLines = iSrcLen / iLen + 1;
            }

            if (iSrcLen <= iLen)
            {
                switch (iAlign)
                {
                    case 0:
                        // Right alignment pads one space when the result is still narrower than
                        // iLen; other alignments add no padding.
                        sRemainInfo = (sSource).SubStringByCharRight(iLen);
                        if (Encoding.Default.GetBytes(sRemainInfo).Length < iLen)
                        {
                            sRemainInfo += " ";
                        }
                        retList.Add(sRemainInfo);
                        break;
                    case 1: retList.Add(sSource.SubStringByCharLeft(iLen)); break;
                    case 2: retList.Add(sSource.SubStringByCharCenter(iLen)); break;
                    default: retList.Add((sSource.SubStringByCharRight(iLen))); break;
                }

                return retList;
            }
            
            for (int i = 0; i < iLines; i++)
            {
                // Each pass takes a piece of up to iLen width from the remaining text and trims
                // trailing spaces from it before aligning.
                sTmpInfo = sSource.SubStringByCharRight(iLen);
                sTmpInfo = sTmpInfo.TrimEnd();

                switch (iAlign)
                {
                    case 0: retList.Add(sTmpInfo.SubStringByCharRight(iLen)); break;
                    case 1: retList.Add(sTmpInfo.SubStringByCharLeft(iLen)); break;
                    case 2: retList.Add(sTmpInfo.SubStringByCharCenter(iLen)); break;
                    default: retList.Add(sTmpInfo.SubStringByCharRight(iLen)); break;
                }

                if (sTmpInfo.Length > 0)
                {
                    // Removes the first ordinal occurrence of the piece from the remaining text.
                    // If the trimmed piece is empty, nothing is removed and the next pass sees the
                    // same text.
                    int iPos = sSource.IndexOf(sTmpInfo, StringComparison.Ordinal);
                    sSource = iPos >= 0 ? sSource.Remove(iPos, sTmpInfo.Length) : sSource;
                }
            }

            return retList;
        }

        public List<string> SplitStrBySpecItem(string str, string splitor)
        {
            string sSource = str;
            List<string> retList = new List<string>();

            // Empty segments between repeated separators are dropped before any classification.
            retList = sSource.Split(new string[] { splitor }, StringSplitOptions.RemoveEmptyEntries).ToList();
            int icount = 1;

            icount = retList.Count();

            int iIndx = -1;
            int iCashIndx = -1;
            decimal outDec;
            decimal outsum;
            decimal pendecimalvalue;
            List<string> hazlist = new List<string>();

            iIndx = -1;
            iCashIndx = -1;
            outDec = 0;
            outsum = 0;
            pendecimalvalue = 0;

            for (int i = 0; i < icount; i++)
            {
                // The "现金:" test comes first, so an entry that also contains "找零" counts as cash.
                if (retList[i].Contains("现金:"))  //现金
                {
                    iIndx = i;
                    // Everything after the first three characters is parsed as the amount, and all
                    // cash entries are summed. An unparsable amount adds 0.
                    decimal.TryParse(retList[i].Substring(3), out outDec);
                    outsum = outsum + outDec;
                }
                else if (retList[i].Contains("找零"))//找零
                {
                    // Only the last change entry is kept, for both its index and its value.
                    iCashIndx = i;
                    decimal.TryParse(retList[i].Substring(3), out pendecimalvalue);
                }
                else
                {
                    hazlist.Add(retList[i]);
                }
            }

            // With no cash entry, change entries are dropped and no summary lines are added.
            // Otherwise two lines are appended after the other entries. For example, "现金:50",
            // "现金:30" and "找零:12.5" give "现金:67.50" and "实收:80.00  找零:12.5".
            if (iIndx >= 0)
            {
                // The labels come from the global ticket-language setting, not from any argument.
                if (CommBusiness.sysPrnParam.TicketLanguage != "英文小票")
                {
                    hazlist.Add("现金:" + string.Format("{0:##0.00#}", outsum - pendecimalvalue));

                    if (iCashIndx >= 0)
                    {
                        hazlist.Add("实收:" + string.Format("{0:##0.00#}", outsum) + "  " + retList[iCashIndx]);
                    }
                    else
                    {
                        // Without a change entry, pendecimalvalue is 0, so the sum is written with
                        // default decimal formatting followed by a fixed zero-change text.
                        hazlist.Add("实收:" + (outsum - pendecimalvalue) + "  " + "找零:0.00");
                    }
                }
                else
                {
                    hazlist.Add("Cash:" + string.Format("{0:##0.00#}", outsum - pendecimalvalue));

                    if (iCashIndx >= 0)
                    {
                        hazlist.Add("NetReceipts:" + string.Format("{0:##0.00#}", outsum) + "  " + retList[iCashIndx]);
                    }
                    else
                    {
                        hazlist.Add("NetReceipts:" + (outsum - pendecimalvalue) + "  " + "GiveChange:0.00");
                    }
                }
            }

            return hazlist;
        }

        /// <summary>
        /// 格式化数字字符串，使数字字符串保留iDigits位小数
        /// 0=>不保留小数 123 ,1=>保留1位小数  12.3 ,2=>保留2位小数  .123 ,3=>保留3位小数 .323
        /// </summary>
        /// <param name="iDigits">待保留小数位数</param>
        /// <param name="sNumStr">需要格式化的数字字符串</param>
        /// <returns></returns>
        private string NumsFormatStr(int iDigits, string sNumStr)
        {
            string retStr = "";
            string sFmt_Int = "{0:F0}";
            string sFmt_OnePoint = "{0:F1}";
            string sFmt_TwoPoint = "{0:F2}";
            string sFmt_ThreePoint = "{0:F3}";

            // Blank input is treated as "0", so it formats as 0, 0.0, 0.00 or 0.000.
            if (string.IsNullOrWhiteSpace(sNumStr))
            {
                sNumStr = "0";
            }

            try
            {
                float Weight = 0;
                switch (iDigits)
                {
                    case 0: retStr = string.Format(sFmt_Int, float.Parse(sNumStr)); break;
                    case 1: retStr = string.Format(sFmt_OnePoint, float.Parse(sNumStr)); break;
                    case 2: retStr = string.Format(sFmt_TwoPoint, float.Parse(sNumStr)); break;
                    case 3: retStr = string.Format(sFmt_ThreePoint, float.Parse(sNumStr)); break;
                    // A digit count outside 0 to 3 falls back to no decimals, the same as 0.
                    default: Weight = float.Parse(sNumStr); retStr = string.Format(sFmt_Int, Weight); break;
                }
                return retStr;
            }
            catch
            {
                // If the text cannot be parsed as a float, it is returned unchanged.
                return sNumStr;
            }
        }

        public string DefaultPrinter()
        {
            // The first call looks up the system default printer through a new PrintDocument and
            // caches it. Later calls return the cached name even if the system default changes.
            if (string.IsNullOrWhiteSpace(CommBusiness.sCurrDefaultPrinter))
            {
                PrintDocument curDocument = new PrintDocument();
                CommBusiness.sCurrDefaultPrinter = curDocument.PrinterSettings.PrinterName;
            }

            return CommBusiness.sCurrDefaultPrinter;
        }

        #region 驱动打印
        private EnumPrinterStatus PrintByDriver(PrnSendDrvInfoDto PrnDrvInfo, PrinterParamDto PrnReceipt)
        {
            // A blank printer name or the literal "NONE" is reported as a port error, and no
            // document is created.
            if (string.IsNullOrWhiteSpace(PrnReceipt.PrnName) || PrnReceipt.PrnName == "NONE")
            {
                return EnumPrinterStatus.PRNERR_PORTERR;
            }

            PrintDocument prndoc = new PrintDocument();
            // Paper size is in hundredths of an inch. For example, PrnWordWidth "32" gives
            // 32*8000/1066.8 = 239.97, truncated to 239. A non-numeric PrnWordWidth throws here,
            // and AllPrnContent turns that into an internal error.
            prndoc.DefaultPageSettings.PaperSize = new PaperSize("Custom", (int)(double.Parse(PrnReceipt.PrnWordWidth) * 100 * 80 / 1066.8), 12897);       //设置打印页面大小
            prndoc.PrinterSettings.PrinterName = PrnReceipt.PrnName;                              //指定打印机
            // StandardPrintController prints without showing the status dialog.
            prndoc.PrintController = new StandardPrintController();                              //以无提示方式打印
            prndoc.BeginPrint += new PrintEventHandler(printDocument_BeginPrint);
            // Page content is drawn entirely by the DTO's DriverPrintHandle; this class only sets
            // up the page and printer.
            prndoc.PrintPage += new PrintPageEventHandler(PrnDrvInfo.DriverPrintHandle);
            prndoc.EndPrint += new PrintEventHandler(printDocument_EndPrint);
            prndoc.Print();

            // PRINT_OK means Print returned without throwing; printer-side failures are not
            // checked here.
            return EnumPrinterStatus.PRINT_OK;
        }

        /// <summary>
        /// The begin and end handlers are attached to every driver job but do nothing.
        /// </summary>
        private void printDocument_BeginPrint(object sender, PrintEventArgs e)
        {
        }
        private void printDocument_EndPrint(object sender, PrintEventArgs e)
        {
        }

        #endregion

        /// <summary>
        /// 全部处理和小票打印
        /// </summary>
        /// <param name="SendPrnInfo">打印的具体内容，根据小票格式，选择对应的内容行</param>
        /// <param name="PrnReceipt">打印机信息</param>
        /// <param name="PrnSendParam">发送打印任务的信息</param>
        /// <returns> </returns>
        public EnumPrinterStatus AllPrnContent(List<PrnTicketInfo> SendPrnInfo, PrinterParamDto PrnReceipt, PrnSendModelDto PrnSendParam)
        {
            try
            {
                if (SendPrnInfo != null && SendPrnInfo.Count > 0)
                {
                    if (PrnReceipt != null)
                    {
                        // In driver mode, PrnDrvByUSB equal to "0" prints through the Windows
                        // driver, and any other value goes to PrintByUSB.
                        if (PrnReceipt.PrnPortType == "驱动打印")
                        {
                            if (PrnReceipt.PrnDrvByUSB == "0")
                            {
                                PrnSendDrvInfoDto PrnDrvInfo = new PrnSendDrvInfoDto();
                                PrnDrvInfo.ReceiptLength = PrnReceipt.PrnWordWidth; ;

                                foreach (PrnTicketInfo item in SendPrnInfo)
                                {
                                    // Each item passes through DeepClone before it is added to the
                                    // driver DTO's list.
                                    PrnDrvInfo.PrnTicketInfoList.Add(item.DeepClone<PrnTicketInfo>());
                                }

                                return PrintByDriver(PrnDrvInfo, PrnReceipt);
                            }
                            else
                            {
                                return PrintByUSB(SendPrnInfo, PrnReceipt, "");
                            }
                        }
                        else if (PrnReceipt.PrnPortType == "端口打印")
                        {
                            // The port name check ignores case for "none", but the COM and LPT
                            // checks are case-sensitive, so "com1" ends in PRNERR_PARAMERR. A null
                            // PrnPort throws and is reported as an internal error.
                            if ("none".Equals(PrnReceipt.PrnPort.ToLower()))
                            {
                                return EnumPrinterStatus.PRNERR_PORTERR;
                            }
                            else if (PrnReceipt.PrnPort.Contains("COM"))
                            {
                                return PrintByCOM(SendPrnInfo, PrnReceipt);
                            }
                            else if (PrnReceipt.PrnPort.Contains("LPT"))
                            {
                                return PrintByLPT(SendPrnInfo, PrnReceipt);
                            }
                            else
                            {
                                return EnumPrinterStatus.PRNERR_PARAMERR;
                            }
                        }
                        else if (PrnReceipt.PrnPortType == "电子秤打印")
                        {
                            // The "电子秤打印" port type is always rejected as a parameter error.
                            return EnumPrinterStatus.PRNERR_PARAMERR;
                        }
                        else
                        {
                            // An unrecognized port type prints nothing but still reports success.
                            return EnumPrinterStatus.PRINT_OK;
                        }
                    }
                    else
                    {
                        return EnumPrinterStatus.PRNERR_PARAMERR;
                    }
                }
                else
                {
                    return EnumPrinterStatus.PRNERR_NODATA;
                }
            }
            catch
            {
                return EnumPrinterStatus.PRNERR_INTERNALERROR;
            }
        }

        private int GetItemLen(int iPageWidth, int iFontSizeNo, bool bPreviewFlag)
        {
            int iItemLen = 6;
            if (bPreviewFlag)
            {
                // Preview always scales by page width times 8 divided by the font number.
                // Decimal.ToInt32 truncates, so width 32 with font 12 gives 21. A font number of 0
                // divides by zero here.
                iItemLen = Decimal.ToInt32((Decimal)iPageWidth * 8 / iFontSizeNo);
            }
            else
            {
                // Outside preview, the mode is read from the global CommBusiness.sysPrnParam, not
                // from a per-call printer. Here the driver path is any PrnDrvByUSB value other
                // than "1".
                if (CommBusiness.sysPrnParam.PrnPortType == "驱动打印" && CommBusiness.sysPrnParam.PrnDrvByUSB != "1")
                {
                    iItemLen = Decimal.ToInt32((Decimal)iPageWidth * 8 / iFontSizeNo);
                }
                else
                {
                    // For port or USB printing, fonts up to 15 use the full page width and larger
                    // fonts use half of it, truncated (33 gives 16).
                    if (iFontSizeNo <= 15)
                    {
                        iItemLen = Decimal.ToInt32((Decimal)iPageWidth);
                    }
                    else
                    {
                        iItemLen = Decimal.ToInt32((Decimal)iPageWidth / 2);
                    }
                }
            }

            return iItemLen;
        }
    }
}
