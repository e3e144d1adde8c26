/*
 * Sets the Windows local clock from a yyyyMMddHHmmss string. The text is parsed into a DateTime,
 * its parts are copied into a SYSTEMTIME struct, and the struct is passed to the Win32
 * SetLocalTime call; any exception is logged and reported as false.
 */
using SeviceLayer;
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace ComBusinessLayer.BaseBusiness.CommInterface
{
    /// <summary>
    /// 按服务器时间校准本机时间
    /// </summary>
    public static class SetLocalTimeBusiness
    {
        /// <summary>
        /// Sequential layout keeps the eight ushort fields in the order the native SYSTEMTIME
        /// struct expects.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SYSTEMTIME
        {
            public ushort wYear;
            public ushort wMonth;
            public ushort wDayOfWeek;
            public ushort wDay;
            public ushort wHour;
            public ushort wMinute;
            public ushort wSecond;
            public ushort wMilliseconds;
        }

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetLocalTime(ref SYSTEMTIME time);

        /// <summary>
        /// 设置本机时间
        /// </summary>
        /// <param name="time">yyyyMMddHHmmss</param>
        public static bool SetLocalTimeByStr(string time)
        {
            try
            {
                // Null, or any text that is not exactly fourteen digits in this pattern, throws
                // here and ends in the catch block.
                DateTime dt = DateTime.ParseExact(time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
                SYSTEMTIME st = new SYSTEMTIME
                {
                    wYear = (ushort)dt.Year,
                    wMonth = (ushort)dt.Month,
                    wDayOfWeek = (ushort)dt.DayOfWeek,
                    wDay = (ushort)dt.Day,
                    wHour = (ushort)dt.Hour,
                    wMinute = (ushort)dt.Minute,
                    wSecond = (ushort)dt.Second,
                };
                // wMilliseconds stays 0, which fits the whole-second input. A false result from
                // the native call is returned without being logged.
                return SetLocalTime(ref st);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("设置本机时间失败：" + ex.Message);
                return false;
            }
        }
    }
}
