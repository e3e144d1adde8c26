using System.Diagnostics;

namespace SeviceLayer
{
    /// <summary>
    /// 计算机操作
    /// </summary>
    public static class ComputerHelper
    {
        public static class MyComputer
        {
            /// <summary>
            /// 关机
            /// </summary>
            public static void ShutDown()
            {
                Process.Start(new ProcessStartInfo("shutdown", "/s /t 0") { CreateNoWindow = true, UseShellExecute = false });
            }
        }
    }
}
