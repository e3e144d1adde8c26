/*
 * Holds process-wide values shared across the business layer: remote service base addresses, key
 * strings for storing and reading settings and login state, message-queue message type names,
 * payment-method codes, and Chinese prompt and warning texts. Every member is a public static
 * field, not const or readonly. Any code can therefore reassign one at runtime, and every later
 * reader sees the new value. The values are plain strings and numbers, so a key or code only
 * matches a string that is equal character for character, including case.
 */
using System;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// A static class, so it has no instances and members are read as Constants.Name. Its field
    /// initializers run once, before the first member is used.
    /// </summary>
    public static class Constants
    {
        
        /// <summary>
        /// Base server address. It is a mutable static, so a reassignment made at startup is seen
        /// by all code that reads it later.
        /// </summary>
        public static string SERVER_URL = "https://cloud.possvc.example/YxxSvr/pc";

        /// <summary>
        /// 域名
        /// </summary>
        public static string SERVER_DOMAIN_NAME = "https://cloud.possvc.example/lae/pc";

        /// <summary>
        /// 支付域名
        /// </summary>
        public static string SERVER_DOMAIN_PayNAME = "https://cloud.possvc.example/";

        /// <summary>
        /// 网络超时时间
        /// </summary>
        public static int HttpTimeOut = 10;

        /// <summary>
        /// 修改数据超时时间
        /// </summary>
        public static int UpdateDataTimeOut = 30;

        /// <summary>
        /// 云图下载地址
        /// </summary>
        public static string DownImgURI = "http://images.possvc.example";

        /// <summary>
        /// Base address of a payment service. It carries only scheme and host with no trailing
        /// slash, so a path joined to it needs its own leading slash.
        /// </summary>
        public static String ShouQianBa_URI = "https://api.shouqianba.com";

        /// <summary>
        /// Base address of another payment service, including an explicit port number.
        /// </summary>
        public static String LANVOVEXPay_URI = " https://open.ipabc.net:45600";

        /// <summary>
        /// mq 消息类型
        /// </summary>
        public static string RabbitDelDataFlag = "RabbitDelDataFlag";
        /// <summary>
        /// Message type names for queue messages. Each value is spelled the same as its field name,
        /// so a received type string can be compared directly against these fields.
        /// </summary>
        public static string RabbitDelALLDataFlag = "RabbitDelALLDataFlag";
        public static string RabbitDelVIPDataFlag = "RabbitDelVIPDataFlag";
        public static string RabbitDelSaleDataFlag = "RabbitDelSaleDataFlag";
        public static string RabbitPromotionFlag = "RabbitPromotionFlag";
        public static string RabbitServerStatusFlag = "RabbitServerStatusFlag"; //服务器状态
        public static string RabbitEvaluateFlag = "RabbitEvaluateFlag"; //服务评价
        /// <summary>
        /// Follows the same pattern as the flags above: the value equals the field name.
        /// </summary>
        public static string RabbitReceiveDate = "RabbitReceiveDate";

        /// <summary>
        /// Warning texts shown when server-side data has been cleared. The \r\n inside each splits
        /// the message over two lines.
        /// </summary>
        public static string RabbitDeleteBaseDataWarning="后台系统已清理数据\r\n请交接全部数据";
        public static string RabbitDeleteAllDataWarning="后台系统已清理相关数据\r\n请退出系统重新登录";
        /// <summary>
        /// Keys under which the last request times are kept; one is general and one is for product
        /// requests.
        /// </summary>
        public static string LAST_REQUEST_TIME = "LAST_REQUEST_TIME";
        public static string LAST_PRODREQUEST_TIME = "LAST_PRODREQUEST_TIME";

        /// <summary>
        /// Texts for hotkey setup. They cover modifier-only combinations, letter keys that need a
        /// modifier first, reserved system keys, F1 and F10 being reserved, and a key that is
        /// already taken.
        /// </summary>
        public static string ComboxKeyWarning="组合键只能设置 ALT、Shift、Ctrl ";
        public static string IsComboxKey="此为组合键";
        public static string AZSetComboxFirst="使用字母按键请先设置组合键";
        public static string SystemHotKeyWarning = "此为系统热键，不允许设置";
        public static string F1KeySettingWarning="F1为帮助快捷键，不允许设置";
        public static string F10KeySettingWarning="F10为键盘模式[更多]功能，不允许设置";
        public static string ShortCutKeyIsSetted="此快捷键已被设置";
        /// <summary>
        /// Shown when settings fail to initialise; the text asks the user to log in again.
        /// </summary>
        public static string InitSettingErrorReLoginWarning= "初始化设置失败，请重新登录后再操作";
        /// <summary>
        /// The stored key "SysParam" differs from the field name. Search the code by field name,
        /// not by value, to find its uses.
        /// </summary>
        public static string SYS_PARAMETER = "SysParam";//系统设置信息
        public static string SYS_PRNPARAM = "PrnParam";//系统打印参数信息
        /// <summary>
        /// Keys for remembered login state: account code, account, password, store ID and parent
        /// store ID.
        /// </summary>
        public static string LAST_LOGIN_SHORT = "LAST_LOGIN_SHORT";//最后一次登录帐号编码
        public static string LAST_LOGIN_USERID = "LAST_LOGIN_USERID";//最后一次登录帐号
        public static string LAST_LOGIN_USERPWD = "LAST_LOGIN_USERPWD";//最后一次登录密码
        public static string LAST_LOGIN_STORE_ID = "LAST_LOGIN_STORE_ID";//最后一次登录门店ID。
        /// <summary>
        /// Unlike its neighbours, the stored key here is written in mixed case
        /// ("LastLoginInputCode"), not in the field's upper-case form.
        /// </summary>
        public static string LAST_LOGIN_INPUTCODE = "LastLoginInputCode";
        public static string LAST_LOGIN_PARENT_STORE_ID = "LAST_LOGIN_PARENT_STORE_ID"; //最后一次登录门店父级ID。
        /// <summary>
        /// Stored key is lower case and identical to the field name.
        /// </summary>
        public static string iot_productkey = "iot_productkey";
        /// <summary>
        /// Key under which a webhook access token is kept, according to the trailing comment.
        /// </summary>
        public static string G4DING = "G4DING";//钉钉webhook access_token

        /// <summary>
        /// 登录帐号
        /// </summary>
        public static string LAST_LOGIN_Account = "LAST_LOGIN_Account";
        /// <summary>
        /// 口令
        /// </summary>
        public static string LAST_LOGIN_Code = "LAST_LOGIN_Code";
        /// <summary>
        /// 电话
        /// </summary>
        public static string LAST_LOGIN_Mobile = "LAST_LOGIN_Mobile";
        /// <summary>
        /// 电话密码
        /// </summary>
        public static string LAST_LOGIN_MobilePwd = "LAST_LOGIN_MobilePwd";
        /// <summary>
        /// Setting keys for the external IP, the operation mode that separates standard from
        /// professional editions, and the current version.
        /// </summary>
        public static string ExternalIPAddress = "ExternalIPAddress";//外网IP
        public static string OperationMode = "OperationMode";//区分标准版和专业
        public static string CurrentVersion = "CurrentVersion";//当前版本


        
        /// <summary>
        /// Shown when an action needs the network and the connection is down; the next line covers
        /// a cloud server error.
        /// </summary>
        public static string OfflineExecutionWaning="网络中断，无法执行此操作！";
        public static string ServerStausWarning = "云服务器异常，请稍后再操作";
        /// <summary>
        /// MACH_NO stores under "MachNo", a name shorter than the field.
        /// </summary>
        public static string OptimizeHWUniqueID = "OptimizeHWUniqueID"; //优化服务器GID
        public static string MACH_NO = "MachNo";

        /// <summary>
        /// Key for the bill serial-number counter.
        /// </summary>
        public static string BillNoCounter = "BillNoCounter";//流水号

        /// <summary>
        /// Generic success texts for save and other operations.
        /// </summary>
        public static string SaveSuccessfully="保存成功";
        public static string OperSuccessfully="操作成功";
        /// <summary>
        /// Keys for the remember-password flags on desktop and mobile, and for login options.
        /// </summary>
        public static string RememberPassword = "RememberPassword";//是否记录密码参数
        public static string MobileRememberPassword= "MobileRememberPassword"; //手机端是否记录密码参数
        public static string LoginOptions = "LoginOptions"; //登录选项
        /// <summary>
        /// Holds host, port and path but no scheme, unlike the HTTP addresses above, so it cannot
        /// be used as a full URI on its own.
        /// </summary>
        public static string UpLoadFtpServerURI = "dbsync.possvc.example:15671/YunPosDB/XXYL/";
        public static string UpLoadUser = "<UPLOAD_USER>";  
        public static string UpLoadPwd = "<UPLOAD_PASSWORD>";
        /// <summary>
        /// Key under which the message-queue server IP is stored, not the IP itself.
        /// </summary>
        public static string RabbitMQServerIP = "RabbitMQServerIP";//RabbitMQ服务器IP
        /// <summary>
        /// 默认会员类型，默认非会员
        /// </summary>
        public static string MemberIssueDefaultTypeID = "MemberIssueDefaultTypeID";
        /// <summary>
        /// Key for the member selection status flag.
        /// </summary>
        public static string MemberSelectStatusFlag = "MemberSelectStatusFlag";
        /// <summary>
        /// Upper limit of 99,999,999 (eight nines) held as an exact decimal. A value of 100,000,000
        /// exceeds it by one.
        /// </summary>
        public static decimal MaxPriceNumber = new decimal(99999999);

        /// <summary>
        /// Texts for login errors and for scan-to-pay input, progress, timeout and success.
        /// </summary>
        public static string LoginExeceptionReLoginWarning = "登录异常，请重新登录";
        public static string AliPayCodeErrorWarning= "支付码输入有误，请重新输入";
        public static string AliPayCodeInputFirst="请输入付款码";
        public static string AliPayingWarning= "正在支付请勿操作...";
        public static string AliPayTimeOutWarning= "支付超时，请手动查询或者重新支付";
        /// <summary>
        /// Multi-line text that tells the user where in the back office to set scan-to-pay
        /// parameters.
        /// </summary>
        public static string PayFlatError = "扫码支付参数未设置\r\n请在后台》零售管理》支付接口》配置支付参数";
        public static string PaySuccessfully = "支付成功";


        /// <summary>
        /// Label used as a system log type for online payment entries.
        /// </summary>
        public static string SysLogTypeOnlinePay = "在线支付";
        /// <summary>
        /// Three lower-case keys numbered 1 to 3, one per stored pay URL.
        /// </summary>
        public static string LePosPayURL1 = "lepospayurl1";
        public static string LePosPayURL2 = "lepospayurl2";
        public static string LePosPayURL3 = "lepospayurl3";
        /// <summary>
        /// Short progress and status texts, including one for a bill that has been fully returned.
        /// </summary>
        public static string PleaseHoldingTips = "请稍后...";
        public static string InstallingTips = "开始安装...";
        public static string BillReturnALLWarning = "此单已退完";


        /// <summary>
        /// Prompt asking the user to select a detail row before acting on it.
        /// </summary>
        public static string SelectItemFirst = "请选择明细";//请选择需要处理的明细
        /// <summary>
        /// Keys for the default room card, hand card and user IDs.
        /// </summary>
        public static string RoomCardDefaultId = "RoomCardDefaultId";
        public static string HandCardDefaultId = "HandCardDefaultId";
        public static string UserDefaultId = "UserDefaultId";
        /// <summary>
        /// The stored key "payPlugin_setup" differs in case and form from the field name.
        /// </summary>
        public static string PayPlugIn_Setup = "payPlugin_setup";
        /// <summary>
        /// Flag keys; each value equals its field name.
        /// </summary>
        public static string PreventComgetdata = "PreventComgetdata";
        public static string UseHookExByReg = "UseHookExByReg";
        public static string StopWXPayRegFlag = "StopWXPayRegFlag";
        /// <summary>
        /// Payment-method codes are two-digit strings, so "1" would not match PAY_CASH. No field
        /// here uses 08, 09, 11 or 15, and 66 stands apart from the run.
        /// </summary>
        public static string PAY_CASH = "01";
        public static string PAY_MEMBERCARD = "02";
        public static string PAY_WECHAT = "03";
        public static string PAY_ALIPAY ="04" ;
        public static string PAY_REMOVEZERO ="05" ;
        public static string PAY_BANKCARD = "06"; //银联
        public static string PAY_FAVOURABLE = "07"; //券
        public static string PAY_MEMBERSignBill = "10";
        public static string PAY_ONECARD = "66";
        public static string PAY_POINTTOCASH = "12";
        public static string PAY_UNIONPAY = "13";
        public static string PAY_DECAMT = "14";
        /// <summary>
        /// Word codes for further payment channels, all lower case, mixed in with the numeric
        /// codes.
        /// </summary>
        public static string PAY_CHAOAI = "chaoaivippay";
        public static string PAY_DOUYIN = "douyin";
        public static string PAY_JKONECARD = "onecardpay";
        public static string PAY_MeiTuanTuanGou = "meituantuangou";
        public static string PAY_KuaiShou = "kuaishou";
        /// <summary>
        /// These two continue the numeric run with 16 and 17; XSZF has no P AY_ prefix like the
        /// others.
        /// </summary>
        public static string PAY_DCPAY = "16";
        public static string XSZF = "17";

        /// <summary>
        /// Key for the handover print flag.
        /// </summary>
        public static string HandOverPrintFlag = "HandOverPrintFlag";

        /// <summary>
        /// Keys marking a return bill and an order bill, followed by a no-records text.
        /// </summary>
        public static string ReturnFlag = "ReturnFlag"; //退单标记
        public static string OrderFlag = "OrderFlag"; //订货单标记
        public static string EmptyRecordWarning = "没有获取到记录"; 

        /// <summary>
        /// Member lookup and validation texts. They cover no match, expiry, missing fields, invalid
        /// type, birth date after today and each abnormal card state.
        /// </summary>
        public static string MemberSelectFirst = "请选择会员";
        public  static string MemberEmptyWarning = "没有符合条件的会员";
        public static string MemberValidWarning = "会员已过期";
        /// <summary>
        /// Three-line text telling a store that members are shared with headquarters and cannot be
        /// added locally.
        /// </summary>
        public static string StoreAddVipFlagWarning = "门店统一使用总部会员\r\n不允许独立增加会员\r\n如卡号已存在请尝试先查询再操作"; //门店需与总店会员统一
        public static string MemberTypeSelectWarning = "请选择会员类型";
        public static string MemberTypeInvalidWarning = "会员类型无效";
        public static string MemberBirthBiggerThanToday="会员生日不能超过当前日期";
        public static string MemberNameInvalidWarning = "请输入会员姓名";
        public static string MemberMobileInvalidWarning = "请输入手机号码";
        public static string MemberVipNOInvalidWarning = "请输入会员卡号";
        public static string MemberRefCodeInvalidWarning = "请输入卡内码";
        public static string MemberStatusInvalid = "会员非正常状态，不允许操作";
        public static string MemberSearchFirst = "请先输入会员信息";
        public static string MemberHasLosted = "会员已挂失";
        public static string MemberHasIssued = "会员已发卡";
        public static string MemberHasVoided = "会员已作废";
        public static string MemberHasNotIssued = "会员已停用";
        /// <summary>
        /// A card can only be replaced while it is reported lost.
        /// </summary>
        public static string MemberSuppleNeedLostFirst = "会员非挂失状态，不能换卡";
        /// <summary>
        /// Posed as a question: the balance does not cover this purchase, so should the
        /// stored-value card still be used?
        /// </summary>
        public static string NotCanPayByMemberCard = "不足本次消费，请确认是否使用储值卡付款?";  //现金+会员卡+默认折扣+减免现金+抹零
        public static string RefundCannotUseAliPay = "不能使用微支付退回";
        public static string MemberNowMoneyNotEnough = "会员余额不足本次支付";
        /// <summary>
        /// Keys identifying hotkey actions: member, room, hand card, shift handover, recharge, lock
        /// screen and cash box.
        /// </summary>
        public static string KeyMemberOpen = "KeyMemberOpen";
        public static string KeyRoomOpen = "KeyRoomOpen";
        public static string KeyHandCardOpen = "KeyHandCardOpen";
        public static string KeyShiftTurnover = "KeyShiftTurnover";
        public static string KeyMemberRecharge = "KeyMemberRecharge";
        public static string KeyLockScreen = "KeyLockScreen";
        public static string KeyOpenCashBox = "KeyOpenCashBox";

        /// <summary>
        /// Menu label for the system operation log.
        /// </summary>
        public static string Menu_SystemOperate = "系统操作日志";
        /// <summary>
        /// Keys for stored popup, grid and panel heights of the user, room, hand card and
        /// technician views.
        /// </summary>
        public static string UserPopupHeight = "UserPopupHeight";
        public static string UserGridHeight = "UserGridHeight";
        public static string RoomPopupHeight = "RoomPopupHeight";
        public static string RoomGridHeight = "RoomGridHeight";
        public static string HandCardPopupHeight = "HandCardPopupHeight";
        public static string HandCardGridHeight = "HandCardGridHeight";
        public static string RoomHeight = "RoomHeight";
        public static string TechnicianHeight = "TechnicianHeight";

        /// <summary>
        /// Blocks a whole-bill return once the bill has been returned item by item.
        /// </summary>
        public static string PartRefundDoNotBillRefund = "此单已按商品退货\r\n不可再整单退货";


        /// <summary>
        /// Keys that keep the last query text and filters for users and technicians.
        /// </summary>
        public static string QueryText = "QueryText";
        public static string QueryUserTypeId = "QueryUserTypeId";
        public static string QueryUserStatus = "QueryUserStatus";
        public static string QueryUserWorkID = "QueryUserWorkID";
        public static string QueryTechStatus = "QueryTechStatus";
        /// <summary>
        /// A negative unpaid amount blocks use of a coupon; the next line rejects an invalid coupon
        /// number.
        /// </summary>
        public static string DueinamtLessZeroCannotFavourable = "未付金额为负数\r\n不能使用";
        public static string InvalidFavourable = "此券号无效";

        /// <summary>
        /// Key for the commission-organisation edition flag.
        /// </summary>
        public static string LAST_LOGIN_Professio = "LAST_LOGIN_Professio";//佣金机构版本

        /// <summary>
        /// Keys for whether to print the service record slip and how many copies.
        /// </summary>
        public static string ConsumptionEntryPrintflag = "ConsumptionEntryPrintflag";//是否打印点钟记录单
        public static string ConsumptionEntryPrintCount = "ConsumptionEntryPrintCount";//点钟记录单打印份数

        /// <summary>
        /// Texts for face registration and recognition: camera missing, registered state, invalid
        /// group ID, feature not configured and trial ended.
        /// </summary>
        public static string VideoDevicesNullWarning = "请接入摄像头";
        public static string FaceIsRegistered = "人脸已登记";
        public static string FaceNotRegister = "人脸未登记";
        public static string FaceRegisterSuccessfully = "人脸登记成功";
        public static string  FaceGroupIDEmptyRestart= "人脸组别ID无效，请退出重进";
        public static string FaceFuncOpenWarning="请在后台配置人脸识别参数";
        public static string OpenSettingMemberFaceWarning="请开启本机【会员刷脸】功能";
        public static string FaceIsInvalid="【会员刷脸】试用已到期";

        /// <summary>
        ///  人脸识别服务id
        /// </summary>
        public static string DralaLioAppID = "<FACE_APP_ID>";
        /// <summary>
        /// A member must be searched for first; the next line is the delete-success text.
        /// </summary>
        public static string SearchMemberFirst = "请先查询会员";
        public static string DeleteSuccessfully="删除成功";
        /// <summary>
        /// Unlike the Chinese prompts above, these values equal their field names, so they are
        /// identifiers rather than display text.
        /// </summary>
        public static string Main_TypeSort="Main_TypeSort";
        public static string Appointment_AddAboutDetailsMsg1="Appointment_AddAboutDetailsMsg1";

        //--------------------------预约项目-----------------------------------
       
        public static string Appointment_AddAppointmentMsg1="Appointment_AddAppointmentMsg1";
        /// <summary>
        /// Appointment message identifiers numbered 1 to 7, again equal to their field names.
        /// </summary>
        public static string Appointment_AddAppointmentMsg2="Appointment_AddAppointmentMsg2";
        public static string Appointment_AddAppointmentMsg3="Appointment_AddAppointmentMsg3";
        public static string Appointment_AddAppointmentMsg4="Appointment_AddAppointmentMsg4";
        public static string Appointment_AddAppointmentMsg5="Appointment_AddAppointmentMsg5";
        public static string  Appointment_AddAppointmentMsg6="Appointment_AddAppointmentMsg6";
        public static string Appointment_AddAppointmentMsg7="Appointment_AddAppointmentMsg7";
        /// <summary>
        /// Identifiers for service selection, service exchange and name.
        /// </summary>
        public static string Main_SelectService="Main_SelectService";
        public static string Main_ExchangeService="Main_ExchangeService";
        public static string Main_Name="Main_Name";
        //--------------------------包间-----------------------------------
        public static string Pay_QueryRoomMsg="Pay_QueryRoomMsg";//包间中的学生无法查询
        /// <summary>
        /// The trailing comment gives the meaning: a room may not be opened in this business
        /// period.
        /// </summary>
        public static string Pay_QueryRoomMsg1="Pay_QueryRoomMsg1";//包间不允许在本次营业时段开房
        public static string Main_PleaseSelectRoom="Main_PleaseSelectRoom";//请选择房间
        public static string Main_ChangeRoom="Main_ChangeRoom";//换房
        /// <summary>
        /// Room message identifiers numbered from none up to 22, each equal to its field name.
        /// </summary>
        public static string Main_RoomMsg="Main_RoomMsg";
        public static string Main_RoomMsg1="Main_RoomMsg1";
        public static string Main_RoomMsg2="Main_RoomMsg2";
        public static string Main_RoomMsg3="Main_RoomMsg3";
        public static string Main_RoomMsg4="Main_RoomMsg4";
        public static string Main_RoomMsg5="Main_RoomMsg5";
        public static string Main_RoomMsg6="Main_RoomMsg6";
        public static string Main_RoomMsg7="Main_RoomMsg7";
        public static string Main_RoomMsg8="Main_RoomMsg8";
        public static string Main_RoomMsg9="Main_RoomMsg9";
        public static string Main_RoomMsg10="Main_RoomMsg10";
        public static string Main_RoomMsg11= "Main_RoomMsg11";
        public static string Main_RoomMsg12="Main_RoomMsg12";
        public static string Main_RoomMsg13="Main_RoomMsg13";
        public static string Main_RoomMsg14="Main_RoomMsg14";
        public static string Main_RoomMsg15="Main_RoomMsg15";
        public static string Main_RoomMsg16="Main_RoomMsg16";
        public static string Main_RoomMsg17="Main_RoomMsg17";
        public static string Main_RoomMsg18="Main_RoomMsg18";
        public static string Main_RoomMsg19="Main_RoomMsg19";
        public static string Main_RoomMsg20="Main_RoomMsg20";
        public static string Main_RoomMsg21="Main_RoomMsg21";
        public static string Main_RoomMsg22="Main_RoomMsg22";
        /// <summary>
        /// Identifiers for room transfer, clock start, technician selection and the add-service
        /// popup.
        /// </summary>
        public static string Main_RoomTransfer="Main_RoomTransfer";//换包间
        public static string Main_Open="Main_Open";//点钟
        public static string T_technicianMsg="T_technicianMsg";//选择技师
        public static string Main_PopupName="Main_PopupName";//添加服务
        public static string Order_RoomName2="Order_RoomName2";//所有包间
        public static string Main_ServiceName="Main_ServiceName";//服务列表
        /// <summary>
        /// Print label identifiers. The trailing comments show the bracketed placeholder layout
        /// used for room, service and technician lines.
        /// </summary>
        public static string Main_PrnRoomName="Main_PrnRoomName";//编号[{0}] 名称[{1}]
        public static string Main_PrnServiceName="Main_PrnServiceName";//名称[{0}]
        public static string Main_PrnServiceCode="Main_PrnServiceCode";//编码[{0}]
        public static string T_technicianLv="T_technicianLv";//等级[{1}]
        /// <summary>
        /// Display settings and room-list identifiers.
        /// </summary>
        public static string Set_Display6="Set_Display6";
        public static string Set_Display7="Set_Display7";
        public static string Order_RoomName1="Order_RoomName1";//房间列表
        /// <summary>
        /// The trailing comment marks this as the prefix printed before a room name.
        /// </summary>
        public static string Print_RoomName="Print_RoomName";//房间号: (a prefix before the room name)
        public static string Appointment_UpdateAppointmentName="Appointment_UpdateAppointmentName";
        public static string Appointment_UpdateAppointmentServiceName="Appointment_UpdateAppointmentServiceName";
        public static string Room_Memo="Room_Memo";
        
    }
}
