using System;
using System.Runtime.InteropServices;

namespace ComBusinessLayer.ServiceHelper
{
    /// <summary>
    /// IC 卡读卡器接口（读卡器厂商动态库 mwrf32.dll，随读卡器驱动安装）。
    /// rf_init 返回设备句柄，小于 0 为失败；其余函数返回 0 为成功。
    /// </summary>
    public static class iccardcommon
    {
        /// <summary>
        /// 打开串口：port 从 0 起（0 为 COM1），baud 为波特率
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_init")]
        public static extern int rf_init(short port, int baud);

        /// <summary>
        /// 寻卡，返回卡序列号 snr；mode 0 只寻空闲卡
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_card")]
        public static extern short rf_card(int icdev, int mode, out uint snr);

        /// <summary>
        /// 蜂鸣 msec 毫秒
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_beep")]
        public static extern short rf_beep(int icdev, int msec);

        /// <summary>
        /// 射频复位 msec 毫秒
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_reset")]
        public static extern short rf_reset(int icdev, int msec);

        /// <summary>
        /// 关闭端口
        /// </summary>
        [DllImport("mwrf32.dll", EntryPoint = "rf_exit")]
        public static extern short rf_exit(int icdev);
    }
}
