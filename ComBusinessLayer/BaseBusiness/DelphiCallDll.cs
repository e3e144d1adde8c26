using System;
using System.Runtime.InteropServices;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// P/Invoke declarations. With no CharSet given, strings are marshalled as ANSI char pointers.
    /// Each DLL is located through the Windows DLL search order and loaded only on the first call,
    /// so a missing file surfaces as DllNotFoundException at that call, not at startup. Every
    /// argument is passed as text, including numeric settings: for example, port "3" for USB and
    /// baud "9600" for a serial lock. UnInitLock takes the same twelve arguments as InitLock and
    /// should receive the same values. GetCPUID, GetDiskSerialsNo, ReadLock and MakeQrCodeJPG
    /// return a raw native pointer, not a managed string. The caller converts it, and the native
    /// library decides who owns that memory. SetLastError is not set on any import, so
    /// Marshal.GetLastWin32Error does not reflect failures from these calls.
    /// </summary>
    public class DelphiCallDll
    {
        /// <summary>
        /// 往打印机发送命令
        /// </summary>
        /// <param name="sFindClass"></param>
        /// <param name="sFindCaption"></param>
        /// <param name="sSendStr"></param>
        /// <returns></returns>
        [DllImport("ZMPrnSaleDLL.dll")]
        public static extern int DLLSendMessage(string sFindClass, string sFindCaption, string sSendStr);

        /// <summary>
        /// 获取CPU序列号
        /// </summary>
        /// <returns></returns>
        [DllImport("bywxmsg.dll")]
        public static extern IntPtr GetCPUID();


        /// <summary>
        /// 获取硬盘序列号
        /// </summary>
        /// <returns></returns>
        [DllImport("bywxmsg.dll")]
        public static extern IntPtr GetDiskSerialsNo();

        #region 手动锁相关函数
        /// <summary>
        /// 初始化锁（启用类型、端口、加密卡、串口波特率
        /// </summary>
        /// <param name="HandLockBand">蓝牙锁蓝牙名称</param>
        /// <param name="HandLockPort">锁端口（1：串口，2：并口，3：USB口）</param>
        /// <param name="HandLockType">锁类型（0：计数器锁，6：加密锁）</param>
        /// <param name="HandCardType">加密卡类型（1：旧式IC卡读写器） </param>
        /// <param name="HandLockTeBo">串口为9600，USB口为500</param>
        /// <param name="HandStoreFlag">是否要储存（0：不储存，1：储存）</param>
        /// <param name="HandLockList">储存路径</param>
        /// <param name="HandLockParam1">打印设备名称</param>
        /// <param name="HandLockParam2">暂时没有</param>
        /// <param name="HandLockParam3">暂时没有</param>
        /// <param name="HandLockParam4">暂时没有</param>
        /// <param name="HandLockParam5">暂时没有</param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static int InitLock(string HandLockBand,  //蓝牙锁蓝牙名称
                                    string HandLockPort,  //锁端口（1：串口，2：并口，3：USB口）
                                    string HandLockType,  //锁类型（0：计数器锁，6：加密锁）
                                    string HandCardType,  //加密卡类型（1：旧式IC卡读写器）
                                    string HandLockTeBo,  //串口为9600，USB口为500
                                    string HandStoreFlag, //是否要储存（0：不储存，1：储存）
                                    string HandLockList,  //储存路径
                                    string HandLockParam1,//打印设备名称
                                    string HandLockParam2,//暂时没有
                                    string HandLockParam3,
                                    string HandLockParam4,
                                    string HandLockParam5);

        /// <summary>
        /// 关闭锁端口
        /// </summary>
        /// <param name="HandLockBand">蓝牙锁蓝牙名称</param>
        /// <param name="HandLockPort">锁端口（1：串口，2：并口，3：USB口）</param>
        /// <param name="HandLockType">锁类型（0：计数器锁，6：加密锁）</param>
        /// <param name="HandCardType">加密卡类型（1：旧式IC卡读写器）</param>
        /// <param name="HandLockTeBo">串口为9600，USB口为500</param>
        /// <param name="HandStoreFlag">是否要储存（0：不储存，1：储存）</param>
        /// <param name="HandLockList">储存路径</param>
        /// <param name="HandLockParam1">打印设备名称</param>
        /// <param name="HandLockParam2">暂时没有</param>
        /// <param name="HandLockParam3">暂时没有</param>
        /// <param name="HandLockParam4">暂时没有</param>
        /// <param name="HandLockParam5">暂时没有</param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static int UnInitLock(string HandLockBand,//蓝牙锁蓝牙名称
                                      string HandLockPort,//锁端口（1：串口，2：并口，3：USB口）
                                      string HandLockType,//锁类型（0：计数器锁，6：加密锁）
                                      string HandCardType,//加密卡类型（1：旧式IC卡读写器）
                                      string HandLockTeBo,//串口为9600，USB口为500
                                      string HandStoreFlag,//是否要储存（0：不储存，1：储存）
                                      string HandLockList,//储存路径
                                      string HandLockParam1,//打印设备名称
                                      string HandLockParam2,
                                      string HandLockParam3,
                                      string HandLockParam4,
                                      string HandLockParam5
                                );


        /// <summary>
        /// 数据写入锁
        /// </summary>
        /// <param name="HandLockBand">储存路径</param>
        /// <param name="LockID"></param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static int WriteLock(string HandLockBand, string LockID);

        /// <summary>
        /// 手动清空锁
        /// </summary>
        /// <param name="HandLockBand">储存路径</param>
        /// <param name="LockID"></param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static int ClearLock(string HandLockBand, string LockID);

        /// <summary>
        /// 读锁
        /// </summary>
        /// <param name="HandLockBand">储存路径</param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static IntPtr ReadLock(string HandLockBand);


        /// <summary>
        /// 生成二维码
        /// </summary>
        /// <param name="HandLockBand"></param>
        /// <param name="HandName"></param>
        /// <param name="JPGPath">文件存放路径</param>
        /// <returns></returns>
        [DllImport("XXYLLock.dll")]
        public extern static IntPtr MakeQrCodeJPG(string HandLockBand, string HandName, string JPGPath);

        #endregion

      

    }

}
