/*
 * Drives the login window: it holds the account, code, mobile and password fields bound to the
 * view, restores remembered values from configuration, and on the login command checks that the
 * server can be reached before posting the credentials through the login business layer.
 * LoginAfter parses the JSON reply and spreads it into static state on CommBusiness and
 * CheckParameter, such as the token, user, store, machine number and many feature switches, and
 * writes last-login values as parameters. InitParameter then rebuilds SystemParam before the
 * loading window opens and the close action runs. A "LogBack" messenger message re-runs the login
 * with the stored fields when the token has expired, and Exit ends the process.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.BaseBusiness.CommInterface;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Input;

namespace VelmeVel.ViewModel
{
    /// <summary>
    /// Relies on BaseViewModel for RaisePropertyChanged; the store and user from one login are kept
    /// in fields that LoginAfter fills and ActionLoginCommand and InitParameter read afterwards.
    /// </summary>
    public class LoginViewModel : BaseViewModel
    {
        private string _title;
        /// <summary>
        /// Default heading, replaced in the constructor when a profession is stored or an OEM id is
        /// set.
        /// </summary>
        private string _LoginTitle="悦享云休闲";
        private string m_Account;
        private string m_Code;
        private string m_Password;
        private string m_Mobile;
        private string m_MobilePassword;
        private bool m_RememberPassword;
        private bool m_MobileRememberPassword;
        /// <summary>
        /// Read by LogBack to choose the retry path: 0 reuses the account, code and password
        /// fields, 1 reuses the mobile fields; any other value sends an empty reply.
        /// </summary>
        private int m_LoginOptions;
        private string m_Version;
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                RaisePropertyChanged("Title");
            }
        }


        public string LoginTitle
        {
            get
            {
                return _LoginTitle;
            }
            set
            {
                _LoginTitle = value;
                RaisePropertyChanged("LoginTitle");
            }
        }

        private string m_Professio;
        /// <summary>
        /// The setter also raises ShowAccount, so a binding on that name re-reads whenever Account
        /// changes.
        /// </summary>
        public string Account
        {
            get
            {
                return m_Account;
            }
            set
            {
                m_Account = value;
                RaisePropertyChanged("Account");
                RaisePropertyChanged("ShowAccount");
            }
        }
        public string Code
        {
            get
            {
                return m_Code;
            }
            set
            {
                m_Code = value;
                RaisePropertyChanged("Code");
            }
        }
        public string Password
        {
            get
            {
                return m_Password;
            }
            set
            {
                m_Password = value;
                RaisePropertyChanged("Password");
            }
        }
        public string Mobile
        {
            get
            {
                return m_Mobile;
            }
            set
            {
                m_Mobile = value;
                RaisePropertyChanged("Mobile");
            }
        }
        public string MobilePassword
        {
            get
            {
                return m_MobilePassword;
            }
            set
            {
                m_MobilePassword = value;
                RaisePropertyChanged("MobilePassword");
            }
        }

        public bool RememberPassword
        {
            get
            {
                return m_RememberPassword;
            }
            set
            {
                m_RememberPassword = value;
                RaisePropertyChanged("RememberPassword");
            }
        }

        public bool MobileRememberPassword
        {
            get
            {
                return m_MobileRememberPassword;
            }
            set
            {
                m_MobileRememberPassword = value;
                RaisePropertyChanged("MobileRememberPassword");
            }
        }
        public int LoginOptions
        {
            get
            {
                return m_LoginOptions;
            }
            set
            {
                m_LoginOptions = value;
                RaisePropertyChanged("LoginOptions");
            }
        }

        public string Version
        {
            get
            {
                return m_Version;
            }
            set
            {
                m_Version = value;
                RaisePropertyChanged("Version");
            }
        }

        public string Professio
        {
            get
            {
                return m_Professio;
            }
            set
            {
                m_Professio = value;
                RaisePropertyChanged("Professio");
            }
        }


        /// <summary>
        /// Each business object below is created once per view model and reused by every login
        /// attempt and retry.
        /// </summary>
        ILoginBusiness loginBusiness = new LoginBusiness();

        IParamBusiness paramBusiness = new ParamBusiness();

        ILocalLoginBusiness localLoginBusiness = new LocalLoginBusiness();

        IStoreBusiness storeBusiness = new StoreBusiness();

        IMasterDBBusiness masterDBBusiness = new MasterDBBusiness();

        /// <summary>
        /// Collects last-login and server values in LoginAfter, which writes the whole list with
        /// one UpdateParameter call; nothing in this class clears it, so a second LoginAfter call
        /// writes the earlier entries again with the new ones.
        /// </summary>
        List<t_bi_parameter> paramList = new List<t_bi_parameter>();


        /// <summary>
        /// Starts as an empty store so that LoginStoreInfo.id can be read; LoginAfter or
        /// OffLineLogin replaces it with the logged-in store.
        /// </summary>
        sys_store LoginStoreInfo = new sys_store();

        /// <summary>
        /// Stays null until LoginAfter or OffLineLogin fills it.
        /// </summary>
        sys_user LoginUserInfo;

        /// <summary>
        /// Written by the background thread in Thread_CheckIsOnline and polled by CheckIsOnLine;
        /// LoginAfter also copies it into SystemParam.IsOnline.
        /// </summary>
        public bool IsOnLine = false;

        /// <summary>
        /// Read in the constructor before any login, then compared with the new store id to choose
        /// the loading view's mode.
        /// </summary>
        private string lastLoginStoreID;



        /// <summary>
        /// A new RelayCommand is built on each get; the view passes "CodeLogin" or "MobileLogin" as
        /// the parameter, and any other string sends no request.
        /// </summary>
        public ICommand LoginCommand
        {
            get
            {
                return new RelayCommand<string>(ActionLoginCommand);
            }
        }

        public ICommand ExitCommand
        {
            get
            {
                return new RelayCommand(ActionExitCommand);
            }
        }

        /// <summary>
        /// The close action is kept and invoked only after a successful login has opened the next
        /// window.
        /// </summary>
        public LoginViewModel(Action closeAction)
        {
            _closeAction = closeAction;

            LoginOptions = CommBusiness.GetLoginOptions();
               
            Professio = CommBusiness.GetCurrentProfession();
            // Any stored value other than 0 counts as checked, for both remember flags.
            RememberPassword = CommBusiness.GetRememberPassword() == 0 ? false : true;
            MobileRememberPassword = CommBusiness.GetMobileRememberPassword() == 0 ? false : true;

            if (RememberPassword)
            {
                Account = CommBusiness.GetLastLoginAccount();
                Code = CommBusiness.GetLastLoginCode();
                Password = CommBusiness.GetLastLoginUSERPWD();
            }
            // Both blocks can run; each loads only its own credential fields plus the shared
            // Account, which comes from the same getter both times.
            if (MobileRememberPassword)
            {
                Account = CommBusiness.GetLastLoginAccount();
                Mobile = CommBusiness.GetLastLoginMobile();
                MobilePassword = CommBusiness.GetLastLoginMobilePwd();
            }

            // Captured before login so ActionLoginCommand can tell whether the same store logs in
            // again.
            lastLoginStoreID= CommBusiness.GetLastLoginAccountID();

            // The registration is keyed by the "LogBack" token, so only string messages sent with
            // that token reach LogBack.
            Messenger.Default.Register<string>(this, "LogBack", LogBack);



            if (!string.IsNullOrWhiteSpace(Professio))
            {
                LoginTitle = "悦享"+Professio;
            }

            // Runs after the profession check, so a non-zero OEM id always wins over the
            // profession title.
            if (OEMService.OEMID!=0)
            {
                LoginTitle = OEMService.TicketTitle;
            }




        }





        /// <summary>
        /// token失效，重新登录
        /// </summary>
        /// <param name="msg"></param>
        private void LogBack(string msg)
        {
            // Tries at most 10 times, one second apart: after the tenth failure logCnt becomes 11,
            // which passes the limit, so the client is switched to offline mode and the loop ends.
            int logCnt = 1;
            while (true)
            {
                Log4NetService.NotesToFile(string.Format("token失效，重新登录开始第{0}次", logCnt));
                // The old token is cleared first; LoginAfter stores the new one when the reply
                // carries it and leaves it empty otherwise.
                CommBusiness.stoken = "";
                string ret = string.Empty;
                if (LoginOptions == 0)
                {
                    // An 11-character code is treated as a mobile number and sent through
                    // MobileLoginSystem, the same rule ActionLoginCommand uses.
                    if (Code.Length == 11)
                    {
                        ret = loginBusiness.MobileLoginSystem(Code, Password);
                    }
                    else
                    {
                        ret = loginBusiness.LoginSystem(Account, Code, Password);
                    }
                }
                else if (LoginOptions == 1)
                {
                    ret = loginBusiness.MobileLoginSystem(Mobile, MobilePassword);
                }
                // LoginAfter runs here for its side effects on global state; success is decided by
                // the separate parse below, not by its return value.
                int iret = LoginAfter(ret);
                Log4NetService.NotesToFile("登录返回长度:" + (ret == null ? 0 : ret.Length));
                JObject obj = (JObject)JsonConvert.DeserializeObject(ret);
                // A reply counts as success when it parses to an object whose retcode is missing
                // or equals "0".
                if (obj != null && (obj["retcode"] == null || obj["retcode"].ToString() == "0"))
                {
                    return;
                }
                else
                {
                    logCnt++;
                    if (logCnt > 10)
                    {
                        CommBusiness.systemParam.IsOnline = false;
                        Log4NetService.NotesToFile(string.Format("token失效，重新登录开始第{0}次失败,切换单机模式", logCnt));
                        return;
                    }
                    Log4NetService.NotesToFile("token失效，重新登录结束");
                    // Blocks the thread that delivered the message for one second before the next
                    // attempt.
                    Thread.Sleep(1000);
                }
            }
        }

        /// <summary>
        /// Runs the login for the view; the parameter picks the code or the mobile credentials.
        /// </summary>
        private void ActionLoginCommand(string loginmethod)
        {
            //保存记住密码
            UpdateRememberPassword();


            Log4NetService.NotesToFile("登录检测网络开始");
            // Waits on the reachability check, which returns false at once when the local
            // connection is down and otherwise polls until TimeOutService reports a timeout.
            bool isLineflag = CheckIsOnLine();
            Log4NetService.NotesToFile("登录检测网络结束，网络状态:" + (isLineflag?"连网":"断网"));

            //如果能连上服务器，登录验证
            string ret = string.Empty;
            int ilog = 0;
            if (isLineflag)
            {
                if (loginmethod == "CodeLogin")
                {
                    // The null-conditional keeps an empty Code box on the account path instead of
                    // throwing.
                    if (Code?.Length == 11)
                    {
                        ret = loginBusiness.MobileLoginSystem(Code, Password);
                    }
                    else
                    {
                        ret = loginBusiness.LoginSystem(Account, Code, Password);
                    }

                }
                else if (loginmethod == "MobileLogin")
                {
                    ret = loginBusiness.MobileLoginSystem(Mobile, MobilePassword);
                }

                Log4NetService.NotesToFile("登录返回长度:" + (ret == null ? 0 : ret.Length));


                // An empty reply means the request got no answer; the window stays open so the
                // user can retry.
                if (string.IsNullOrWhiteSpace(ret))
                {
                    CMessageBox.Show("网络中断,请稍后重试");
                    return;
                }

                // LoginAfter returns 1 on success, -1 when the server rejected the login with a
                // retcode other than "-2", and -2 for an empty or unparsable reply, a retcode of
                // "-2", or a reply whose retcode is missing or not "0".
                ilog = LoginAfter(ret);

                // Every negative result stops here and leaves the login window open; LoginAfter
                // has already shown any server message.
                if (ilog < 0)
                {
                    return;
                }


                // HandKey and the lock settings passed below were filled by LoginAfter and
                // ParmSetValue from this reply, so the lock is set up only after a successful
                // parse.
                if (CommBusiness.HandKey > 0)
                {
                    try
                    {
                        int nRet = DelphiCallDll.InitLock(
                                    CommBusiness.HandLockBand,
                                    CommBusiness.HandLockPort,
                                    CommBusiness.HandLockType,
                                    CommBusiness.HandCardType,
                                    CommBusiness.HandLockTeBo,
                                    CommBusiness.HandStoreFlag,
                                    CommBusiness.HandLockList,
                                    CommBusiness.HandLockParam1,
                                    CommBusiness.HandLockParam2,
                                    CommBusiness.HandLockParam3,
                                    CommBusiness.HandLockParam4,
                                    CommBusiness.HandLockParam5);

                       
                        // A non-zero result or an exception is only logged; the login goes on
                        // without the lock.
                        if (nRet != 0)
                        {
                            Log4NetService.NotesToFile("柜锁初始化失败，返回：" + nRet.ToString());
                        
                        }
                    }
                    catch (Exception ex)
                    {
                        Log4NetService.NotesToFile("初始化柜锁异常：" + ex.Message);
                    }
                }


            }
            else
            {
                //断网登录
                ilog = -2;
            }


            // Reached with -2 only from the offline branch, since an online -2 has already
            // returned; the method ends without opening any window.
            if (ilog == -2)
            {
                isLineflag = false;
            
                return;
            }


            // Uses the store and user that LoginAfter just set in the fields.
            new HandOverBusiness().CheckAfterHandOverFirstLoginTime(LoginStoreInfo, LoginUserInfo);
            // Builds a fresh SystemParam from the same store and user and marks it online or
            // offline.
            InitParameter(isLineflag);

            CommViewModel.PingLeShuaURL();

            if (isLineflag)
            {
                // Passes 1 when the store id equals the one saved from the previous login and 0
                // otherwise.
                Window LoginLoadingView = new LoginLoadingView(lastLoginStoreID == LoginStoreInfo.id.ToString() ? 1 : 0);
                LoginLoadingView.ShowInTaskbar = false;
                LoginLoadingView.Show();
            }
            else
            {
                Window MainWindow = new MainWindow();
                MainWindow.Show();
            }


            // Called last, after the next window has been shown, so closing the login window
            // leaves a window open.
            _closeAction.Invoke();

        }

        /// <summary>
        /// Replaces any SystemParam that LoginAfter filled with a new one, sets the store and user
        /// again, lets ParamBusiness load parameters for them, sets the payment platform, and sets
        /// the online flag last.
        /// </summary>
        private void InitParameter(bool IsOnlie)
        {
            Log4NetService.NotesToFile("登录验证成功");
            CommBusiness.systemParam = new Models.ClientModels.SystemParam();
            CommBusiness.systemParam.StoreInfo = LoginStoreInfo;
            CommBusiness.systemParam.SysUserModel = LoginUserInfo;

            IParamBusiness business = new ParamBusiness();
            business.InitParameter(LoginStoreInfo, LoginUserInfo);


            CommBusiness.SetPaymentPlat();
            CommBusiness.systemParam.IsOnline = IsOnlie; 
        }

        /// <summary>
        /// Checks the credentials against local data; on success ArrayData holds the store at index
        /// 0 and the user at index 1, and the method returns 1, while a failure shows the message
        /// and returns -1.
        /// </summary>
        private int OffLineLogin(string loginmethod)
        {
            BusinessResult result = OffLineLoginData(loginmethod);
            if (result.Success==false)
            {
                CMessageBox.Show(result.Message);
                return -1;
            }

            CommBusiness.systemParam = new Models.ClientModels.SystemParam();
            LoginStoreInfo = ((object[])result.ArrayData)[0] as Models.DBModels.sys_store;
            LoginUserInfo = ((object[])result.ArrayData)[1] as Models.DBModels.sys_user;

            CommBusiness.systemParam.StoreInfo = LoginStoreInfo;
            CommBusiness.systemParam.SysUserModel = LoginUserInfo;

            Log4NetService.NotesToFile("OffLineLogin断网登录，验证成功");

            return 1;
        }

        /// <summary>
        /// Picks the credential set by method name; any other name returns a failed result with an
        /// empty message.
        /// </summary>
        public BusinessResult OffLineLoginData(string loginmethod)
        {

            if (loginmethod == "CodeLogin")
            {
                return localLoginBusiness.OffLineLoginData(loginmethod, Account, Code, Password);
            }
            else if (loginmethod == "MobileLogin")
            {

                // The mobile path still passes Account, so the local lookup gets the account
                // together with the mobile credentials.
                return localLoginBusiness.OffLineLoginData(loginmethod, Account, Mobile, MobilePassword);
            }

            return new BusinessResult(false, "");

        }

        /// <summary>
        /// Turns a server reply into client state and returns 1 on success or a negative code that
        /// ActionLoginCommand checks; a reply that parses but is missing sid, spid, data, user,
        /// store, mach or parameters throws out of this method.
        /// </summary>
        public int LoginAfter(string ret)
        {
            if (string.IsNullOrWhiteSpace(ret))
            {
                return -2;
            }

            JObject obj = null;
            try
            {
                obj = (JObject)JsonConvert.DeserializeObject(ret);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("登录OnLineLogin时json解析异常:"+ex.ToString());
                return -2;
            }




            // When ClientSynBusiness rejects the reply, retmsg is shown and logged, and only a
            // retcode of exactly "-2" maps to -2; every other rejection returns -1.
            if (ClientSynBusiness.isSuccess(obj) == false)
            {
                CMessageBox.Show(obj["retmsg"].ToString());
                Log4NetService.NotesToFile("服务器返回异常:" + obj["retmsg"].ToString());
                JToken token = obj["retcode"];
                if( token!=null && "-2".Equals(token.ToString()))
                {
                    return -2;
                }
                else
                {
                    return -1;
                }
                
            }


            if (obj["retcode"] != null && obj["retcode"].ToString() == "0")
            {
                // int.Parse throws when sid or spid is absent or not numeric.
                int sid = int.Parse(obj["sid"].ToString());
                int spid = int.Parse(obj["spid"].ToString());
                // update local server time
                JToken requesttime = obj["requesttime"];
                // The server request time is kept for data sync, and the local clock is set from
                // it, formatted as yyyyMMddHHmmss, only when the update flag for this store is
                // "1".
                if (requesttime!=null)
                {
                    CommBusiness.RequestSynDataTime = requesttime.ToString();
                    if (CommBusiness.GetUpdateServerTimeFlag(sid) == "1")
                    {
                        SetLocalTimeBusiness.SetLocalTimeByStr(Convert.ToDateTime(requesttime).ToString("yyyyMMddHHmmss"));
                    }
                }
                JObject jObject = (JObject)obj["data"];

                // A missing or blank token leaves stoken empty rather than keeping an older value.
                if (jObject["token"]!=null && !string.IsNullOrWhiteSpace(jObject["token"].ToString()))
                {
                    CommBusiness.stoken = jObject["token"].ToString();
                }else
                {
                    CommBusiness.stoken = "";
                }


                if (obj["data"]!=null)
                {

                    LoginUserInfo = JsonConvert.DeserializeObject<Models.DBModels.sys_user>(jObject["user"].ToString());

                    if (CommBusiness.systemParam == null)
                    {
                        CommBusiness.systemParam = new Models.ClientModels.SystemParam();
                    }
                    // Copies the field set by the last reachability check; during a LogBack retry
                    // that is whatever value the earlier check left.
                    CommBusiness.systemParam.IsOnline = IsOnLine;
                    if (LoginUserInfo != null)
                    {
                        // save last login msg
                        paramList.Add(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_SHORT, string.IsNullOrWhiteSpace(LoginUserInfo.mobile) ? LoginUserInfo.code : LoginUserInfo.mobile, ""));
                        paramList.Add(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_USERID, LoginUserInfo.userid, ""));
                        paramList.Add(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_USERPWD, LoginUserInfo.pwd, ""));
                        CommBusiness.systemParam.SysUserModel = LoginUserInfo;
                    }

                    LoginStoreInfo = JsonConvert.DeserializeObject<Models.DBModels.sys_store>(jObject["store"].ToString());
                    if (LoginStoreInfo != null)
                    {
                        // The store id saved here is what the constructor reads back into
                        // lastLoginStoreID on the next start.
                        paramList.Add(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_STORE_ID, LoginStoreInfo.id.ToString(), ""));
                        paramList.Add(new t_bi_parameter(0, 0, Constants.LAST_LOGIN_PARENT_STORE_ID, LoginStoreInfo.spid.ToString(), ""));
                        CommBusiness.systemParam.StoreInfo = LoginStoreInfo;
                        CheckParameter.chescardflag = LoginStoreInfo.chescardflag;
                        // The store account is saved only when the mobile remember option is
                        // checked; the profession below is saved in every case.
                        if (MobileRememberPassword)
                        {
                            CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_Account, LoginStoreInfo.account);
                        }
                        CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_Professio, CommBusiness.systemParam.StoreInfo.trade);

                    }
                    // Read before the parameters so the same value can go to the parameter list
                    // and to CommBusiness.
                    string MachNo = obj["data"]["mach"]["code"].ToString();


                    CommBusiness.OperationMode = obj["data"]["parameters"]["OperationMode"].ToString();
                    // The role map is read as a flat string-to-string dictionary.
                    CommBusiness.roleinfos = JsonConvert.DeserializeObject<IDictionary<string, string>>(obj["data"]["rolemap"].ToString());
                    // tag whether HouseCleaning could execute
                    CommBusiness.HouseCleaningOperation = obj["data"]["parameters"]["HouseCleaningOperation"]?.ToString();

                    // Each optional parameter below overwrites its CommBusiness value only when
                    // the key is present, so a missing key keeps the value from an earlier login.
                    if (obj["data"]["parameters"]["OverStockPerSale"] != null)
                    {
                        CommBusiness.OverStockPerSale = obj["data"]["parameters"]["OverStockPerSale"]?.ToString();
                    }
                    if (obj["data"]["parameters"]["ProductPs"] != null)
                    {
                        CommBusiness.ProductPs = obj["data"]["parameters"]["ProductPs"]?.ToString();
                    }
                    if (obj["data"]["parameters"]["ServicePs"] != null)
                    {
                        CommBusiness.ServicePs = obj["data"]["parameters"]["ServicePs"]?.ToString();
                    }

                    if (obj["data"]["parameters"]["NoNeedPsOutCounter"] != null)
                    {
                        CommBusiness.pscounterid = obj["data"]["parameters"]["NoNeedPsOutCounter"]?.ToString();
                    }
                    if (obj["data"]["parameters"]["iot_productkey"] != null)
                    {
                        CommBusiness.iot_productkeyvalue= obj["data"]["parameters"]["iot_productkey"]?.ToString();
                    }


                    // 加入rabbit MQ服务器地址设置
                    paramList.Add(new t_bi_parameter(0, 0, Constants.RabbitMQServerIP, obj["data"]["rabbitaddress"]?.ToString(), ""));


                    // 终端号
                    paramList.Add(new t_bi_parameter(sid, sid, Constants.MACH_NO, MachNo, ""));

                    CommBusiness.MachNo = MachNo;

                    // 人脸识别云端参数,加入系统参数
                    if (obj["data"]["parameters"]["faceappid"] != null)
                    {
                        paramList.Add(new t_bi_parameter(sid, sid, "faceappid", obj["data"]["parameters"]["faceappid"].ToString(), Constants.SYS_PARAMETER));
                    }

                    if (obj["data"]["parameters"]["faceapikey"] != null)
                    {
                        paramList.Add(new t_bi_parameter(sid, sid, "faceapikey", obj["data"]["parameters"]["faceapikey"].ToString(), Constants.SYS_PARAMETER));
                    }
                    if (obj["data"]["parameters"]["facesecretkey"] != null)
                    {
                        paramList.Add(new t_bi_parameter(sid, sid, "facesecretkey", obj["data"]["parameters"]["facesecretkey"].ToString(), Constants.SYS_PARAMETER));
                    }
                    // 人脸识别到期时间
                    if (obj["data"]["parameters"]["faceenddate"] != null)
                    {
                        paramList.Add(new t_bi_parameter(sid, sid, "faceenddate", obj["data"]["parameters"]["faceenddate"].ToString(), Constants.SYS_PARAMETER));
                    }
                    // 停房不停数
                    if (obj["data"]["parameters"]["DingPauseNoFlag"] != null)
                    {
                        int n = 0;
                        // A value that is not a number leaves the flag at 0 because TryParse sets
                        // n to 0 on failure.
                        int.TryParse(obj["data"]["parameters"]["DingPauseNoFlag"].ToString(), out n);
                        CommBusiness.DingPauseNoFlag = n;
                    }
                    // Writes every entry collected so far in one call, before the lock and bill
                    // settings below are handled.
                    paramBusiness.UpdateParameter(paramList);
                    if (obj["data"]["parameters"]["HandKey"] != null)
                    {
                        try
                        {
                            // A value that does not convert sets HandKey to 0, which skips the
                            // lock setup in ActionLoginCommand.
                            CommBusiness.HandKey = Convert.ToInt32(obj["data"]["parameters"]["HandKey"].ToString());
                        }
                        catch
                        {
                            CommBusiness.HandKey = 0;
                        }
                    }
                    Log4NetService.NotesToFile(" CommBusiness.HandKey:" + CommBusiness.HandKey);

                    ParmSetValue(obj, jObject);

                    VerservicelistSetValue(obj, jObject);

                    // 账单Code问题，从服务器取,比本地大时，赋值
                    if (jObject["usebillno"] != null && !string.IsNullOrWhiteSpace(jObject["usebillno"].ToString()))
                    {
                        // Convert.ToInt32 throws when usebillno is not a number, and the exception
                        // leaves this method.
                        int iBillNo = Convert.ToInt32(jObject["usebillno"].ToString());
                        //获取本地最大主账单号
                        int iLocalBnillNoCounter = masterDBBusiness.GetMaxMasterBillNoCounter(sid);
                        if (iLocalBnillNoCounter > 0 && iLocalBnillNoCounter > iBillNo) //如果本地大,用本地
                        {
                            iBillNo = iLocalBnillNoCounter;
                        }

                        paramBusiness.UpdateParameter(new t_bi_parameter(sid, spid, Constants.BillNoCounter, iBillNo.ToString(), Constants.SYS_PARAMETER));
                    }

                    // update counter id for client and server
                    if (jObject["mach"]["counterid"] != null)
                    {
                        CommBusiness.counterid = jObject["mach"]["counterid"].ToString();
                    }
                }
            }
            else
            {
                // Reached when ClientSynBusiness accepted the reply but retcode is missing or not
                // "0"; no state is changed on this path.
                return -2;
            }

            return 1;
        }

        /// <summary>
        /// Copies optional settings from data.parameters and data.mach into CommBusiness and
        /// CheckParameter statics; when a key is absent its static keeps its previous value, and a
        /// value that fails int.Parse, decimal.Parse or Convert throws back through LoginAfter.
        /// </summary>
        private static void ParmSetValue(JObject obj, JObject data)
        {


         



            // 柜锁配置
            if (obj["data"]["parameters"]["HandLockBand"] != null)
            {
                // The lock strings below are passed unchanged, in this set, to
                // DelphiCallDll.InitLock in ActionLoginCommand.
                CommBusiness.HandLockBand = obj["data"]["parameters"]["HandLockBand"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockType"] != null)
            {
                CommBusiness.HandLockType = obj["data"]["parameters"]["HandLockType"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockPort"] != null)
            {
                CommBusiness.HandLockPort = obj["data"]["parameters"]["HandLockPort"].ToString();
            }
            if (obj["data"]["parameters"]["HandCardType"] != null)
            {
                CommBusiness.HandCardType = obj["data"]["parameters"]["HandCardType"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockTeBo"] != null)
            {
                CommBusiness.HandLockTeBo = obj["data"]["parameters"]["HandLockTeBo"].ToString();
            }
            if (obj["data"]["parameters"]["HandStoreFlag"] != null)
            {
                CommBusiness.HandStoreFlag = obj["data"]["parameters"]["HandStoreFlag"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockList"] != null)
            {
                CommBusiness.HandLockList = obj["data"]["parameters"]["HandLockList"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockParam1"] != null)
            {
                CommBusiness.HandLockParam1 = obj["data"]["parameters"]["HandLockParam1"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockParam2"] != null)
            {
                CommBusiness.HandLockParam2 = obj["data"]["parameters"]["HandLockParam2"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockParam3"] != null)
            {
                CommBusiness.HandLockParam3 = obj["data"]["parameters"]["HandLockParam3"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockParam4"] != null)
            {
                CommBusiness.HandLockParam4 = obj["data"]["parameters"]["HandLockParam4"].ToString();
            }
            if (obj["data"]["parameters"]["HandLockParam5"] != null)
            {
                CommBusiness.HandLockParam5 = obj["data"]["parameters"]["HandLockParam5"].ToString();
            }


            // Numeric settings are parsed only when the key is present and not blank.
            if (obj["data"]["parameters"]["dclockservicetid"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["dclockservicetid"].ToString()))
            {
                CommBusiness.dclockservicetid = int.Parse(obj["data"]["parameters"]["dclockservicetid"].ToString());
            }
            if (obj["data"]["parameters"]["pgnotid"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["pgnotid"].ToString()))
            {
                CommBusiness.pgnotid = int.Parse(obj["data"]["parameters"]["pgnotid"].ToString());
            }
            if (obj["data"]["parameters"]["addClockDefTime"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["addClockDefTime"].ToString()))
            {
                CommBusiness.addClockDefTime = decimal.Parse(obj["data"]["parameters"]["addClockDefTime"].ToString());
            }
            // data is the same object as obj["data"], so this reads the mach section through the
            // second argument.
            if (data["mach"]["getmallorder"] != null && !string.IsNullOrWhiteSpace(data["mach"]["getmallorder"].ToString()))
            {
                CommBusiness.getmallorder = int.Parse(data["mach"]["getmallorder"].ToString());
            }
            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["ClockUpInClockType"].ToString()))
            {
                CommBusiness.ClockUpInClockType = int.Parse(obj["data"]["parameters"]["ClockUpInClockType"].ToString());
            }

            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["ChangeTheTechnicianAfterClock"]?.ToString()))
            {
                CommBusiness.ChangeTheTechnicianAfterClock = int.Parse(obj["data"]["parameters"]["ChangeTheTechnicianAfterClock"].ToString());
            }


            // The same value is parsed twice and stored on both CommBusiness and CheckParameter.
            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["POSpcusercodeShow"]?.ToString()))
            {
                CommBusiness.POSpcusercodeShow = int.Parse(obj["data"]["parameters"]["POSpcusercodeShow"].ToString());
                CheckParameter.POSpcusercodeShow = int.Parse(obj["data"]["parameters"]["POSpcusercodeShow"].ToString());
            }
            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["CardOtherShare"]?.ToString()))
            {
                CommBusiness.CardOtherShare = int.Parse(obj["data"]["parameters"]["CardOtherShare"].ToString());
            }
            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["AddOtherShare"]?.ToString()))
            {
                CommBusiness.AddOtherShare = int.Parse(obj["data"]["parameters"]["AddOtherShare"].ToString());
            }
            if (obj["data"]["parameters"] != null && !string.IsNullOrWhiteSpace(obj["data"]["parameters"]["RenewOtherShare"]?.ToString()))
            {
                CommBusiness.RenewOtherShare = int.Parse(obj["data"]["parameters"]["RenewOtherShare"].ToString());
            }


            if (obj["data"]["mach"] != null && obj["data"]["mach"]["getallorder"] != null)
            {
                CommBusiness.getallorder = obj["data"]["mach"]["getallorder"].ToString();
            }

            // Convert.ToDateTime parses with the current culture.
            if (obj["data"]["startdate"] != null)
            {
                CommBusiness.startdate = Convert.ToDateTime(obj["data"]["startdate"].ToString());
            }

            if (obj["data"]["enddate"] != null)
            {
                CommBusiness.enddate = Convert.ToDateTime(obj["data"]["enddate"].ToString());

            }

            // The null check and the blank check both apply, so an empty string leaves PayAutoDown
            // unchanged.
            if (obj["data"]["parameters"]["PayAutoDown"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["PayAutoDown"]?.ToString()))
                {
                    CommBusiness.PayAutoDown = Convert.ToInt32(obj["data"]["parameters"]["PayAutoDown"].ToString());
                }
            }

            if (obj["data"]["parameters"]["refbillflag"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["refbillflag"]?.ToString()))
                {
                    CommBusiness.Refbillflag = Convert.ToInt32(obj["data"]["parameters"]["refbillflag"].ToString());
                }
            }

            if (obj["data"]["parameters"]["LClockSelectUser"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["LClockSelectUser"]?.ToString()))
                {
                    CommBusiness.LClockSelectUser = Convert.ToInt32(obj["data"]["parameters"]["LClockSelectUser"].ToString());
                }
            }
            if (obj["data"]["parameters"]["TwinroomsShowAmt"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["TwinroomsShowAmt"]?.ToString()))
                {
                    CommBusiness.TwinroomsShowAmt = Convert.ToInt32(obj["data"]["parameters"]["TwinroomsShowAmt"].ToString());
                    // Copied to CheckParameter as well.
                    CheckParameter.TwinroomsShowAmt = CommBusiness.TwinroomsShowAmt;
                }
            }

            if (obj["data"]["parameters"]["CombiningCardsShowAmt"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["CombiningCardsShowAmt"]?.ToString()))
                {
                    CommBusiness.CombiningCardsShowAmt = Convert.ToInt32(obj["data"]["parameters"]["CombiningCardsShowAmt"].ToString());
                }
            }


            if (obj["data"]["parameters"]["VipUseMobileFlag"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["VipUseMobileFlag"]?.ToString()))
                {
                    string VipUseMobileFlag = obj["data"]["parameters"]["VipUseMobileFlag"].ToString();
                    // True only for the exact string "1"; for example "0" or "yes" give false.
                    CommBusiness.IsMemberMobileMustBeFilled = VipUseMobileFlag != null && !string.IsNullOrWhiteSpace(VipUseMobileFlag?.ToString()) && VipUseMobileFlag.Equals("1");
                }
            }

            // 建立4D灯控设置 "G4DING":"是否开启灯控：0：不开启；1：开启"
            if (obj["data"]["parameters"]["G4DING"] != null)
            {
                if (!string.IsNullOrWhiteSpace(obj["data"]["parameters"]["G4DING"]?.ToString()))
                {
                    CommBusiness.G4DING = obj["data"]["parameters"]["G4DING"].ToString();
                    // Turning the feature on only adds a log line here; the value is stored for
                    // other code to read.
                    if (CommBusiness.G4DING == "1")
                    {
                        Log4NetService.NotesToFile("开启灯控G4DING...");
                    }
                }
            }
        }




        /// <summary>
        /// Reads data.verservicelist as a list of version-service records and sets the group-buy
        /// service status from the entry with verid 401; a missing, blank or empty list changes
        /// nothing, and when several entries have 401 the last one wins.
        /// </summary>
        private static void VerservicelistSetValue(JObject obj, JObject data)
        {
            if (data["verservicelist"] == null || string.IsNullOrWhiteSpace(data["verservicelist"].ToString()))
            {
                return;
            }

            List<sys_version_serviceDto> sys_version_serviceDtos = JsonConvert.DeserializeObject<List<sys_version_serviceDto>>(data["verservicelist"].ToString());
            if (sys_version_serviceDtos == null || sys_version_serviceDtos.Count<=0)
            {
                return;
            }

            foreach (sys_version_serviceDto dto in sys_version_serviceDtos)
            {
                //401	团购服务
                if (dto.verid==401)
                {
                    CommBusiness.TuanGou401Service = dto.status;
                }
            }
        }

        /// <summary>
        /// Called before the network check, so the remember choices are saved even if the login
        /// fails; unchecking a box writes only the "0" flag and leaves the saved credentials in
        /// configuration.
        /// </summary>
        private void UpdateRememberPassword()
        {
            if (RememberPassword)
            {
                CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_Account, Account);
                CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_Code, Code);
                CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_USERPWD, Password);
                CommBusiness.AccountSetConfig(Constants.RememberPassword, "1");
            }
            else
            {
                CommBusiness.AccountSetConfig(Constants.RememberPassword, "0");
            }
            if (MobileRememberPassword)
            {
                CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_Mobile, Mobile);
                CommBusiness.AccountSetConfig(Constants.LAST_LOGIN_MobilePwd, MobilePassword);
                CommBusiness.AccountSetConfig(Constants.MobileRememberPassword, "1");
            }
            else
            {
                CommBusiness.AccountSetConfig(Constants.MobileRememberPassword, "0");
            }
            // Saved in every case so the next start restores the same login tab.
            CommBusiness.AccountSetConfig(Constants.LoginOptions, LoginOptions.ToString());
        }


        /// <summary>
        /// Starts an STA background thread that runs the HTTP check and sets IsOnLine, then returns
        /// false at once when the local connection is down; otherwise it spins, without sleeping,
        /// until IsOnLine is true or TimeOutService, built with 10, reports a timeout.
        /// </summary>
        private bool CheckIsOnLine()
        {
            Thread thread = new Thread(() =>
            {
                Thread_CheckIsOnline();
            });
            thread.SetApartmentState(ApartmentState.STA);
            // As a background thread it does not keep the process alive if the application ends
            // while the HTTP check is running.
            thread.IsBackground = true;
            thread.Start();

            if (!CommBusiness.LocalConnectionStatus())
            {
                return false;
            }

            TimeOutService timeOutService = new TimeOutService(10);
            while (!timeOutService.isTimeOut())
            {
                if (IsOnLine)
                {
                    return true;
                }
            }
            return false;
        }

        private void Thread_CheckIsOnline()
        {
            // Runs on the thread started by CheckIsOnLine; the result reaches the polling loop
            // only through this field.
            IsOnLine = ClientSynBusiness.IsHttpOnline();
        }



        /// <summary>
        /// Bound to ExitCommand; it forwards to Exit.
        /// </summary>
        public void ActionExitCommand()
        {
            Exit();
        }

        public void Exit()
        {
            //退出应用程序
            try
            {
                // The work is queued on the UI dispatcher, so Exit returns before shutdown starts,
                // and exceptions raised inside the queued action are not caught by this try.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // 如果进程未自动退出，则主动杀掉
                    Environment.Exit(Environment.ExitCode);
                    Process[] processes = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName);
                    if (processes.Length > 0)
                    {
                        foreach (Process process in processes)
                        {
                            if (!process.HasExited)
                            {
                                process.Kill();
                            }
                        }
                    }
                }));
            }
            catch (Exception ex)
            {

                // Only logs failures from queuing the action itself.
                Log4NetService.NotesToFile("Program.Exit异常:" + ex.ToString());
            }
        }
    }
}
