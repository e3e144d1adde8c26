using System;
using System.Runtime.InteropServices;

namespace SeviceLayer
{
    /// <summary>
    /// Win32 API
    /// </summary>
    public static class Win32APIHelper
    {
        /// <summary>
        /// 本机是否联网
        /// </summary>
        [DllImport("wininet.dll")]
        public static extern bool InternetGetConnectedState(ref int connectionDescription, int reservedValue);

        /// <summary>
        /// 释放 GDI 对象（如 Bitmap.GetHbitmap 的句柄）
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
    }
}
