/*
 * Sends bytes straight to a Windows printer through the winspool spooler API as one RAW document.
 * SendStringToPrinter turns the string into ANSI bytes in unmanaged memory and passes them to
 * SendBytesToPrinter. That method opens the printer, starts a document and a page, and writes
 * once. It then ends the page and the document and closes the handle. The data type RAW makes the
 * spooler pass the bytes through unchanged.
 */
using System;
using System.Runtime.InteropServices;

namespace SeviceLayer
{
    /// <summary>
    /// 直接向打印机发送原始数据（如开钱箱指令），不经过驱动排版
    /// </summary>
    public static class RawPrinterHelper
    {
        /// <summary>
        /// Field order and ANSI strings match the native DOC_INFO_1 layout (document name, output
        /// file, data type), because level 1 is passed to StartDocPrinter.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        private class DOCINFOA
        {
            [MarshalAs(UnmanagedType.LPStr)] public string pDocName;
            [MarshalAs(UnmanagedType.LPStr)] public string pOutputFile;
            [MarshalAs(UnmanagedType.LPStr)] public string pDataType;
        }

        [DllImport("winspool.Drv", EntryPoint = "OpenPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool OpenPrinter([MarshalAs(UnmanagedType.LPStr)] string szPrinter, out IntPtr hPrinter, IntPtr pd);

        [DllImport("winspool.Drv", EntryPoint = "ClosePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool ClosePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "StartDocPrinterA", SetLastError = true, CharSet = CharSet.Ansi, ExactSpelling = true)]
        private static extern bool StartDocPrinter(IntPtr hPrinter, int level, [In, MarshalAs(UnmanagedType.LPStruct)] DOCINFOA di);

        [DllImport("winspool.Drv", EntryPoint = "EndDocPrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool EndDocPrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "StartPagePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool StartPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "EndPagePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool EndPagePrinter(IntPtr hPrinter);

        [DllImport("winspool.Drv", EntryPoint = "WritePrinter", SetLastError = true, ExactSpelling = true)]
        private static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, int dwCount, out int dwWritten);

        /// <summary>
        /// 把字节发送到打印机
        /// </summary>
        private static bool SendBytesToPrinter(string printerName, IntPtr pBytes, int count)
        {
            bool success = false;
            // pOutputFile stays null, so the job goes to the printer and not to a file.
            var di = new DOCINFOA { pDocName = "RAW Document", pDataType = "RAW" };
            // Each Start call is paired with its End call only when it succeeded, and the handle
            // is closed whenever opening succeeded. Any failed step leaves success false.
            if (OpenPrinter(printerName.Normalize(), out IntPtr hPrinter, IntPtr.Zero))
            {
                if (StartDocPrinter(hPrinter, 1, di))
                {
                    if (StartPagePrinter(hPrinter))
                    {
                        // WritePrinter alone sets the result; ending the page and the document
                        // does not change it.
                        success = WritePrinter(hPrinter, pBytes, count, out _);
                        EndPagePrinter(hPrinter);
                    }
                    EndDocPrinter(hPrinter);
                }
                ClosePrinter(hPrinter);
            }
            return success;
        }

        /// <summary>
        /// 把字符串（按系统 ANSI 编码）发送到打印机
        /// </summary>
        public static bool SendStringToPrinter(string printerName, string data)
        {
            // The buffer is unmanaged memory, so the finally block frees it even when sending
            // throws.
            IntPtr pBytes = Marshal.StringToCoTaskMemAnsi(data);
            try
            {
                // ANSI bytes, not characters: a Chinese character takes two
                return SendBytesToPrinter(printerName, pBytes, System.Text.Encoding.Default.GetByteCount(data));
            }
            finally
            {
                Marshal.FreeCoTaskMem(pBytes);
            }
        }
    }
}
