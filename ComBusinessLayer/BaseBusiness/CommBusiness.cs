/*
 * Holds process-wide client state in static fields and provides helpers that read and cache it.
 * The state covers store and user IDs, rows of the t_bi_parameter table, app config settings, a
 * hardware-based device ID kept in the current user's registry, bill numbers, timestamps and light
 * control. Many getters load a value once through GetParameter, keep it in a static field and
 * return that copy afterwards, so later database changes are not seen in the same run. Several
 * reads use the static SID as it stands, so GetSID or a login must set it first, and last-login
 * values live under sid 0. OpenCloseLight only queues light requests in CtrlLightList, while
 * AllOpenCloseLight sends one command to a serial port or to a separate program.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using SeviceLayer.InterfaceService;
using System.Speech.Synthesis;
using System.Windows.Media.Animation;
using System.IO;
using System.Text.RegularExpressions;
using ComBusinessLayer.BaseBusiness;
using Newtonsoft.Json.Linq;
using System.Collections;
using System.Net;
using Newtonsoft.Json;
using System.Configuration;
using ComBusinessLayer.WebApiBusiness;
using ComBusinessLayer.Model;
using System.Diagnostics;
using System.Management;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    public static class CommBusiness
    {

        /// <summary>
        /// Holds the last value returned by GetSID. GetMachNo, GetBillNoCounter, GetLastRequestTime
        /// and GetOptimizeHWUniqueIDValue read this field directly, so they query sid 0 until
        /// something sets it.
        /// </summary>
        public static int SID = 0;
        /// <summary>
        /// Holds the last value returned by GetSPID. GetParameter's fallback row and the rows
        /// written by GetBillNoRule and RefreshExternalIPAddress copy it together with SID.
        /// </summary>
        public static int SPID = 0;
        /// <summary>
        /// Loaded session state. GetBillNoRule, SetPaymentPlat, CheckBYPaySign, the local branch of
        /// OpenCloseLight and AllOpenCloseLight dereference it without a null check. The ID and
        /// user getters fall back when it, or its StoreInfo or SysUserModel, is null.
        /// </summary>
        public static SystemParam systemParam;
        public static PrinterParamDto sysPrnParam;
        public static string LAST_LOGIN_USERPWD = null;
        private static IDictionary<string, string> m_roleinfos = null;

        public static string MachNo = null;
        public static string LastRequestTime = null;
        public static string LastLoginParentStoreId = null;
        public static string iot_productkeyvalue = null;
        public static string G4DING = null;
        public static string LastLoginAccount = null;
        public static string LastLoginStoreId = null;
        public static string HWUniqueIDOrg = null;
        public static string HWUniqueIDNew = null;
        public static string HWUniqueID = null;
        /// <summary>
        /// -1 marks the disk count as unknown. GetHWUniqueIDNew only tests for more than one disk,
        /// so -1 is handled like a single disk there.
        /// </summary>
        public static int DiskCount = -1;
        public static int InputDutyAmountFlag = 0;
        public static bool LDSystemFlag { get; set; }
        public static string OperationMode { get; set; }
        public static string HouseCleaningOperation { get; set; }
        public static string HandLockBand { get; set; }
        public static string HandLockPort { get; set; }
        public static string HandLockType { get; set; }
        public static string HandCardType { get; set; }
        public static string HandLockTeBo { get; set; }
        public static int HandKey { get; set; }
        public static string HandStoreFlag { get; set; }
        public static string HandLockList { get; set; }
        /// <summary>
        /// These business objects are created once, when the class is first touched, and serve
        /// every call. GetBillNoRule, SetLastLoginInputCode and RefreshExternalIPAddress build
        /// their own ParamBusiness instead.
        /// </summary>
        static IParamBusiness paramBusiness = new ParamBusiness();

        static IOrderBusiness orderBusiness = new OrderBusiness();

        static IHandBusiness handBusiness = new HandBusiness();

        static IApiRoomBusiness apiRoomBusiness = new ApiRoomBusiness();

        static IUpdateDataBusiness updateDataBusiness = new UpdateDataBusiness();

        public static bool GlobalTestGetMoney = false;
        public static string CurrentVersion { get; set; }
        public static string Professio { get; set; }

        public static string OptimizeHWUniqueID = null;
        public static string RequestSynDataTime = null;
        /// <summary>
        /// Holds the cycle position for GetRandomNumber. Only that method changes it, so it is 0
        /// before the first call and always between 1 and 9 afterwards.
        /// </summary>
        private static int RandomNumber = 0;
        public static string CurrentBillNo = null;
        public static bool WhechatPayCheckSignSuccess = true;
        public static string LastLoginCode = null;
        public static string LastLoginMobile = null;
        public static string LastLoginMobilePwd = null;
        public static int RememberPassword = 0;
        public static int MobileRememberPassword = 0;
        public static int ChangeTheTechnicianAfterClock = 0;
        public static System.Windows.WindowState windowState { get; set; }
        public static int currentWindow { get; set; }
        public static int CardOtherShare { get; set; }
        public static int AddOtherShare { get; set; }
        public static int RenewOtherShare { get; set; }
        public static int PayAutoDown { get; set; }
        public static int Refbillflag { get; set; }
        public static int LClockSelectUser { get; set; }
        public static int TwinroomsShowAmt { get; set; }
        public static int CombiningCardsShowAmt { get; set; }
        public static int TuanGou401Service { get; set; }

        /// <summary>
        /// 用户刷新时间间隔
        /// </summary>
        public static int UserRefreshInterval = 0;
        /// <summary>
        /// 房间刷新时间间隔
        /// </summary>
        public static int RoomRefreshInterval = 0;

        public static bool RoomIsRefresh = false;
        public static bool UserIsRefresh = false;

        public static string sCurrPreGetTechID = "";

        public static string iot_productkey = null;

        //改造开始
        //灯控开关灯 通过发送消息的方式有一个致命的缺点，如果没有绑定端口 检查的时候也会开灯 所以这个时候就需要存储下灯要执行的端口 锁号以及对应的房间 等想要的房间刚好检查好了以后一次性发送过去
        public static int GlobalLightPort = -1;//保存当前操作的灯光端口 用于100号灯控制开关灯需要遍历串口开灯 开完需要关闭否则无法其他卡控制灯
        public static string LastReadCardNo = null;
        /// <summary>
        /// Created and opened on first use by AllOpenCloseLight and then left open for later calls.
        /// The port name and baud rate it was built with come from that first call.
        /// </summary>
        public static SerialPort LightserialPort = null;
        public static List<CtrlLightListDto> CtrlLightList = new List<CtrlLightListDto>();//控制灯光的集合 用于批量开关灯光
        //改造结束

        //支付平台
        public static EnumPaymentPlatForm PaymentPlat = EnumPaymentPlatForm.Nothing;
        /// <summary>
        /// ResetPaymentPlat sets this to 1. Nothing in this class reads it or clears it.
        /// </summary>
        public static int ResetPaymentPlatFlag = 0;

        public static string HWIPAddress = null;
        public static string ExternalIPAddress = null;
        public static bool bHasAcrossDay = false;//刷新单号的时候判断是否有跨天的情况，如果跨天计数器和数据库都要清零
        public static bool bCanLogin = true;//是否可以登录标志

        /// <summary>
        /// SetRegistByInfo replaces this list with a new one when the payload carries the key, and
        /// clears it in place when the key is absent. After a replacement, any code still holding
        /// the old reference sees the old contents.
        /// </summary>
        public static List<string> payPlugins = new List<string>();
        public static List<string> payPlugin_taskkills = new List<string>();
        public static List<string> payPlugin_signature = new List<string>();
        public static string PayPlugIn_Setup = null;
        public static string PreventComgetdata = "PreventComgetdata";
        public static string UseHookExByRegFlag = null;
        public static string StopWXPayRegFlag = null;

        /// <summary>
        /// Also updates the static SID. Before login it falls back to the last login store saved
        /// under sid 0, and a non-numeric saved value makes Convert.ToInt32 throw. With no saved
        /// value it returns 0.
        /// </summary>
        public static int GetSID()
        {
            // Example: before login, with "12" saved as the last store, SID becomes 12. Once
            // StoreInfo with id 7 is loaded, later calls return 7 and overwrite the field.
            if (systemParam == null || systemParam.StoreInfo == null)
            {
                string value = GetLastLoginAccountID();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    SID = Convert.ToInt32(value);
                }
                else
                {
                    SID = 0;
                }
            }
            else
            {
                SID = systemParam.StoreInfo.id;
            }
            return SID;
        }

        /// <summary>
        /// Same fallback as GetSID, but for the parent store, and it updates the static SPID.
        /// </summary>
        public static int GetSPID()
        {
            // Example: with StoreInfo loaded, a branch store with id 7 and spid 3 gives SID 7 and
            // SPID 3. GetVipAddFlag compares this pair.
            if (systemParam == null || systemParam.StoreInfo == null)
            {
                string value = GetLastLoginSPID();
                if (!string.IsNullOrWhiteSpace(value))
                {
                    SPID = Convert.ToInt32(value);
                }
                else
                {
                    SPID = 0;
                }
            }
            else
            {
                SPID = systemParam.StoreInfo.spid;
            }
            return SPID;
        }

        /// <summary>
        /// "0" before login, whereas GetLoginUserCode returns "".
        /// </summary>
        public static string GetLoginUserId()
        {
            if (systemParam == null || systemParam.SysUserModel == null)
            {
                return "0";
            }
            return systemParam.SysUserModel.userid;
        }

        /// <summary>
        /// Cached after the first non-null result for the rest of the process.
        /// </summary>
        public static string GetIPAddress()
        {
            // HWUtil is asked again only while the cache is null, so a null result means the next
            // call asks again. An address change after caching is not picked up.
            if (HWIPAddress == null)
            {
                string ipAddress = string.Empty;
                HWIPAddress = HWUtil.GetIPAddress();
            }
            return HWIPAddress;
        }
        public static int dclockservicetid { get; set; }
        public static int pgnotid { get; set; }
        public static string counterid { get; set; }
        public static string pscounterid { get; set; }
        private static decimal m_addClockDefTime = 0.5M;

        public static decimal addClockDefTime
        {
            set
            {
                m_addClockDefTime = value;
            }
            get
            {
                return m_addClockDefTime;
            }
        }

        public static int getmallorder { get; set; }
        public static string getallorder;
        public static DateTime startdate;
        public static DateTime enddate;
        public static string stoken { get; set; }
        public static string HandLockParam1 { get; set; }
        public static string HandLockParam2 { get; set; }
        public static string HandLockParam3 { get; set; }
        public static string HandLockParam4 { get; set; }
        public static string HandLockParam5 { get; set; }
        public static int ClockUpInClockType { get; set; }
        public static string AutomaticPrintingflag { get; set; } = null;
        public static string VoiceBroadcastingflag { get; set; } = null;
        public static string UpdateServerTimeFlag { get; set; } = null;
        public static int DingPauseNoFlag { get; set; }
        public static LDUserInfoDto LdUserInfo { get; set; }
        public static System.Windows.Data.XmlDataProvider Provider { get; set; }

        public static bool IsTestVersion = false;
        public static string sCurrDefaultPrinter = "";
        public static string IsMiniVerion = "1";

        //普通商品是否需要选择员工
        public static string ProductPs = "0";
        //普通服务是否不需要选择员工
        public static string ServicePs = "0";

        public static IDictionary<string, string> roleinfos
        {
            get { return m_roleinfos; }
            set { m_roleinfos = value; }
        }
        //超卖控制  1控制 0不控制
        public static string OverStockPerSale = "1";

        public static int POSpcusercodeShow = 1;
        public static List<string> HasClearCardList = new List<string>();
        public static List<string> AllClearCardList = new List<string>();

        //会员手机号是否必填
        public static bool IsMemberMobileMustBeFilled { get; set; } = true;

        public static bool ValidateIPAddress(string ipAddress)

        {

            Regex rx = new Regex(@"^(([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])\.){3}([0-9]|[1-9][0-9]|1[0-9]{2}|2[0-4][0-9]|25[0-5])$");

            // The empty check runs before trimming, so "  " reaches the regex and fails there. A
            // null argument passes the check and throws on Trim.
            if (ipAddress != "" && rx.IsMatch(ipAddress.Trim()))

            {

                return true;

            }

            return false;

        }

        /// <summary>
        /// Device ID cached in HWUniqueID for the life of the process. It is read from the current
        /// user's registry and regenerated from GetHWUniqueIDOrg when the stored value is blank.
        /// Unless the OptimizeHWUniqueID parameter is "1", it is also regenerated when the CPUID
        /// stored beside it no longer matches this CPU.
        /// </summary>
        public static string GetHWUniqueID()
        {
            // All lookups run once per process. Later calls return the cached ID even if the
            // registry values change meanwhile.
            if (HWUniqueID == null)
            {
                string realv = "";
                // The ID and the CPUID it was created on are stored side by side under the same
                // current-user key. This lets the checks below notice a registry copy that came
                // from another CPU.
                string path = "SOFTWARE\\Solbetec\\Telrivo\\Params";
                string keyName = "HWUniqueID";
                string keyName1 = "CPUID";
                string cpuid = "";
                bool bResetKey = false;
                bool bResetKey1 = false;

                RegistryHelper reghelper = new RegistryHelper();
                try
                {
                    if (reghelper.IsRegeditKeyExist(Registry.CurrentUser, path, keyName))
                    {
                        realv = reghelper.GetRegistryData(Registry.CurrentUser, path, keyName);
                    }
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("GetHWUniqueID 获取HWUniqueID异常:" + ex.ToString());
                }

                if (string.IsNullOrWhiteSpace(realv))
                {
                    bResetKey = true;
                }
                else
                {
                    //优化后续要生成新ID
                    if (GetOptimizeHWUniqueIDValue() != "1")
                    {
                        if (reghelper.IsRegeditKeyExist(Registry.CurrentUser, path, keyName1))
                        {
                            cpuid = reghelper.GetRegistryData(Registry.CurrentUser, path, keyName1);
                        }
                        if (string.IsNullOrWhiteSpace(cpuid))
                        {
                            // A stored ID with no stored CPUID keeps the ID and only records the
                            // CPUID, so the next start can compare against it.
                            bResetKey1 = true;//只生成CPUID 设备号不更新
                        }
                        else if (!cpuid.Equals(HWUtil.GetCpuID()))
                        {
                            bResetKey = true;
                            Log4NetService.NotesToFile("GetHWUniqueID 注册表取出的CPUID 与 软件获取CPUID不同，将重新获取设备ID");
                        }
                    }

                }

                if (bResetKey)
                {
                    // GetHWUniqueIDOrg caches its own hash, so any regeneration within one run
                    // gives the same value.
                    realv = GetHWUniqueIDOrg();

                    // A failed registry write is only logged. The regenerated value is still used
                    // for this run, so it may be regenerated again on the next start.
                    try
                    {
                        reghelper.SetRegistryData(Registry.CurrentUser, path, keyName, realv);
                    }
                    catch (Exception eg)
                    {
                        Log4NetService.NotesToFile("GetHWUniqueID 更改HWUniqueID异常:" + eg.ToString());
                    }

                }

                if (bResetKey || bResetKey1)
                {
                    try
                    {
                        // This runs after a regeneration and also when only the CPUID was missing.
                        // After a successful write, the stored CPUID therefore matches this CPU,
                        // and the next start can compare against it.
                        reghelper.SetRegistryData(Registry.CurrentUser, path, keyName1, HWUtil.GetCpuID());
                    }
                    catch (Exception eg)
                    {
                        Log4NetService.NotesToFile("GetHWUniqueID 更改CPUID异常:" + eg.ToString());
                    }
                }
                HWUniqueID = realv;
            }
            return HWUniqueID;
        }

        /// <summary>
        /// Reads with the static SID as it stands, not GetSID(). Null is normalised to "", so after
        /// the first call the database is not read again.
        /// </summary>
        public static string GetOptimizeHWUniqueIDValue()
        {
            if (OptimizeHWUniqueID == null)
            {
                t_bi_parameter pm = CommBusiness.GetParameter(CommBusiness.SID, Constants.OptimizeHWUniqueID);
                if (pm != null)
                {
                    OptimizeHWUniqueID = pm.value;
                }
            }
            // Null becomes "". Any value other than "1" keeps the CPUID check in GetHWUniqueID
            // active.
            OptimizeHWUniqueID = string.IsNullOrWhiteSpace(OptimizeHWUniqueID) ? "" : OptimizeHWUniqueID;
            return OptimizeHWUniqueID;
        }

        public static string GetHWUniqueIDOrg()
        {
            if (HWUniqueIDOrg == null)
            {
                string hwUniqueID = string.Empty;
                // MD5 of CPU ID, disk ID and MAC address, concatenated in that order. A change in
                // any of the three gives a different hash, so GetHWUniqueID keeps its first result
                // in the registry and regenerates it only under the conditions it checks.
                HWUniqueIDOrg = EncryptionUtils.Md5(HWUtil.GetCpuID() + HWUtil.GetDiskID() + HWUtil.GetMacAddress());
            }
            return HWUniqueIDOrg;
        }

        //读硬盘ID+CPUID新方式 老方式GetHWUniqueIDOrg是读MAC地址
        public static string GetHWUniqueIDNew()
        {
            // With more than one disk, the hash goes through GetHardDiskIDMulti, whose pairing
            // check can refuse it. A count of 1, or the unknown -1, uses the plain hash.
            if (GetHardDiskCount() > 1)
            {
                if (HWUniqueIDNew == null)
                {
                    try
                    {
                        // Both values come from native calls that return ANSI string pointers. If
                        // either one is blank, no hash is made and the value falls to "" below.
                        string sReadCPUID = Marshal.PtrToStringAnsi(DelphiCallDll.GetCPUID());
                        Log4NetService.NotesToFile("GetHWUniqueIDNew获取cpuID=" + sReadCPUID);
                        string sReadDiskID = Marshal.PtrToStringAnsi(DelphiCallDll.GetDiskSerialsNo());
                        Log4NetService.NotesToFile("GetHWUniqueIDNew获取diskID=" + sReadDiskID);
                        if (!string.IsNullOrWhiteSpace(sReadCPUID) && !string.IsNullOrWhiteSpace(sReadDiskID))
                        {
                            // GetHardDiskIDMulti returns this hash or "". It returns "" when both
                            // registry slots already hold other values, and that "" is cached just
                            // like a failure.
                            HWUniqueIDNew = GetHardDiskIDMulti(EncryptionUtils.Md5(sReadCPUID + sReadDiskID));
                        }
                    }
                    catch (Exception ex)
                    {
                        Log4NetService.NotesToFile("获取CPU以及序列号异常：" + ex.ToString());
                    }
                    // Failure is cached as "" rather than null, so the DLL is not queried again in
                    // this process.
                    if (HWUniqueIDNew == null)
                    {
                        HWUniqueIDNew = "";
                    }
                }
            }
            else
            {
                if (HWUniqueIDNew == null)
                {
                    try
                    {
                        string sReadCPUID = Marshal.PtrToStringAnsi(DelphiCallDll.GetCPUID());
                        Log4NetService.NotesToFile("GetHWUniqueIDNew获取cpuID=" + sReadCPUID);
                        string sReadDiskID = Marshal.PtrToStringAnsi(DelphiCallDll.GetDiskSerialsNo());
                        Log4NetService.NotesToFile("GetHWUniqueIDNew获取diskID=" + sReadDiskID);
                        if (!string.IsNullOrWhiteSpace(sReadCPUID) && !string.IsNullOrWhiteSpace(sReadDiskID))
                        {
                            // Same hash as the multi-disk branch, but without the registry slot
                            // check. This path never touches bCanLogin.
                            HWUniqueIDNew = EncryptionUtils.Md5(sReadCPUID + sReadDiskID);
                        }
                    }
                    catch (Exception ex)
                    {
                        Log4NetService.NotesToFile("获取CPU以及序列号异常：" + ex.ToString());
                    }
                    if (HWUniqueIDNew == null)
                    {
                        HWUniqueIDNew = "";
                    }
                }
            }
            return HWUniqueIDNew;
        }

        public static string GetMachineName()
        {
            string sMachineName = string.Empty;
            return Environment.MachineName;
        }

        //提取硬盘ID，用于解决加密狗经常丢失问题，可以增加某种程度验证保证唯一性 返回""表示禁止登录
        public static string GetHardDiskIDMulti(string sReadDiskID)
        {
            string result = "";
            string path = "SOFTWARE\\Solbetec\\Telrivo\\Params";
            string keyName = "HardAndCPUIDInfo1";
            string sLastDiskID = "";
            string sLastDiskID2 = "";
            bool bResetKey = false;
            // bCanLogin is reset on every call, so only the most recent check decides whether
            // login is allowed.
            bCanLogin = true;
            RegistryHelper reghelper = new RegistryHelper();
            try
            {
                if (reghelper.IsRegeditKeyExist(Registry.CurrentUser, path, keyName))
                {
                    // Up to two distinct hashes are accepted per user profile: the first two
                    // values seen fill HardAndCPUIDInfo1 and HardAndCPUIDInfo2, and any third
                    // value is refused.
                    sLastDiskID = reghelper.GetRegistryData(Registry.CurrentUser, path, keyName);
                    // A match with slot 1 never reads slot 2, so slot 2 is left as it is. Example:
                    // slot 1 = A, slot 2 = B, read C gives "" and blocks login; read A or B
                    // succeeds.
                    if (sLastDiskID != sReadDiskID)
                    {
                        string keyName2 = "HardAndCPUIDInfo2";
                        if (reghelper.IsRegeditKeyExist(Registry.CurrentUser, path, keyName2))
                        {
                            sLastDiskID2 = reghelper.GetRegistryData(Registry.CurrentUser, path, keyName2);
                            if (sLastDiskID2 != sReadDiskID)
                            {
                                Log4NetService.NotesToFile("HardAndCPUIDInfo二次比对失败，无法登录");
                                bCanLogin = false;
                                return "";
                            }
                        }
                        else
                        {
                            // A second distinct hash is stored in slot 2 and accepted. Example:
                            // with slot 1 = A, a first read of B writes B and returns B.
                            sLastDiskID2 = sReadDiskID;
                            try
                            {
                                reghelper.SetRegistryData(Registry.CurrentUser, path, keyName2, sLastDiskID2);
                            }
                            catch (Exception eg)
                            {
                                Log4NetService.NotesToFile("注册表写入HardDiskIDMulti2异常:" + eg.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // If reading slot 1 throws, sLastDiskID stays empty and the code below treats this
                // as a first run, overwriting slot 1. If only the slot 2 read throws, the result
                // is "" but bCanLogin stays true.
                Log4NetService.NotesToFile("GetHardDiskIDMulti异常:" + ex.ToString());
            }
            // If slot 1 is blank or could not be read, the incoming value becomes slot 1, the same
            // as on a first run.
            if (string.IsNullOrWhiteSpace(sLastDiskID))
            {
                bResetKey = true;
            }

            if (bResetKey)
            {
                sLastDiskID = sReadDiskID;
                try
                {
                    reghelper.SetRegistryData(Registry.CurrentUser, path, keyName, sLastDiskID);
                }
                catch (Exception eg)
                {
                    Log4NetService.NotesToFile("注册表写入HardDiskIDMulti异常:" + eg.ToString());
                }
            }

            if (string.IsNullOrWhiteSpace(sLastDiskID2))
            {
                sLastDiskID2 = sLastDiskID;
            }

            // Whenever this matches, the result equals sReadDiskID, because slot 2 is either that
            // value or copied from slot 1. Example: a first run with X writes X to slot 1 and
            // returns X.
            if (sReadDiskID == sLastDiskID || sReadDiskID == sLastDiskID2)
            {
                result = sLastDiskID2;
            }

            return result;
        }

        //提取硬盘数量信息
        public static int GetHardDiskCount()
        {
            // The count is cached only after the key is read and parsed. While it is absent
            // DiskCount stays -1, so every call reads the registry again.
            if (DiskCount == -1)
            {
                string path = "SYSTEM\\CurrentControlSet\\Services\\disk\\Enum";
                string keyName = "Count";
                RegistryHelper reghelper = new RegistryHelper();
                string sLastDiskCount = "1";
                try
                {
                    if (reghelper.IsRegeditKeyExist(Registry.CurrentUser, path, keyName))
                    {
                        sLastDiskCount = reghelper.GetRegistryData(Registry.CurrentUser, path, keyName);
                        Log4NetService.NotesToFile("获取到硬盘数量:" + sLastDiskCount);
                        DiskCount = Convert.ToInt32(sLastDiskCount);
                    }
                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("GetHardDiskCount异常:" + ex.ToString());
                }
            }
            return DiskCount;
        }

        public static string GetLastLoginAccountID()
        {
            // Read again on every call with sid 0, the row that holds last-login values regardless
            // of store. Because GetParameter returns a row even when none exists, LastLoginStoreId
            // is overwritten each time.
            t_bi_parameter pm = GetParameter(0, Constants.LAST_LOGIN_STORE_ID);
            if (pm != null)
            {
                LastLoginStoreId = pm.value;
            }
            
            return LastLoginStoreId;
        }

        /// <summary>
        /// Cached once non-null, including an empty value. GetLastLoginAccountID, by contrast,
        /// reads again on every call.
        /// </summary>
        public static string GetLastLoginSPID()
        {
            if (LastLoginParentStoreId == null)
            {
                t_bi_parameter pm = GetParameter(0, Constants.LAST_LOGIN_PARENT_STORE_ID);
                if (pm != null)
                {
                    LastLoginParentStoreId = pm.value;
                }
            }
            
            return LastLoginParentStoreId;
        }

        /// <summary>
        /// Any exception from the Win32 call counts as offline.
        /// </summary>
        public static bool LocalConnectionStatus()
        {
            int i = 0;
            try
            {
                if (Win32APIHelper.InternetGetConnectedState(ref i, 0) == true)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch { }

            return false;
        }

        public static string GetLastLoginAccount()
        {
            // Login values come from the application's config file, not the database, and are read
            // again on every call. AccountSetConfig is the writer for them.
            LastLoginAccount = GetConfigValue(Constants.LAST_LOGIN_Account);
            return LastLoginAccount;
        }

        public static string GetLastLoginCode()
        {
            LastLoginCode = GetConfigValue(Constants.LAST_LOGIN_Code);
            return LastLoginCode;
        }

        public static string GetLastLoginUSERPWD()
        {
            LAST_LOGIN_USERPWD = GetConfigValue(Constants.LAST_LOGIN_USERPWD);
            return LAST_LOGIN_USERPWD;
        }

        public static string GetLastLoginMobile()
        {
            LastLoginMobile = GetConfigValue(Constants.LAST_LOGIN_Mobile);
            return LastLoginMobile;
        }
        public static string GetLastLoginMobilePwd()
        {
            LastLoginMobilePwd = GetConfigValue(Constants.LAST_LOGIN_MobilePwd);
            return LastLoginMobilePwd;
        }
        public static string GetLastProductRequestTime()
        {
            // This local variable hides the static LastRequestTime field, which stays untouched
            // here. The value is read for the current static SID on every call.
            string LastRequestTime = "";
            t_bi_parameter pm = GetParameter(CommBusiness.SID, Constants.LAST_PRODREQUEST_TIME);
            if (pm != null)
            {
                LastRequestTime = pm.value;
            }
            // A blank value falls back to the fixed start time below, so the first product sync
            // requests from that point.
            LastRequestTime = string.IsNullOrWhiteSpace(LastRequestTime) ? "2022-01-01 00:00:00" : LastRequestTime;
            return LastRequestTime;
        }

        public static string GetLastRequestTime()
        {
            // GetParameterByType can return null; LastRequestTime then keeps its previous value,
            // null before the first successful read.
            t_bi_parameter pm = GetParameterByType(CommBusiness.SID, Constants.LAST_REQUEST_TIME, Constants.SYS_PARAMETER);
            if (pm != null)
            {
                LastRequestTime = pm.value;
            }
            return LastRequestTime;
        }

        /// <summary>
        /// Round-tripping through a string drops the sub-second part, so results are whole seconds.
        /// </summary>
        public static DateTime GetNow()
        {
            return DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Never returns null. When no row matches, a new parameter is built from the static SID
        /// and SPID (not the sid argument) with defaultvalue. The "pm != null" checks in callers
        /// therefore always pass, and a missing row shows up only through its value. An empty type
        /// matches rows of any type.
        /// </summary>
        public static t_bi_parameter GetParameter(int sid, string code, string type = "", string defaultvalue = "")
        {
            t_bi_parameter pm;
            if (string.IsNullOrWhiteSpace(type))
            {
                pm = DbHelper.DbContext.From<t_bi_parameter>().Where(i => i.sid == sid && i.code == code).Single();
            }
            else
            {
                pm = DbHelper.DbContext.From<t_bi_parameter>().Where(i => i.sid == sid && i.code == code && i.type == type).Single();
            }
            if (pm == null)
            {
                // The fallback row carries the static SID and SPID, not the sid argument. A lookup
                // with sid 0 therefore returns a row stamped with whatever SID holds, with
                // defaultvalue passed through as its value.
                pm = new t_bi_parameter(SID, SPID, code, defaultvalue, "");
            }
            return pm;
        }

        /// <summary>
        /// Unlike GetParameter, this returns whatever the query yields, so a missing row can come
        /// back as null.
        /// </summary>
        public static t_bi_parameter GetParameterByType(int sid, string code, string type)
        {
            return DbHelper.DbContext.From<t_bi_parameter>().Where(i => i.sid == sid && i.code == code && i.type == type).Single();
        }

        public static string GetVarcharPrimaryID()
        {
            // 12-digit local timestamp plus 6 random characters, 18 characters in all.
            return DateTime.Now.ToString("yyMMddHHmmss") + GetRandomString(6);
        }

        /// <summary>
        /// Each call seeds Random from 4 cryptographic bytes, so calls made within the same clock
        /// tick do not repeat a sequence. A length of 0 returns null, not "".
        /// </summary>
        public static string GetRandomString(int length)
        {
            byte[] btNumberBytes = new byte[4];
            new RNGCryptoServiceProvider().GetBytes(btNumberBytes);
            Random rand = new Random(BitConverter.ToInt32(btNumberBytes, 0));
            const string _allChar = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";

            string result = null;

            for (int i = 0; i < length; i++)
            {
                // Each pass appends one of the 62 listed characters. A negative length also skips
                // the loop and returns null.
                result += _allChar.Substring(rand.Next(0, _allChar.Length), 1);
            }
            return result;
        }

        /// <summary>
        /// The "001" default is stored in MachNo. Once set it is never re-read, even if a machine
        /// number is saved later.
        /// </summary>
        public static string GetMachNo()
        {
            if (string.IsNullOrWhiteSpace(MachNo))
            {
                t_bi_parameter pm = GetParameter(CommBusiness.SID, Constants.MACH_NO);
                if (pm != null)
                {
                    MachNo = pm.value;
                }
            }
            MachNo = string.IsNullOrWhiteSpace(MachNo) ? "001" : MachNo;
            return MachNo;
        }

        public static DateTime GetDateTimeNow()
        {
            // Same as GetNow: local time cut to whole seconds, so 10:15:30.987 becomes 10:15:30.
            return DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
        }

        /// <summary>
        /// Cycles 1 to 9 and then wraps back to 1: 9 becomes 0 and is then incremented.
        /// </summary>
        public static int GetRandomNumber()
        {
            if (RandomNumber == 9)
            {
                RandomNumber = 0;
            }
            RandomNumber += 1;
            return RandomNumber;
        }

        /// <summary>
        /// A non-numeric stored counter makes int.Parse throw. A blank one counts as 0.
        /// </summary>
        public static int GetBillNoCounter()
        {
            int counter = 0;
            // Stored under the SYS_PARAMETER type for the current static SID, so each store keeps
            // its own counter.
            t_bi_parameter pm = CommBusiness.GetParameter(CommBusiness.SID, Constants.BillNoCounter, Constants.SYS_PARAMETER);
            if (pm != null && !string.IsNullOrWhiteSpace(pm.value))
            {
                counter = int.Parse(pm.value);
            }
            return counter;
        }

        /// <summary>
        /// Bill number = store code + machine number + yyMMdd + counter padded to 4 digits.
        /// Example: code "A1", machine "001", stored counter 41 gives "A1001" + today's yyMMdd +
        /// "0042". Counters above 9999 widen to 5 digits rather than wrapping.
        /// systemParam.StoreInfo must be loaded.
        /// </summary>
        public static string GetBillNoRule()
        {
            int iBillNoCounter = GetBillNoCounter();
            // bHasAcrossDay is consumed once. The first number after a day change restarts at
            // 0001, and later calls continue from the counter saved here. The counter never resets
            // by date on its own.
            if(bHasAcrossDay)
            {
                bHasAcrossDay = false;//取到单号后设置为false
                iBillNoCounter = 0;
            }
            int iCount = 0;
            string sBillNo = "";
            do
            {
                
                // Example: a saved counter of 41 first tries suffix 0042. If an order with that
                // number exists, 0043 is tried next, and so on.
                iBillNoCounter += 1;
                iCount++;
                // The store code, machine number and date are rebuilt on every attempt. Two
                // numbers issued on either side of midnight can share a counter and still differ
                // in the date part.
                sBillNo = systemParam.StoreInfo.code + GetMachNo() + DateTime.Now.ToString("yyMMdd") + iBillNoCounter.ToString().PadLeft(4, '0');
            } while (orderBusiness.CheckOrderNoIsExist(sBillNo) && iCount <= 100);
            // Once iCount passes 100 the number is given up and "" is returned without saving the
            // counter. Callers must treat an empty CurrentBillNo as no number issued.
            if(iCount > 100)
            {
                CurrentBillNo = "";
                Log4NetService.NotesToFile("GetBillNo单号产生重复次数超100次，返回空单号");
                return "";
            }
            // The counter is saved only after a free number is found, so the next call continues
            // from it.
            t_bi_parameter pm = new t_bi_parameter(SID, SPID, Constants.BillNoCounter, iBillNoCounter.ToString(), Constants.SYS_PARAMETER);
            
            // Saved under the static SID and SPID with the SYS_PARAMETER type, the same key
            // GetBillNoCounter reads for the next number.
            IParamBusiness paramBusiness = new ParamBusiness();
            paramBusiness.UpdateParameter(pm);
            CurrentBillNo = sBillNo;
            return sBillNo;
        }

        public static void SetLastLoginInputCode(string inputCode)
        {
            IParamBusiness paramBusiness = new ParamBusiness();
            // Saved under sid 0 and spid 0, like the other last-login rows, so one value serves
            // whatever store logs in on this machine.
            paramBusiness.UpdateParameter(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_INPUTCODE, inputCode));
        }

        //创建优支付签名验证
        public static bool CheckBYPaySign(string key)
        {
            if (string.IsNullOrWhiteSpace(key))
            {
                Log4NetService.NotesToFile("CheckBYPaySign，优支付密钥校验失败，后台密钥不能为空");
                return false;
            }
            // The key must equal MD5 of store account + spid + the BYPay key, concatenated in that
            // order.
            if (EncryptionUtils.Md5(systemParam.StoreInfo.account + systemParam.StoreInfo.spid.ToString() + GetBYPayKey()).Equals(key))
            {
                return true;
            }
            Log4NetService.NotesToFile("CheckBYPaySign，优支付密钥校验失败");
            return false;
        }

        public static string GetBYPayKey()
        {
            return "BYPAY_SECRET_KEY_PLACEHOLDER";
        }

        public static void SetPaymentPlat()
        {
            // Pay type 4 with terminal "ICBCJJXF" becomes ICBCJJXF only when the stored terminal
            // key passes CheckBYPaySign; if the check fails it stays Nothing, not BYPay. Any other
            // pay type 4 becomes BYPay without a sign check. systemParam.StoreInfo must be loaded.
            if (systemParam.StoreInfo.paytype == 4 && systemParam.StoreInfo.terminalsn == "ICBCJJXF")
            {
                //重置为其他类型
                PaymentPlat = EnumPaymentPlatForm.Nothing;
                if (CheckBYPaySign(systemParam.StoreInfo.terminalkey))
                {
                    PaymentPlat = EnumPaymentPlatForm.ICBCJJXF;
                    return;
                }
            }
            else
            {
                switch (systemParam.StoreInfo.paytype)
                {
                    case 1:
                        PaymentPlat = EnumPaymentPlatForm.ShouQianBa;
                        return;
                    case 2:
                        PaymentPlat = EnumPaymentPlatForm.LeShua;
                        return;
                    case 3:
                        PaymentPlat = EnumPaymentPlatForm.LANVOVEXPay;
                        return;
                    case 4:
                        PaymentPlat = EnumPaymentPlatForm.BYPay;
                        return;
                    default:
                        //新增异常情况 = Nothing
                        PaymentPlat = EnumPaymentPlatForm.Nothing;
                        break;
                }
            }
        }

        public static string GetLoginUserCode()
        {
            if (systemParam == null || systemParam.SysUserModel == null)
            {
                return "";
            }
            return systemParam.SysUserModel.code;
        }

        public static int GetVipAddFlag()
        {
            // Both branches return 1. The call still refreshes the static SID and SPID, because
            // GetSID and GetSPID write them.
            if (CommBusiness.GetSID() != CommBusiness.GetSPID())
            {                
                return 1;//比卡判断
            }
            else
            { 
                if(systemParam != null && systemParam.StoreInfo != null)
                {
                    return 1;
                }
                else
                {
                    return 1;
                }
            }
            
        }

        public static string GetTimeStamp()
        {
            // Milliseconds since the epoch (10000 ticks = 1 ms). The epoch is converted to local
            // time so it can be subtracted from the local now.
            long t = (DateTime.Now.Ticks - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).Ticks) / 10000;
            return t.ToString();
        }

        /// <summary>
        /// Whole seconds since the epoch in UTC, 10 digits.
        /// </summary>
        public static string GetTenTimestamp()
        {
            //精确到秒10位
            TimeSpan cha = (DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1));
            // The cast drops the fraction, so 12.9 seconds would give "12".
            return ((long)cha.TotalSeconds).ToString();
        }

        /// <summary>
        /// An Unspecified spectime is taken as local before converting to UTC.
        /// </summary>
        public static string GetSpecTenTimestamp(DateTime spectime)
        {
            //精确到秒10位
            TimeSpan cha = (spectime.ToUniversalTime() - new DateTime(1970, 1, 1));
            return ((long)cha.TotalSeconds).ToString();
        }


        public static versioninfo CheckUpdate(string version, string clienttype = "1")
        { 
            // The version and client type are passed on with a fixed second argument. The result
            // comes straight from ClientSynBusiness.CheckVersion.
            return ClientSynBusiness.CheckVersion(version, "10000", clienttype);
        }

        public static void SetInputDutyAmountFlag(int flag)
        {
            CommBusiness.InputDutyAmountFlag = flag;
        }

        public static int GetInputDutyAmountFlag()
        {
            return InputDutyAmountFlag;
        }

        /// <summary>
        /// Missing or blank setting means 0; non-numeric text makes int.Parse throw.
        /// </summary>
        public static int GetRememberPassword()
        {
            string sRememberPasswordFlag = GetConfigValue(Constants.RememberPassword);
            if (!string.IsNullOrWhiteSpace(sRememberPasswordFlag))
            {
                RememberPassword = int.Parse(sRememberPasswordFlag);
            }
            else
            {
                RememberPassword = 0;
            }
            return RememberPassword;
        }

        public static int GetMobileRememberPassword()
        {
            // Same rule as GetRememberPassword: a missing or blank setting means 0, and
            // non-numeric text makes int.Parse throw.
            string sMobileRememberPasswordFlag = GetConfigValue(Constants.MobileRememberPassword);
            if (!string.IsNullOrWhiteSpace(sMobileRememberPasswordFlag))
            {
                MobileRememberPassword = int.Parse(sMobileRememberPasswordFlag);
            }
            else
            {
                MobileRememberPassword = 0;
            }
            return MobileRememberPassword;
        }

        public static int GetLoginOptions()
        {
            string sLoginOptions = GetConfigValue(Constants.LoginOptions);
            // Non-numeric text throws from int.Parse. Unlike the remember-password flags, the
            // result is not kept in any field.
            if (sLoginOptions != null && !string.IsNullOrWhiteSpace(sLoginOptions))
            {
                return int.Parse(sLoginOptions);
            }
            else
            {
                return 0;
            }
        }
        public static string GetCurrentVersion()
        {
            // Read from the config file on each call and mirrored into CurrentVersion. Missing
            // keys give "" through GetConfigValue.
            CurrentVersion = GetConfigValue(Constants.CurrentVersion);
            return CurrentVersion;
        }

        public static bool GetIsTestVersion()
        {
            bool bIsTestVersion = false;
            
            t_bi_parameter pm = GetParameter(0, Constants.BillNoCounter, Constants.SYS_PARAMETER);
            if (pm != null && !string.IsNullOrWhiteSpace(pm.value))
            {
                bIsTestVersion = pm.value == "1" ? true : false;
            }
            return bIsTestVersion;
        }

        public static string GetCurrentProfession()
        {
            Professio = GetConfigValue(Constants.LAST_LOGIN_Professio);
            return Professio;
        }

        //是否使用新二维码支付模式
        public static string GetPayPluginSetup()
        {
            // The "0" default is cached the same way. SetRegistByInfo overwrites PayPlugIn_Setup
            // directly.
            if (string.IsNullOrWhiteSpace(PayPlugIn_Setup))
            {
                // Read with sid 0, so the mode is shared by every store on this machine.
                t_bi_parameter pm = GetParameter(0, Constants.PayPlugIn_Setup);
                if (pm != null)
                {
                    PayPlugIn_Setup = pm.value;
                }
            }
            PayPlugIn_Setup = string.IsNullOrWhiteSpace(PayPlugIn_Setup) ? "0" : PayPlugIn_Setup;
            return PayPlugIn_Setup;
        }

        /// <summary>
        /// Matches against Process.ProcessName, which carries no ".exe", so names must be given
        /// without it. The first Kill that throws stops the remaining kills, and the error is
        /// swallowed.
        /// </summary>
        public static void KillExe(List<string> exenames)
        {
            try
            {
                Process[] processes = Process.GetProcesses();
                foreach (Process temp in processes)
                {
                    foreach (string q in exenames)
                    {
                        // Names are compared case-sensitively with ==, so "Pay" does not match a
                        // process named "pay".
                        if (temp.ProcessName == q)
                        { temp.Kill(); }
                    }
                }
            }
            catch
            {

            }

        }

        /// <summary>
        /// Closing stdin makes cmd exit after running the single line. The output is read
        /// asynchronously and discarded so cmd does not stall on a full buffer. The call blocks
        /// until cmd exits, and all errors are swallowed.
        /// </summary>
        public static void ExcuteDosCommand(string cmd)
        {
            try
            {
                Process p = new Process();
                p.StartInfo.FileName = "cmd";
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardInput = true;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.CreateNoWindow = true;
                p.Start();

                System.IO.StreamWriter cmdStreamWriter = p.StandardInput;

                p.BeginOutputReadLine();
                if (!string.IsNullOrEmpty(cmd))
                {
                    // An empty or null command writes nothing, so cmd starts and exits straight
                    // away once stdin is closed.
                    cmdStreamWriter.WriteLine(cmd);
                }
                cmdStreamWriter.Close();
                p.WaitForExit();
                p.Close();
            }
            catch
            {

            }
        }

        /// <summary>
        /// A missing appSettings key returns "", never null.
        /// </summary>
        public static string GetConfigValue(string key)
        {
            if (ConfigurationManager.AppSettings[key] != null)
            {
                return ConfigurationManager.AppSettings[key];
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Saves to the executable's config file. RefreshSection makes the next AppSettings read
        /// return the new value rather than the cached one.
        /// </summary>
        public static void AccountSetConfig(string key, string value)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Whether to add or update is decided from the cached AppSettings section, while the
            // change itself goes into the freshly opened Configuration object.
            if (ConfigurationManager.AppSettings[key] == null)
            {
                config.AppSettings.Settings.Add(key, value);
            }
            else
            {
                config.AppSettings.Settings[key].Value = value;
            }
            // Modified mode writes only the changed entries back to the executable's config file,
            // so the process needs write access to that file.
            config.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        /// <summary>
        /// 获取IP
        /// </summary>
        /// <param name="url">http://www.net.cn/static/customercare/yourip.asp</param>
        /// <param name="encoding">返回页面的字符集</param>
        /// <returns></returns>
        public static string HttpGetPageHtml(string url, string encoding)
        {
            string pageHtml = string.Empty;
            try
            {
                using (var client = new WebClient())
                {
                    // The encoding name must be one Encoding.GetEncoding accepts. An unknown name
                    // throws inside the try and yields "", the same as a failed download.
                    Encoding ec = Encoding.GetEncoding(encoding);
                    client.Headers.Add("User-Agent", "Mozilla/5.0 (Windows NT 10.0; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/68.0.3440.84 Safari/537.36");
                    client.Credentials = CredentialCache.DefaultCredentials;
                    var data = client.DownloadData(url);
                    pageHtml = ec.GetString(data);
                }
            }
            catch (Exception ex)
            {
            }
            return pageHtml;
        }

        /// <summary>
        /// 获取页面内容中第一个IP
        /// </summary>
        /// <param name="pageHtml"></param>
        /// <returns></returns>
        public static string GetIPFromHtml(string pageHtml)
        {
            // The pattern has no anchors, so the first dotted quad anywhere in the page is taken,
            // with each part limited to 0 to 255. An empty page from a failed download has no
            // match and gives "".
            const string pattern= @"(?:(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))\.){3}(?:(25[0-5])|(2[0-4]\d)|((1\d{2})|([1-9]?\d)))";
            var sIP = "";
            var ms = Regex.Match(pageHtml, pattern);
            if (ms.Success)
            {
                sIP = ms.Value;
                Log4NetService.NotesToFile("GetIPFromHtml:" + sIP);
            }
            return sIP;
        }

        public static string GetIPFromHtml()
        {
            // Download errors have already become "" in HttpGetPageHtml, so this returns ""
            // instead of throwing.
            return GetIPFromHtml(HttpGetPageHtml("http://www.net.cn/static/customercare/yourip.asp", "gbk"));
        }

        //获取外部IP地址（服务器内存取，没有则查找和外网地址，如果没有则获取本机地址）
        public static string GetExternalIPAddress(bool innerIPFlag)
        {
            if (ExternalIPAddress == null)
            {
                // Uses the static SID as it stands and runs only while the cache is null.
                t_bi_parameter pm = GetParameter(CommBusiness.SID, Constants.ExternalIPAddress);
                if (pm != null)
                {
                    ExternalIPAddress = pm.value;
                }
            }
            // Reached only when the stored parameter value itself is null. An empty stored value
            // stays cached as "", and the web lookup is not tried.
            if (ExternalIPAddress == null)
            {
                string sRefreshExternalIPAddress = RefreshExternalIPAddress();
                if (!string.IsNullOrWhiteSpace(sRefreshExternalIPAddress))
                {
                    ExternalIPAddress = sRefreshExternalIPAddress;
                }
                else
                {
                    // A failed lookup caches "", so later calls in this process query neither the
                    // database nor the web again.
                    ExternalIPAddress = "";
                }
            }
            //外网没有情况下使用本机IP
            if (innerIPFlag && string.IsNullOrWhiteSpace(ExternalIPAddress))
            {
                // The local address is returned without being stored in ExternalIPAddress, so
                // callers passing false still get "".
                return GetIPAddress();
            }
            return ExternalIPAddress;
        }

        //获取外部IP地址
        public static string RefreshExternalIPAddress()
        {
            string sOutIPAddressFromHtml = GetIPFromHtml();
            if (!string.IsNullOrWhiteSpace(sOutIPAddressFromHtml))
            {
                ExternalIPAddress = sOutIPAddressFromHtml;
                // The address is saved for the static SID, so later runs find it in the database
                // before going to the web.
                t_bi_parameter pm = new t_bi_parameter(SID, SPID, Constants.ExternalIPAddress, sOutIPAddressFromHtml);
                ParamBusiness paramBusiness = new ParamBusiness();
                paramBusiness.UpdateParameter(pm);
            }
            return sOutIPAddressFromHtml;
        }


        /// <summary>
        /// 获取可见字符，末尾四位显示为*
        /// </summary>
        /// <param name="Input"></param>
        /// <returns></returns>
        public static string GetFormatString(string Input)
        {
            string result = "";
            string visiblePart = "";
            string mask = "";
            if (string.IsNullOrWhiteSpace(Input))
            {
                return "";
            }
            // More than four characters: the last four become "*". Example: "1234567890" gives
            // "123456****".
            if (Input.Length > 4)
            {
                visiblePart = Input.Substring(0, Input.Length - 4);
                mask = new string('*', 4);
            }
            else
            {
                // Two to four characters keep only the first one. Example: "abcd" gives "a***" and
                // "ab" gives "a*".
                visiblePart = Input.Substring(0, 1);
                mask = new string('*', Input.Length - 1);
            }         

            // A single character is masked completely as "*" rather than shown.
            if (Input.Length == 1)
            {
                result = "*";
            }
            else
            {
                result = visiblePart + mask;
            }
            return result;
        }

        //解析APP遥测数据 老版本客户端收到此信息后不会执行代码
        public static void SetRegistByInfo(JObject obj)
        {
            // A present, non-blank key replaces the list, while an absent or blank key empties it,
            // so each payload describes the complete current set.
            if (obj["payPlugin"] != null && !string.IsNullOrWhiteSpace(obj["payPlugin"].ToString()))
            {
                // The value must be a JSON array of strings. Other JSON makes DeserializeObject
                // throw, which ends the method before any parameter is saved.
                payPlugins = JsonConvert.DeserializeObject<List<string>>(obj["payPlugin"].ToString()).ToList();//4304 乐刷二维码先收款模式
                //去除时尾部的exe以及后面字符
                for (int i = 0; i < payPlugins.Count; i++)
                {
                    // Drops ".exe" and everything after it, for example "pay.exe -x" becomes
                    // "pay". A name starting with ".exe" is kept, since indexPos must be above 0.
                    int indexPos = payPlugins[i].IndexOf(".exe");
                    if (indexPos > 0)
                    {
                        payPlugins[i] = payPlugins[i].Substring(0,indexPos);
                    }
                }
            }
            else
            {
                payPlugins.Clear();
            }

            if (obj["payPlugin_taskkill"] != null && !string.IsNullOrWhiteSpace(obj["payPlugin_taskkill"].ToString()))
            {
                // Kept exactly as received, without the ".exe" trimming that payPlugins gets.
                payPlugin_taskkills = JsonConvert.DeserializeObject<List<string>>(obj["payPlugin_taskkill"].ToString()).ToList();//4304 乐刷二维码先收款模式
            }
            else
            {
                payPlugin_taskkills.Clear();
            }

            // Everything collected here is stored under sid 0 and spid 0 and sent in one
            // UpdateParameter call at the end. Keys missing from the payload leave their stored
            // values as they were.
            List<t_bi_parameter> ltParam = new List<t_bi_parameter>();

            if (obj["lepospayurl1"] != null && !string.IsNullOrWhiteSpace(obj["lepospayurl1"].ToString()))
            {
                LeshuaBusiness.lepospayurl1 = obj["lepospayurl1"].ToString();//4304 乐刷二维码先收款模式
                // Each of these settings updates the live static value and its saved copy
                // together.
                ltParam.Add(new t_bi_parameter(0, 0, Constants.LePosPayURL1, LeshuaBusiness.lepospayurl1));
            }
            if (obj["lepospayurl2"] != null && !string.IsNullOrWhiteSpace(obj["lepospayurl2"].ToString()))
            {
                LeshuaBusiness.lepospayurl2 = obj["lepospayurl2"].ToString();//5007 测试用
                ltParam.Add(new t_bi_parameter(0, 0, Constants.LePosPayURL2, LeshuaBusiness.lepospayurl2));
            }
            if (obj["lepospayurl3"] != null && !string.IsNullOrWhiteSpace(obj["lepospayurl3"].ToString()))
            {
                LeshuaBusiness.lepospayurl3 = obj["lepospayurl3"].ToString();//5008 测试用
                ltParam.Add(new t_bi_parameter(0, 0, Constants.LePosPayURL3, LeshuaBusiness.lepospayurl3));
            }
            if (obj["payPlugin_setup"] != null && !string.IsNullOrWhiteSpace(obj["payPlugin_setup"].ToString()))
            {
                string paypluginsetup = obj["payPlugin_setup"].ToString();//新二维码支付模式
                ltParam.Add(new t_bi_parameter(0, 0, Constants.PayPlugIn_Setup, paypluginsetup));
                // Updates the value GetPayPluginSetup caches, so the new mode applies without a
                // restart.
                PayPlugIn_Setup = paypluginsetup;
            }
            if (obj["iPreventComgetdata"] != null && !string.IsNullOrWhiteSpace(obj["iPreventComgetdata"].ToString()))
            {
                // Only saved to the database; the static PreventComgetdata field is not changed
                // here.
                string iPreventComgetdata = obj["iPreventComgetdata"].ToString();//防止读取串口数据多次执行
                ltParam.Add(new t_bi_parameter(0, 0, Constants.PreventComgetdata, iPreventComgetdata));

            }

            if (obj["payPlugin_signature"] != null && !string.IsNullOrWhiteSpace(obj["payPlugin_signature"].ToString()))
            {
                payPlugin_signature = JsonConvert.DeserializeObject<List<string>>(obj["payPlugin_signature"].ToString()).ToList();//4304 乐刷二维码先收款模式
            }
            else
            {
                payPlugin_signature.Clear();
            }

            if (obj["iUseHookEx"] != null && !string.IsNullOrWhiteSpace(obj["iUseHookEx"].ToString()))
            {
                string iUseHookEx = obj["iUseHookEx"].ToString();//用户拦截键盘和鼠标事件方式，默认http，1为SetWindowsHookEx方法
                ltParam.Add(new t_bi_parameter(0, 0, Constants.UseHookExByReg, iUseHookEx));
                UseHookExByRegFlag = iUseHookEx;
            }
            if (obj["istopwxpay"] != null && !string.IsNullOrWhiteSpace(obj["istopwxpay"].ToString()))
            {
                string istopwxpay = obj["istopwxpay"].ToString();//TCP协议只支持微信支付，默认http，1为tcp
                ltParam.Add(new t_bi_parameter(0, 0, Constants.StopWXPayRegFlag, istopwxpay));
                StopWXPayRegFlag = istopwxpay;
            }
            
            if (ltParam.Count() > 0)
            {
                paramBusiness.UpdateParameter(ltParam);
            }
        }

        //获取当前的系统主机时间
        public static DateTime GetSystemDateTime()
        {
            try
            {
                // Server time comes from updateDataBusiness. An unsuccessful result or any
                // exception, including a Data value that DateTime.Parse rejects, falls back to the
                // local clock.
                BusinessResult br = updateDataBusiness.GetSystemDateTime();
                DateTime dt;
                if (br.Success)
                {
                    dt = DateTime.Parse(br.Data.ToString());
                    return dt;
                }
                else
                {
                    return DateTime.Now;
                }
            }
            catch(Exception ex)
            {
                return DateTime.Now;
            }
        }

        //重置支付平台为0，以便重新从接口中取值
        public static void ResetPaymentPlat()
        {
            ResetPaymentPlatFlag = 1;
            // Nothing is the same value SetPaymentPlat's default case gives. A later
            // SetPaymentPlat call picks the platform from StoreInfo again.
            PaymentPlat = EnumPaymentPlatForm.Nothing;
        }

        //是否设置自动打印与呼叫标志
        public static string GetAutomaticPrintingflag()
        {
            // A blank result is not kept, so the parameter is read again on every call until it
            // comes back non-blank.
            if (string.IsNullOrWhiteSpace(AutomaticPrintingflag))
            {
                AutomaticPrintingflag = paramBusiness.GetParameter("AutomaticPrintingflag");
                return AutomaticPrintingflag;
            }
            return AutomaticPrintingflag;
        }
        public static string GetVoiceBroadcastingflag()
        {
            // Same caching rule as GetAutomaticPrintingflag: only a non-blank value is kept.
            if (string.IsNullOrWhiteSpace(VoiceBroadcastingflag))
            {
                VoiceBroadcastingflag = paramBusiness.GetParameter("VoiceBroadcastingflag");
                return VoiceBroadcastingflag;
            }
            return VoiceBroadcastingflag;
        }

        //根据手牌ID获取锁号
        public static string GetLockNoByHandCardID(string sHandCardID)
        {
            string strLockNo = "";
            // A null result leaves the lock number as "". Each lookup is logged with the card ID
            // and the number found.
            t_handcard_infoDto handCardInfo = handBusiness.GetLDHandCardCountById(sHandCardID);
            if(handCardInfo != null)
            {
                strLockNo = handCardInfo.locknum;
            }
            Log4NetService.NotesToFile("提交的手牌ID:"+ sHandCardID+ ",获取到的锁号为：" + strLockNo);
            return strLockNo;
        }

        public static string Getiot_productkey()
        {
            // Caches the first value read for sid 0, including "". Only a null value makes the
            // next call read again.
            if (iot_productkeyvalue == null)
            {
                t_bi_parameter pm = GetParameter(0, Constants.iot_productkey);
                if (pm != null)
                {
                    iot_productkeyvalue = pm.value;
                }
            }
            return iot_productkeyvalue;
        }

        //读取灯控类型对应数据库中的启灯方式，之前UseHookExByRegFlag因为不属于业务逻辑不是数据库取值，之后新增灯控对接方式即属于业务逻辑增加数据库中取值
        public static string GetG4DING()
        {
            if (G4DING == null)
            {
                // Same caching as Getiot_productkey, also under sid 0. OpenCloseLight reads G4DING
                // directly, so this should run before it.
                t_bi_parameter pm = GetParameter(0, Constants.G4DING);
                if (pm != null)
                {
                    G4DING = pm.value;
                }
            }
            return G4DING;
        }


        /// <summary>
        /// Cloud control is chosen when the iot_productkey field is set or G4DING is "1" or "2".
        /// These fields are tested as they stand: GetG4DING fills G4DING, while Getiot_productkey
        /// fills iot_productkeyvalue, not iot_productkey. Any LightBaud other than "0" or "1" on
        /// the local path does nothing.
        /// </summary>
        public static void OpenCloseLight(string portno,string lightno, int status,string roomid = "")
        {
            //3505 如果订制了阿里灯控或海邻灯控，则需要调用云控制灯光接口
            if (!string.IsNullOrWhiteSpace(iot_productkeyvalue) || (!string.IsNullOrWhiteSpace(G4DING) && (G4DING == "1" || G4DING == "2")))
            {
                // Reached when iot_productkeyvalue, as filled by Getiot_productkey, is non-blank,
                // or when G4DING is "1" or "2". If those getters have not run, both fields can
                // still be null and the local branch is used.
                if (!string.IsNullOrWhiteSpace(roomid))
                {
                    try
                    {
                        // The status goes to the cloud API as its decimal text, so 1 becomes "1".
                        // Errors are logged and not passed to the caller.
                        apiRoomBusiness.APIRoomOpenCloseLight(roomid, status.ToString());
                        Log4NetService.NotesToFile("云控制灯光，roomid：" + roomid + "，状态：" + status.ToString());
                    }
                    catch (Exception ex)
                    {
                        Log4NetService.NotesToFile("云控制灯光异常：" + ex.Message);
                    }
                }
                else
                {
                    Log4NetService.NotesToFile("进入非本地灯控控制流程，且roomid为空，不控制任何灯光");
                    return;
                }
            }
            else if(systemParam.LightBaud == "0" || systemParam.LightBaud == "1")//默认灯控 或 付顺灯控 增加当出门时 操作所有灯光的情况
            {
                //获取端口值
                int iPortNo = 0;
                int iLightNo = 0;
                //由此判定保证了端口和灯号都不可以为空 如果为空直接读取详细配置界面配置的灯光配置
                if (!string.IsNullOrEmpty(portno))
                {
                    try
                    {
                        // Non-numeric text becomes -1. Blank text keeps 0, and the blank checks
                        // below then keep it out of the queue.
                        iPortNo = Convert.ToInt32(portno);
                    }
                    catch
                    {
                        iPortNo = -1;
                    }
                }
                if (!string.IsNullOrEmpty(lightno))
                {
                    try
                    {
                        iLightNo = Convert.ToInt32(lightno);
                    }
                    catch
                    {
                        iLightNo = -1;
                    }
                }
                //灯控改造开始 不再立马打开 而是存储 最后由包含灯控调用的地方批量打开
                if (CtrlLightList == null)
                {
                    // The list is recreated if something set it to null, so queuing does not fail
                    // on a missing list.
                    CtrlLightList = new List<CtrlLightListDto>();
                }
                try
                {
                    // Nothing is sent from here. Entries go into CtrlLightList for the caller to
                    // switch in one batch. A blank port or light number queues nothing. An
                    // unparsable lightno becomes -1 and is skipped, but an unparsable non-blank
                    // portno is queued as port -1.
                    if (iLightNo > -1)
                    {
                        // Blocks the calling thread for 100 ms on every queued call.
                        System.Threading.Thread.Sleep(100);//延时100毫秒
                        if (!string.IsNullOrWhiteSpace(portno) && !string.IsNullOrWhiteSpace(lightno) && !string.IsNullOrWhiteSpace(portno) && !string.IsNullOrWhiteSpace(lightno))
                        {
                            //此处保证了每个房间对应灯是唯一存在的，虽然有灯光对应房间并且对应灯和端口同时重复的情况存在，但是基本上不存在
                            CtrlLightListDto model = new CtrlLightListDto();
                            // Example: portno "2", lightno "5", status 1 and roomid "R1" queue
                            // port 2, light 5, status 1 for room R1, with hasctrlflag starting at
                            // 0.
                            model.lampport = iPortNo;
                            model.lampnum = iLightNo;
                            model.lightstatus = status;
                            model.roomid = roomid;
                            model.hasctrlflag = 0;
                            // Appends without looking for an existing entry for the same port and
                            // light, so repeated calls queue repeated entries.
                            CtrlLightList.Add(model);
                        }
                    }
                }
                catch(Exception ex)
                {
                    Log4NetService.NotesToFile("灯光控制异常：" + ex.Message);

                }
                //灯控改造结束 不再立马打开 而是存储 最后由包含灯控调用的地方批量打开
            }
            
        }

        //本地灯控流程：调用org和ide中灯光设计单独启动灯控程序 ，需要独立灯控的地方 1.检查功能并且立即开启 2.自由登记遥控开关灯
        public static int AllOpenCloseLight(int iDevType, int iPortNo, int iBaudRate, int iLightNo, int iLightStatus)
        {
            int iRStatus = 0;
            // When the separate program is enabled, the command is only posted as a message and no
            // serial port is touched here.
            if(systemParam.bStartLightCtrlExe == "1")//增加灯控独立启动项 默认不启动此程序  已经开启的通过消息开关灯  未开启的立即开启通过消息开关灯
            {
                // Example: port 2, baud 9600, light 5, status 1 gives "Light2,~9600,~5,~1".
                string sSend = "Light" + iPortNo.ToString() + ",~" + iBaudRate.ToString() + ",~" + iLightNo.ToString() + ",~" + iLightStatus.ToString();
                Log4NetService.NotesToFile("独立灯控模式，发送消息：" + sSend);
                DelphiCallDll.DLLSendMessage("TFYXXLightCtrl", "云休闲独立灯控程序", sSend);
            }
            else//默认以前的流程独立控制灯控
            {
                //初始化串口
                if (LightserialPort == null)
                {
                    // Port numbers are zero-based, so 0 opens COM1. The port is built only while
                    // LightserialPort is null, so the COM name and baud rate of the first call
                    // stay in use for later calls.
                    LightserialPort = new SerialPort("COM" + (iPortNo + 1).ToString(), iBaudRate, Parity.None, 8);
                }
                if (!LightserialPort.IsOpen)
                {
                    // Open sits outside the try, so a port that cannot be opened throws to the
                    // caller instead of being logged.
                    LightserialPort.Open();
                }

                try
                {
                    string str_Receives = "";
                    // Records the port number of the latest request for other code to read.
                    GlobalLightPort = iPortNo;
                    // Light numbers are zero-based on the wire: light 5 on sends "#06O$" and off
                    // sends "#06C$". The number 10000 sends the fixed string "123456" whatever the
                    // status.
                    if (iLightNo == 10000)
                    {
                        str_Receives = "123456";
                    }
                    else if (iLightStatus == 1)
                    {
                        str_Receives = "#" + (iLightNo + 1).ToString("00") + "O$";
                    }
                    else
                    {
                        str_Receives = "#" + (iLightNo + 1).ToString("00") + "C$";
                    }
                    if (LightserialPort.IsOpen)
                    {
                        if (!String.IsNullOrWhiteSpace(str_Receives))
                        {
                            LightserialPort.Write(str_Receives);//发送
                        }
                    }
                    else
                    {
                        Log4NetService.NotesToFile("当前串口已关闭");
                    }

                }
                catch (Exception ex)
                {
                    Log4NetService.NotesToFile("串口操作异常：" + ex.Message);
                }
            }
            // iRStatus is never changed, so both paths return 0.
            return iRStatus;
        }
 
        /// <summary>
        /// 图片转字节byte[]
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public static byte[] Bitmap2Bytes(Bitmap bitmap)
        {
            try
            {
                using (MemoryStream ms = new MemoryStream())
                {
                    // Saved as JPEG whatever the source format, so any transparency is lost. Any
                    // failure, including one from bitmap.Save, returns null.
                    bitmap.Save(ms, ImageFormat.Jpeg);
                    byte[] byteImage = new Byte[ms.Length];
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.Read(byteImage, 0, Convert.ToInt32(ms.Length));
                    return byteImage;
                }
            }
            catch
            {
            }

            return null;
        }

        //锁类别需要弹出二维码提示框显示锁号
        public static bool LockNeedQrCode(string sLockType)
        {
            bool NeedQrCode = false;
            // Decided only by CommBusiness.HandLockBand matching one of the listed lock brands.
            try
            {
                if (CommBusiness.HandLockBand == "帝派柜锁" || CommBusiness.HandLockBand == "EM4305柜锁" || CommBusiness.HandLockBand == "EM4305RFID柜锁"
                || CommBusiness.HandLockBand == "RF003柜锁" || CommBusiness.HandLockBand == "RF003门锁")
                {
                    NeedQrCode = true;
                }
            }
            catch
            {
                
            }
            return NeedQrCode;
        }

        /// <summary>
        /// 获取自动更新参数
        /// </summary>
        /// <param name="sid"></param>
        /// <returns></returns>
        public static string GetUpdateServerTimeFlag(int sid)
        {
            if (string.IsNullOrWhiteSpace(UpdateServerTimeFlag))
            {
                // A blank stored value is read again on each call. Once a non-blank value is kept,
                // a later call with a different sid still gets that first value.
                UpdateServerTimeFlag = paramBusiness.GetParameter(sid, "UpdateServerTimeFlag", "1").value;
                return UpdateServerTimeFlag;
            }
            return UpdateServerTimeFlag;
        }

        //启动独立灯控程序
        public static void StartLightCtrlExe()
        {
            string sLightCtrlURL = AppDomain.CurrentDomain.BaseDirectory + "LightCtrl.exe";
            // A missing LightCtrl.exe is ignored without logging. Otherwise the program starts
            // with the fixed argument and is not waited for, and each call requests a new process.
            if (System.IO.File.Exists(sLightCtrlURL))
            {
                string args = "OnlyStartLightCtrl";
                Process proc = new Process();
                proc.StartInfo.FileName = sLightCtrlURL;
                proc.StartInfo.Arguments = args;
                proc.Start();
            }
        }
    }
}
