/*
 * Opens the cash drawer according to CommBusiness.systemParam.CashboxMode, either by writing codes
 * to a serial port or by sending them through the printer driver. CashboxCmd holds either
 * comma-separated decimal character codes or a single program to start. PushCashBoxHandle is the
 * entry point and logs any exception the routines throw back to it.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Diagnostics;
using System.IO.Ports;

namespace ComBusinessLayer.BaseBusiness
{
    public class CashBoxBusiness : ICashBoxBusiness
    {
        /// <summary>
        /// Static, so all instances share one port object. It is built from the first CashboxMode
        /// seen and is not re-created if that setting later changes.
        /// </summary>
        static SerialPort serialPort;
        public void PushCashBoxHandle()
        {
            try
            {
                // 'NONE' turns the drawer off, and the scale-print port type skips it. The three
                // mode checks below are independent ifs, so a mode string containing several
                // markers runs each matching route. A null CashboxMode throws at Contains and is
                // logged.
                if ("NONE".Equals(CommBusiness.systemParam.CashboxMode))
                {
                    return;
                }
                if (CommBusiness.sysPrnParam.PrnPortType == "电子秤打印")
                {
                    return;
                }
                if (CommBusiness.systemParam.CashboxMode.Contains("COM"))
                {
                    OpenCashBoxByCom();
                }
                if (CommBusiness.systemParam.CashboxMode.Contains("LPT"))
                {
                    OpenCashBoxByLPT();
                }
                if (CommBusiness.systemParam.CashboxMode.Contains("驱动"))
                {
                    OpenCashBoxByDRIVER();
                }

            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("开钱箱异常:" + ex.Message);
            }
        }
       

 
        private void OpenCashBoxByCom()
        {
            // Failures outside the inner try, such as a non-numeric code or a port that will not
            // open, end the method without a log entry.
            try
            {
                if (serialPort == null)
                {
                    Log4NetService.NotesToFile("尝试打开钱箱端口:"+ CommBusiness.systemParam.CashboxMode);
                    // CashboxMode itself serves as the port name, opened at 9600 baud with no
                    // parity and 8 data bits.
                    serialPort = new SerialPort(CommBusiness.systemParam.CashboxMode, 9600, Parity.None, 8);
                }
               
                if (!serialPort.IsOpen)
                {
                    serialPort.Open();
                }
                if (serialPort.IsOpen)
                {
                    string[] str = CommBusiness.systemParam.CashboxCmd.Split(',');
                    // Several elements are decimal character codes, so '65,66' becomes the
                    // two-character string 'AB'. SerialPort's default ASCII encoding sends codes
                    // above 127 as '?'.
                    if (str.Length > 1)
                    {
                        string writeDate = string.Empty;
                        foreach (string i in str)
                        {
                            int a = int.Parse(i);
                            char b = (char)a;
                            writeDate += b.ToString();
                        }
                        serialPort.Write(writeDate);
                        Log4NetService.NotesToFile2("写开钱箱指令:" + writeDate);
                    }
                    else if (str.Length == 1)
                    {
                        try
                        {
                            Process.Start(str[0]);
                        }
                        catch (Exception ex)
                        {
                            Log4NetService.NotesToFile("钱箱指令异常：" + ex.Message);
                        }
                    }
                    if (serialPort != null)
                    {
                        // The port is closed after each use, so the next call reopens it.
                        serialPort.Close();
                    }
                }
            }
            catch
            { }
        }

        private void OpenCashBoxByUSB()
        {

        }

        private void OpenCashBoxByLPT()
        {

        }

        /// <summary>
        /// 通过驱动程序开钱箱
        /// </summary>
        private void OpenCashBoxByDRIVER()
        {
            string str = CommBusiness.systemParam.CashboxCmd;
            string[] temp = null;
            temp = str.Split(',');
            string writeDate = string.Empty;
            // The codes are converted before the exact mode check below, so a non-numeric element
            // throws here and is logged by PushCashBoxHandle. Only the literal value '外部指令' skips
            // the conversion.
            if (str != "外部指令")
            {
                foreach (string i in temp)
                {
                    int a = int.Parse(i);
                    char b = (char)a;
                    writeDate += b.ToString();
                }
            }

            // Only the exact mode '驱动开钱箱' does anything. Several elements go as a raw string to
            // the configured printer name. A single element is started as a process, and any
            // failure there is ignored.
            if (CommBusiness.systemParam.CashboxMode == "驱动开钱箱")
            {
                if (temp.Length > 1)
                {
                    RawPrinterHelper.SendStringToPrinter(CommBusiness.sysPrnParam.PrnName, writeDate);
                }
                else if (temp.Length == 1)
                {
                    try
                    {
                        Process.Start(temp[0]);
                    }
                    catch { }

                }
                else
                {
                    Log4NetService.NotesToFile("钱箱指令不正确！");
                }
            }
        }



        private void OpenCashBoxByNET()
        {

        }

    }

}
