/*
 * Turns ticket rows into one ESC/POS command string with EscPosTicket and sends it to a receipt
 * printer by one of four routes. It can go by printer name through RawPrinterHelper or, after
 * encoding with code page 936, over a serial port, a parallel port or TCP. Each route opens its
 * link, writes once and closes it, and keeps the open port or handle in the serialPort and iHandle
 * fields only for that call. Link failures are logged and returned as an EnumPrinterStatus rather
 * than thrown.
 */
using Models.ClientModels;
using Models.DtoModels;
using Models.PrintModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 小票机直连打印：把小票行转成 ESC/POS 指令，经 USB（打印机名）、串口、并口或网口（默认 9100）发出。
    /// 字号大于 15 按倍宽倍高打印，iHeigtTimes 为 2 时倍高；图片行（sPrnLogoPath）只在驱动打印时输出。
    /// </summary>
    public partial class PrnModelBusiness
    {
        private const string ESC = "\x1B";
        private const string GS = "\x1D";

        /// <summary>
        /// USB 打印：按打印机名发送原始指令
        /// </summary>
        private EnumPrinterStatus PrintByUSB(List<PrnTicketInfo> PrnTicketList, PrinterParamDto PrnReceipt, string OpenLockQrcodeURI)
        {
            // A blank name or the literal "NONE" means no printer is set, so nothing is built or
            // sent.
            if (string.IsNullOrWhiteSpace(PrnReceipt.PrnName) || PrnReceipt.PrnName == "NONE")
            {
                return EnumPrinterStatus.SetInfoError;
            }
            if (!string.IsNullOrWhiteSpace(OpenLockQrcodeURI))
            {
                Log4NetService.NotesToFile("USB直连打印不打印开锁二维码图片:" + OpenLockQrcodeURI);
            }
            string data = EscPosTicket(PrnTicketList, PrnReceipt.FeedingEndLines, PrnReceipt.CutPageCmd);
            // The command string is handed over as text, not bytes, and a false return from
            // SendStringToPrinter becomes PrnError.
            if (!RawPrinterHelper.SendStringToPrinter(PrnReceipt.PrnName, data))
            {
                Log4NetService.NotesToFile("USB打印失败:" + PrnReceipt.PrnName);
                return EnumPrinterStatus.PrnError;
            }
            return EnumPrinterStatus.Normal;
        }

        /// <summary>
        /// 串口打印：PrnPort 为串口名（如 COM1），PrnBaud 为波特率
        /// </summary>
        private EnumPrinterStatus PrintByCOM(List<PrnTicketInfo> PrnTicketList, PrinterParamDto PrnReceipt)
        {
            // The ticket is built and encoded before the try, so an error while building throws
            // out of this method instead of reaching the catch below.
            byte[] data = PrnEncoding.GetBytes(EscPosTicket(PrnTicketList, PrnReceipt.FeedingEndLines, PrnReceipt.CutPageCmd));
            try
            {
                int baud;
                // A blank or non-numeric PrnBaud falls back to 9600, and the frame is always 8
                // data bits, no parity and one stop bit.
                if (!int.TryParse(PrnReceipt.PrnBaud, out baud))
                {
                    baud = 9600;
                }
                serialPort = new SerialPort(PrnReceipt.PrnPort, baud, Parity.None, 8, StopBits.One);
                serialPort.Open();
                serialPort.Write(data, 0, data.Length);
                return EnumPrinterStatus.Normal;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("串口打印异常:" + PrnReceipt.PrnPort + " " + ex.Message);
                return EnumPrinterStatus.PrnError;
            }
            finally
            {
                // Runs after success and failure alike: it closes the port and clears the shared
                // field, so the next call starts with a new SerialPort.
                if (serialPort != null && serialPort.IsOpen)
                {
                    serialPort.Close();
                }
                serialPort = null;
            }
        }

        /// <summary>
        /// 并口打印：PrnPort 为并口名（如 LPT1）
        /// </summary>
        private EnumPrinterStatus PrintByLPT(List<PrnTicketInfo> PrnTicketList, PrinterParamDto PrnReceipt)
        {
            byte[] data = PrnEncoding.GetBytes(EscPosTicket(PrnTicketList, PrnReceipt.FeedingEndLines, PrnReceipt.CutPageCmd));
            // GENERIC_WRITE, OPEN_EXISTING
            iHandle = CreateFile(PrnReceipt.PrnPort, 0x40000000, 0, 0, 3, 0, 0);
            // -1 means the port could not be opened, so the method returns before the try and
            // never calls CloseHandle on it.
            if (iHandle == -1)
            {
                Log4NetService.NotesToFile("并口打开失败:" + PrnReceipt.PrnPort);
                return EnumPrinterStatus.PrnError;
            }
            try
            {
                int written = 0;
                OVERLAPPED overlapped = new OVERLAPPED();
                if (!WriteFile(iHandle, data, data.Length, ref written, ref overlapped))
                {
                    Log4NetService.NotesToFile("并口打印失败:" + PrnReceipt.PrnPort);
                    return EnumPrinterStatus.PrnError;
                }
                return EnumPrinterStatus.Normal;
            }
            finally
            {
                CloseHandle(iHandle);
            }
        }

        /// <summary>
        /// 网口打印：厨打设置的 IP 和端口（端口为空时 9100），结尾空行数取 FreeCount
        /// </summary>
        private EnumPrinterStatus PrintByNET(List<PrnTicketInfo> PrnTicketList, t_bi_print_infoDto prnMode)
        {
            // A missing record or a blank IP gives SetInfoError before any commands are built.
            if (prnMode == null || string.IsNullOrWhiteSpace(prnMode.IP))
            {
                return EnumPrinterStatus.SetInfoError;
            }
            int port;
            // A blank, non-numeric, zero or negative Port falls back to 9100, e.g. "" → 9100 and
            // "9101" → 9101.
            if (!int.TryParse(prnMode.Port, out port) || port <= 0)
            {
                port = 9100;
            }
            byte[] data = PrnEncoding.GetBytes(EscPosTicket(PrnTicketList, prnMode.FreeCount.ToString(), ""));
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.SendTimeout = 5000;
                    // The connect is started asynchronously so it can be abandoned after 3
                    // seconds; a timed-out connect and a refused one both return NetError.
                    IAsyncResult connect = client.BeginConnect(prnMode.IP.Trim(), port, null, null);
                    if (!connect.AsyncWaitHandle.WaitOne(3000) || !client.Connected)
                    {
                        Log4NetService.NotesToFile("网口打印机连接失败:" + prnMode.IP + ":" + port);
                        return EnumPrinterStatus.NetError;
                    }
                    client.EndConnect(connect);
                    NetworkStream stream = client.GetStream();
                    stream.Write(data, 0, data.Length);
                    stream.Flush();
                }
                return EnumPrinterStatus.Normal;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("网口打印异常:" + prnMode.IP + ":" + port + " " + ex.Message);
                return EnumPrinterStatus.NetError;
            }
        }

        /// <summary>
        /// 小票机汉字编码
        /// </summary>
        private static readonly Encoding PrnEncoding = Encoding.GetEncoding(936);

        /// <summary>
        /// 整张小票的 ESC/POS 指令：初始化、逐行文字、结尾走纸、切纸。
        /// cutCmd 为逗号分隔的十进制指令（同钱箱指令），为空时用 GS V 66 0。
        /// </summary>
        private static string EscPosTicket(List<PrnTicketInfo> PrnTicketList, string feedEndLines, string cutCmd)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(ESC + "@");
            foreach (PrnTicketInfo item in PrnTicketList)
            {
                // Rows whose sPrnLogoPath is longer than five characters are skipped whole,
                // including any sPrnLineStr they carry; shorter paths still print as text rows.
                if (!string.IsNullOrWhiteSpace(item.sPrnLogoPath) && item.sPrnLogoPath.Length > 5)
                {
                    continue;
                }
                // The GS ! size byte is built per row, and a missing font number counts as 8.
                // Above 15, both the width bit 0x10 and the height bit 0x01 are set, e.g. font 18
                // → 0x11; font 12 with iHeigtTimes 2 → 0x01; font 12 with no height → 0x00.
                int fontNo = item.iPrnFontNo ?? 8;
                bool doubleWidth = fontNo > 15;
                bool doubleHeight = doubleWidth || (item.iHeigtTimes ?? 0) >= 2;
                int size = (doubleWidth ? 0x10 : 0) | (doubleHeight ? 0x01 : 0);
                sb.Append(GS + "!" + (char)size);
                // Bold and underline are turned on only for the exact value 1 and explicitly off
                // otherwise, so one row's style never carries into the next.
                sb.Append(ESC + "E" + (char)((item.iSolid ?? 0) == 1 ? 1 : 0));
                sb.Append(ESC + "-" + (char)((item.iUnderLine ?? 0) == 1 ? 1 : 0));
                sb.Append(item.sPrnLineStr ?? "");
                sb.Append("\n");
            }
            // Size, bold and underline go back to plain after the last row, so the trailing feed
            // and cut are not sent under that row's style.
            sb.Append(GS + "!" + (char)0 + ESC + "E" + (char)0 + ESC + "-" + (char)0);
            int feed;
            // A non-numeric, zero or negative feedEndLines skips the feed; larger counts are
            // capped at 127, e.g. "200" feeds 127 lines.
            if (int.TryParse(feedEndLines, out feed) && feed > 0)
            {
                sb.Append(ESC + "d" + (char)Math.Min(feed, 127));
            }
            string cut = GS + "V" + (char)66 + (char)0;
            // A custom cut is a list of decimal codes split on commas, e.g. "29,86,66,0" gives
            // four chars. If any part fails to parse, the whole custom string is dropped and the
            // default cut comes back.
            if (!string.IsNullOrWhiteSpace(cutCmd))
            {
                try
                {
                    cut = "";
                    foreach (string code in cutCmd.Split(','))
                    {
                        cut += ((char)int.Parse(code.Trim())).ToString();
                    }
                }
                catch
                {
                    cut = GS + "V" + (char)66 + (char)0;
                }
            }
            sb.Append(cut);
            return sb.ToString();
        }
    }
}
