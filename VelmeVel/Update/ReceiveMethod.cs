/*
 * Routes pushed JSON messages to local work according to their "retcode" value. ReceiveData reads
 * the envelope and switches on that code. Some branches write parameters through the shared
 * business objects. Others delete local tables, play reminder voices or print tickets. The rest
 * invoke whichever MsgBusiness callbacks the UI has registered. Most results are stored as rows of
 * t_bi_parameter, and the helper methods catch and log write failures instead of rethrowing.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace VelmeVel.Update
{
    public static class ReceiveMethod
    {

        //指定程序升级
        private static string Queue2Key = "save.yzm.";

        /// <summary>
        /// Business objects are created once, when the class is first used, and every static method
        /// shares them. None of these fields is reassigned later in this class.
        /// </summary>
        private static IParamBusiness paramBusiness = new ParamBusiness();
        /// <summary>
        /// Used only by UpdateData to fetch table pages from the server.
        /// </summary>
        private static IUpdateDataBusiness downloadBusiness = new UpdateDataBusiness();
        private static IPrnModelBusiness prnModelBusiness = new PrnModelBusiness();
        private static IApiOrderBusiness apiOrderBusiness = new ApiOrderBusiness();
        private static IMemberBusiness memberBusiness = new MemberBusiness();

        /// <summary>
        /// 是否开启规则更新指定规则
        /// </summary>
        public static bool bCtrlAdvertImage = false;

        /// <summary>
        /// 广告图片 单次/连续更新 val  true 单次传图 false 连续   
        /// </summary>
        private static bool incrementUpdate = true;

        /// <summary>
        /// The message must carry "retcode", "responsetime" and "data". Each is read with ToString
        /// before the switch, so a missing key makes the indexer return null and the call throws.
        /// vertype and routingKey are accepted but not read. A retcode that no case matches is only
        /// logged.
        /// </summary>
        public static void ReceiveData(int vertype, JObject obj, string routingKey = "")
        {
            // retcode is compared as a string, so "01" does not match case "1".
            string retcode = obj["retcode"].ToString();
            string retmsg = obj["responsetime"].ToString();

            string data = obj["data"].ToString();
            // Every message except retcode "1" is written to the log in full before dispatch.
            if (retcode != "1")
            {
                Log4NetService.NotesToFile("收到推送消息，编号：" + retcode.ToString() + " ；内容：" + obj.ToString());
            }
            
            switch (retcode)
            {
                // Code "1" stores a non-blank "data" value as the receive time. A non-blank
                // "otherdata" value is stored under the server status flag. Either part may be
                // absent on its own.
                case "1":
                    #region 信息更新
                    if (obj["data"] != null && !string.IsNullOrWhiteSpace(obj["data"].ToString()))
                    {
                        UpdateReceiveTime(obj["data"].ToString());
                    }

                    //如果有其他数据则更新
                    if (obj["otherdata"] != null && !string.IsNullOrWhiteSpace(obj["otherdata"].ToString()))
                    {
                        UpdateRabbitDataFlag(Constants.RabbitServerStatusFlag, obj["otherdata"].ToString());
                    }

                    #endregion
                    break;
                // Code "6" hands the whole envelope to DeleteData, which reads the delete type
                // from "retmsg" rather than from "data".
                case "6":
                    DeleteData(obj);//清除数据
                    break;
                // Refreshes room status and then the user list, each only when a handler is
                // registered. The message body is not read.
                case "667":
                    #region 更新房间部分状态(每次数据有更新，除订单)
                    Log4NetService.NotesToFile("更新技师状态");
                    if (MsgBusiness.UpdateRoomAboutStatusAction != null)
                    {
                        MsgBusiness.UpdateRoomAboutStatusAction.Invoke();
                    }

                    if (MsgBusiness.UpdateUserListAction != null)
                    {
                        MsgBusiness.UpdateUserListAction.Invoke();
                    }
                    #endregion
                    break;
                // Unlike the helper methods below, this write uses the current SID and SPID rather
                // than 0. The raw "data" string is stored as the last request time.
                case "671":
                    #region 更新请求增量数据的时间
                    paramBusiness.UpdateParameter(new t_bi_parameter(CommBusiness.SID, CommBusiness.SPID,
                        Constants.LAST_REQUEST_TIME, data, Constants.SYS_PARAMETER));

                    if (MsgBusiness.UpdateUserListAction != null)
                    {
                        MsgBusiness.UpdateUserListAction.Invoke();
                    }
                    #endregion
                    break;
                // Status 3 goes to the return-clock handler. Every other status, including 1 and
                // 2, goes to the general project-status handler, never to both.
                case "670":
                    #region 有订单状态更新(原代码写在了 675)
                    var upStatus = JsonConvert.DeserializeObject<UpdateProjectStatusDto>(obj["data"].ToString());

                    if (upStatus.status == 3)
                    {
                        //回钟通知
                        if (MsgBusiness.ReturnClockAction != null)
                        {
                            MsgBusiness.ReturnClockAction.Invoke(upStatus);
                        }
                    }
                    else
                    {
                        if (MsgBusiness.UpdateProJectStatusAction != null)
                        {
                            MsgBusiness.UpdateProJectStatusAction.Invoke(upStatus);
                        }
                    }


                    #endregion

                    break;
                // The "data" object is deserialized as an AddClockDto and passed on unchanged.
                case "675":
                    #region  增加钟信息 -客户流失记录
                    var clock = JsonConvert.DeserializeObject<AddClockDto>(obj["data"].ToString());

                    if (MsgBusiness.AddClockAction != null)
                    {
                        MsgBusiness.AddClockAction.Invoke(clock);
                    }

                    #endregion
                    break;
                case "676":
                    #region 增加商品
                    var product = JsonConvert.DeserializeObject<AddProductDto>(obj["data"].ToString());

                    if (MsgBusiness.AddProdctAction != null)
                    {
                        MsgBusiness.AddProdctAction.Invoke(product);
                    }

                    #endregion
                    break;
                // The service reminder voice plays only when an AddServiceAction handler exists
                // and the stored WhetherToRemindFlag parameter equals "1".
                case "677":
                    #region 增加服务
                    var service = JsonConvert.DeserializeObject<AddServiceDto>(obj["data"].ToString());

                    if (MsgBusiness.AddServiceAction != null)
                    {
                        MsgBusiness.AddServiceAction.Invoke(service);

                        if (paramBusiness.GetParameter("WhetherToRemindFlag") == "1")  //没有启用无线APP时，启用服务提示
                        {
                            PlayVoice.ServiceBroadcasting();
                        }
                    }

                    // Runs whether or not a service handler was registered, so the notification
                    // count is refreshed for every code 677.
                    if (MsgBusiness.UpdateMsgCount != null)   //刷新通知按钮值
                    {
                        MsgBusiness.UpdateMsgCount.Invoke();
                    }

                    #endregion
                    break;
                case "678":
                    #region 收银端-->结账订台单
                    var mainData = JsonConvert.DeserializeObject<UpdateProjectDto>(obj["data"].ToString());
                    if (MsgBusiness.UpdateProjectAction != null)
                    {
                        MsgBusiness.UpdateProjectAction.Invoke(mainData);
                    }
                    #endregion
                    break;
                // The status picks the voice and its switch. Status 1 uses the clock-in switch and
                // wav, status 2 uses the clock-out switch and wav. Any other status leaves
                // playFlag false, so nothing plays.
                case "685":
                    #region 收银端-->项目下单
                    var upserStatus = JsonConvert.DeserializeObject<UpdateProjectStatusDto>(obj["data"].ToString());
                    bool playFlag = false; //是否播入钟/回钟
                    PlayVoice.VoiceWavFileEnum fileEnum = PlayVoice.VoiceWavFileEnum.项目入钟提醒;
                    if (upserStatus.status == 1)
                    {
                        var playFlagStr = CommBusiness.systemParam.IsEnableClockUpRemindVoice;
                        playFlag = !string.IsNullOrWhiteSpace(playFlagStr) && playFlagStr.Equals("1");  //项目入钟提示开关
                    }
                    else if (upserStatus.status == 2)
                    {
                        var playFlagStr = CommBusiness.systemParam.IsEnableLowerBellRemindVoice;
                        playFlag = !string.IsNullOrWhiteSpace(playFlagStr) && playFlagStr.Equals("1");//项目回钟提示开关
                        fileEnum = PlayVoice.VoiceWavFileEnum.回钟提示;
                    }

                    if (playFlag)
                    {
                        int playVoiceCount;
                        // If PlayVoiceCount is "3" the voice plays 3 times. If it is empty or
                        // "abc", TryParse fails and the count falls back to 1, not to the 0 that
                        // TryParse leaves in the variable.
                        playVoiceCount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playVoiceCount) ? playVoiceCount : 1;//播报次数
                        PlayVoice.PlayReminderVoice(fileEnum, "", "", upserStatus.tname, "", playVoiceCount, "");
                    }
                    #endregion
                    break;
                // Reads data.projectlist only when the subscribe reminder is switched on. It then
                // plays one room reminder per project item, each repeated playVoiceCount times.
                // Two items with a count of 2 give four playbacks.
                case "686":
                    #region 无线订台
                    var playFlagStr7 = CommBusiness.systemParam.IsEnableSubscribeRemindVoice;
                    if (!string.IsNullOrWhiteSpace(playFlagStr7) && playFlagStr7.Equals("1"))  //无线订台启用提示
                    {
                        var data7 = JsonConvert.DeserializeObject<List<t_about_detailDto>>(obj["data"]["projectlist"].ToString());
                        int playVoiceCount;
                        playVoiceCount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playVoiceCount) ? playVoiceCount : 1;//播报次数
                        foreach (var item in data7)
                        {
                            PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.房间提示, item.roomname, item.headcardno, item.tname, "", playVoiceCount, "");
                        }
                    }
                    #endregion
                    break;
                // Plays the order-goods wav once the switch equals "1". The extra argument 100 is
                // passed through as given.
                case "695":
                    #region 日结订水
                    var playFlagStr6 = CommBusiness.systemParam.IsEnableOrderGoodsRemindVoice;
                    if (!string.IsNullOrWhiteSpace(playFlagStr6) && playFlagStr6.Equals("1"))  //日结订水启用提示
                    {
                        int playVoiceCount;
                        playVoiceCount = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out playVoiceCount) ? playVoiceCount : 1;//播报次数
                        PlayVoice.PlayWavFile(PlayVoice.VoiceWavFileEnum.日结订水, playVoiceCount, 100);                        
                    }
                    #endregion
                    
                    break;
                // Codes 687 and 688 share one branch. Both refresh room info and then user info,
                // passing an empty string as the room payload.
                case "687":
                case "688":
                    #region 项目开启/结束
                    Log4NetService.NotesToFile("收到更新房间消息");
                    if (MsgBusiness.UpdateRoomInfoAction != null)
                    {
                        MsgBusiness.UpdateRoomInfoAction.Invoke("");
                    }
                    if (MsgBusiness.UpdateUserInfoAction != null)
                    {
                        MsgBusiness.UpdateUserInfoAction.Invoke("");
                    }
                    #endregion
                    break;
                case "689":
                    #region 收到请假消息
                    Log4NetService.NotesToFile("收到更新请假消息");

                    if (MsgBusiness.UpdateUserListAction != null)
                    {
                        MsgBusiness.UpdateUserListAction.Invoke();
                    }
                    #endregion
                    break;
                // Refreshes rooms, the notification count and users in that order, each only if
                // its handler is set.
                case "800":
                    #region 收到开关灯消息
                    if (MsgBusiness.UpdateRoomInfoAction != null)
                    {
                        MsgBusiness.UpdateRoomInfoAction.Invoke("");
                    }
                    if (MsgBusiness.UpdateMsgCount != null)
                    {
                        MsgBusiness.UpdateMsgCount.Invoke();
                    }
                    if (MsgBusiness.UpdateUserInfoAction != null)
                    {
                        MsgBusiness.UpdateUserInfoAction.Invoke("");
                    }
                    #endregion
                    break;
                // The raw "data" string is passed to the room handler without a null check. Any
                // exception from the invoke, including a null handler, is caught and logged. The
                // message is logged afterwards either way.
                case "802":
                    #region  收银端-->开灯
                    string kdRoomInfoPStr = obj["data"].ToString();

                    if (!string.IsNullOrWhiteSpace(kdRoomInfoPStr))
                    {
                        try
                        {
                            MsgBusiness.UpdateRoomInfoAction.Invoke(kdRoomInfoPStr);
                        }
                        catch (Exception ex)
                        {
                            Log4NetService.NotesToFile("转换为开关灯推送信息异常:" + ex.Message);
                        }
                    }
                    Log4NetService.NotesToFile("收到开灯推送信息:" + kdRoomInfoPStr);
                    #endregion
                    break;
                // Runs only when getmallorder is 1. "data" holds the order id, which is used to
                // fetch the full order.
                case "458":
                    #region 会员小程序销售推送
                    if (CommBusiness.getmallorder == 1)
                    {
                        Log4NetService.NotesToFile("收到会员端打印订单ID:" + obj["data"].ToString());
                        //获取订单
                        BusinessResult result = apiOrderBusiness.GetOderDetails(obj["data"].ToString());
                        t_sale_masterDto orderinfo = null;

                        if (result.Success)
                        {
                            orderinfo = result.Data as t_sale_masterDto;
                        }

                        // A failed lookup or a result of another type leaves orderinfo null. In
                        // that case the method returns, which skips printing and the amount
                        // broadcast.
                        if (orderinfo == null)
                        {
                            return;
                        }
                        // With automatic printing on, the ticket is printed sysPrnParam.PrnNums
                        // times. Each call carries PrnTicketNums = 1, so a PrnNums of 2 gives two
                        // separate print calls.
                        if (CommBusiness.GetAutomaticPrintingflag() == "1")
                        {
                            PrnSendModelDto selitem = new PrnSendModelDto();
                            selitem.PrnTicketNums = 1;
                            selitem.TicketRePrint = false;
                            // Starts as an empty dto so the print call always gets a non-null
                            // member object, even when the order has no vipid.
                            t_vip_infoDto vipinfo = new t_vip_infoDto();
                            if (!string.IsNullOrWhiteSpace(orderinfo.vipid))
                            {
                                vipinfo = memberBusiness.QueryPrnVIPByID(orderinfo.vipid);
                            }

                            for (int i = 0; i < CommBusiness.sysPrnParam.PrnNums; i++)
                            {
                                prnModelBusiness.PrnTickInfoThread(orderinfo, null, vipinfo, CommBusiness.sysPrnParam, selitem);
                            }
                        }
                        else
                        {
                            Log4NetService.NotesToFile("打印会员订单出错" + result.Message);
                        }

                        // The amount broadcast depends only on its own flag, so it can play
                        // whether or not the ticket was printed.
                        if (CommBusiness.GetVoiceBroadcastingflag() == "1")
                        {
                            PlayVoice.OnlinePlaySoundWithMoney(orderinfo.amt);
                        }
                    }
                    #endregion
                    break;
                // Codes 690 and 691 share one handler and differ only in isretrun, false for a new
                // kitchen ticket and true for a returned item.
                case "690":
                    #region 商品厨打
                    var setPrintListDtotj = JsonConvert.DeserializeObject<SetProductListDto>(obj["data"].ToString());
                    setPrintListDtotj.isretrun = false;
                    if (MsgBusiness.KitchenPrintTickInfoAction != null)
                    {
                        MsgBusiness.KitchenPrintTickInfoAction.Invoke(setPrintListDtotj);
                    }
                    #endregion
                    break;
                case "691":
                    #region 商品厨打退菜撤销

                    var setPrintListDtotjt = JsonConvert.DeserializeObject<SetProductListDto>(obj["data"].ToString());
                    setPrintListDtotjt.isretrun = true;
                    if (MsgBusiness.KitchenPrintTickInfoAction != null)
                    {
                        MsgBusiness.KitchenPrintTickInfoAction.Invoke(setPrintListDtotjt);
                    }

                    #endregion
                    break;
                // Codes 692 and 693 mirror 690 and 691 for projects. isretrun again tells the
                // project kitchen handler whether this is a cancellation.
                case "692":
                    #region 项目厨打
                    var setPrintListDtogz = JsonConvert.DeserializeObject<SetProjectListDto>(obj["data"].ToString());
                    setPrintListDtogz.isretrun = false;
                    if (MsgBusiness.KitchenPrintProjectTickInfoAction != null)
                    {
                        MsgBusiness.KitchenPrintProjectTickInfoAction.Invoke(setPrintListDtogz);
                    }
                    #endregion
                    break;
                case "693":
                    #region 项目厨打退项目撤销
                    var setPrintListDtogzt = JsonConvert.DeserializeObject<SetProjectListDto>(obj["data"].ToString());
                    setPrintListDtogzt.isretrun = true;
                    if (MsgBusiness.KitchenPrintProjectTickInfoAction != null)
                    {
                        MsgBusiness.KitchenPrintProjectTickInfoAction.Invoke(setPrintListDtogzt);
                    }
                    break;
                    #endregion
                // Code 5 starts the log upload. The optional "data.id" then reports completion to
                // the server.
                case "5"://日志文件处理
                    #region
                    UpLoadLogFile(obj);
                    #endregion
                    break;

            }

        }

        #region 更新db文件

        /// <summary>
        /// 更新指定的数据表
        /// </summary>
        /// <param name="tablename"></param>
        private static void UpdateData<T>(string tablename)
        {
            int pageIndex = 0;
            bool IsDown = true;
            bool isadd = false;
            List<T> mainDtos = new List<T>();
            do
            {
                pageIndex++;
                var list = downloadBusiness.CheckTableDown<T>(incrementUpdate, tablename, pageIndex);
                // A null page stops the loop and clears isadd. In full mode, rows already gathered
                // from earlier pages are then not written.
                if (list == null)
                {
                    IsDown = false;
                    isadd = false;
                }
                else
                {
                    IsDown = list.Count >= 5000;
                    if (!incrementUpdate)
                    {
                        isadd = true;
                        mainDtos.AddRange(list);
                    }
                    else
                    {
                        DbHelper.DbContext.From<T>().BatchUpdateList(list, CommBusiness.SID, CommBusiness.SPID);
                    }
                }
            } while (IsDown);
            // The non-short-circuit & gives the same result as && here, because both operands are
            // plain bools.
            if (!incrementUpdate & isadd)
            {
                DbHelper.DbContext.From<T>().BatchUpdateList(mainDtos, CommBusiness.SID, CommBusiness.SPID);
            }
        }



        #endregion

        /// <summary>
        /// 更新rabbit请求时间
        /// </summary>
        /// <param name="date"></param>
        private static void UpdateReceiveTime(string date)
        {
            CommBusiness.RequestSynDataTime = date;
            t_bi_parameter para = new t_bi_parameter();
            para.sid = 0;
            para.spid = 0;
            para.code = "RabbitReceiveDate";
            para.value = date;
            para.createtime = CommBusiness.GetNow();
            para.updatetime = CommBusiness.GetNow();

            try
            {
                paramBusiness.UpdateParameter(para);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("Rabbit UpdateReceiveTime异常:" + ex.Message);
            }

        }
        /// <summary>
        /// 更新变更标识
        /// （收到更新包，已经将pc的数据更新完成 修改标识）
        /// </summary>
        public static void UpdateRabbitFlag()
        {
            t_bi_parameter para = new t_bi_parameter();
            para.sid = 0;
            para.spid = 0;
            para.code = "RabbitUpdateFlag";
            para.value = "1";
            para.createtime = CommBusiness.GetNow();
            para.updatetime = CommBusiness.GetNow();

            try
            {
                paramBusiness.UpdateParameter(para);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("Rabbit UpdateRabbitFlag异常:" + ex.Message);
            }

        }

        /// <summary>
        /// Can run before the main program has loaded its settings. In that case it builds a
        /// minimal SystemParam holding only the store account and sets MachNo, both taken from
        /// UpdateProgram. The later upload code may need these values.
        /// </summary>
        public static void UpLoadLogFile(JObject obj)
        {
            if (CommBusiness.systemParam == null)
            {
                CommBusiness.systemParam = new SystemParam();
                //给用户编号赋值
                CommBusiness.systemParam.StoreInfo = new sys_store();
                CommBusiness.systemParam.StoreInfo.account = UpdateProgram.Account;
                CommBusiness.MachNo = UpdateProgram.MachNo;
            }

            IUpLogBusiness upLogBusiness = new UpLogBusiness();
            //上传错误日志到服务器
            upLogBusiness.UpLoadDBLogALL();

            if (obj["data"] != null && !string.IsNullOrWhiteSpace(obj["data"].ToString()))
            {
                // This cast assumes "data" is a JSON object. A plain string value here would make
                // the cast throw.
                JObject upLogObj = (JObject)obj["data"];

                if (upLogObj["id"] != null && !string.IsNullOrWhiteSpace(upLogObj["id"].ToString()))
                {
                    ClientSynBusiness.UpdateServerUpLoadFlag(upLogObj["id"].ToString());
                }
            }
        }

        /// <summary>
        /// 更改无线更新状态
        /// </summary>
        public static void UpdateRabbitDataFlag(string code, string value = "1")
        {
            t_bi_parameter para = new t_bi_parameter();
            para.sid = 0;
            para.spid = 0;
            para.code = code;
            para.value = value;
            para.createtime = CommBusiness.GetNow();
            para.updatetime = CommBusiness.GetNow();

            try
            {
                paramBusiness.UpdateParameter(para);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("Rabbit UpdateRabbitDataFlag异常:" + ex.Message);
            }

        }

        /// <summary>
        /// pc端删除数据
        /// </summary>
        public static void DeleteData(JObject obj)
        {
            string deleteType = "";

            if (obj["retmsg"] != null && !string.IsNullOrWhiteSpace(obj["retmsg"].ToString()))
            {
                deleteType = obj["retmsg"].ToString();
            }

            if (deleteType == "1")
            {
                // The delete-all flag is recorded before the delete runs, so it stays set even if
                // the SQL later affects no rows.
                UpdateRabbitDataFlag(Constants.RabbitDelALLDataFlag);
                Log4NetService.NotesToFile("Rabbit 收到 全部清除 通知");

                // All statements go in one batch. Product types, products and members are deleted
                // for every store. The other tables are limited to the current SID, which is
                // formatted straight into the text.
                string sql = string.Format("delete from t_bi_project_type where sid={0};", CommBusiness.SID) +
string.Format("delete from t_project_info where sid={0};", CommBusiness.SID) +
string.Format("delete from t_service_info where sid={0};", CommBusiness.SID) +
"delete from t_bi_type ;" +
"delete from t_bi_product;" +
"delete from t_vip_info;" +//会员
string.Format("delete from t_vip_money_detail_pc where sid={0};", CommBusiness.SID) +

string.Format("delete from t_sale_bed where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_handcard where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_obvinor where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_obvinor_detail where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_master where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_payway where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_product where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_project where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_room where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_service where sid={0};", CommBusiness.SID) +
string.Format("delete from t_sale_login where sid={0};", CommBusiness.SID);




                // Success is judged by the total rows affected. If every table is already empty
                // the count is 0, the failure message is logged and ClearData is not invoked.
                if (DbHelper.DbContext.Execute(sql) > 0)
                {
                    Log4NetService.NotesToFile("清除所有数据成功");

                    if (MsgBusiness.ClearData != null)
                    {
                        MsgBusiness.ClearData.Invoke();
                    }
                }
                else
                {
                    Log4NetService.NotesToFile("清除所有数据失败");
                }
            }

            if (deleteType == "2" && obj["data"] != null && !string.IsNullOrWhiteSpace(obj["data"].ToString()))
            {
                JObject dataObj = (JObject)obj["data"];
                // "group" is read as text and parsed again, so it may arrive either as a nested
                // object or as a JSON string. The result must be an object holding every key read
                // below (202, 215, 204, 206, 207, 208, 212, 102), because a missing key makes
                // ToString throw.
                JObject groupObj = (JObject)JsonConvert.DeserializeObject(dataObj["group"].ToString());

                // Keys 202 and 215 only refresh rooms and users through their callbacks. They
                // delete nothing.
                if (groupObj["202"].ToString() == "1" && MsgBusiness.UpdateRoomInfo != null)
                {
                    MsgBusiness.UpdateRoomInfo.Invoke();
                }
                if (groupObj["215"].ToString() == "1" && MsgBusiness.UpdateUserInfo != null)
                {
                    MsgBusiness.UpdateUserInfo.Invoke();
                }

                //项目信息
                if (groupObj["204"].ToString() == "1")
                {
                    // Project types are removed before project info, both for the current SID
                    // only.
                    DbHelper.DbContext.From<t_bi_project_type>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_project_info>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 清除项目信息 通知");
                }

                //服务信息
                if (groupObj["206"].ToString() == "1")
                {
                    DbHelper.DbContext.From<t_service_info>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 清除服务信息 通知");
                }

                //商品分类
                if (groupObj["207"].ToString() == "1")
                {
                    // Product types and products (207, 208) are deleted with no SID filter, which
                    // matches the full clear above.
                    DbHelper.DbContext.From<t_bi_type>().Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 清除商品分类 通知");
                }

                //商品信息
                if (groupObj["208"].ToString() == "1")
                {
                    DbHelper.DbContext.From<t_bi_product>().Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 清除商品信息 通知");
                }

                //会员信息
                if (groupObj["212"].ToString() == "1")
                {
                    // Member balance details are deleted before member records, both for the
                    // current SID.
                    DbHelper.DbContext.From<t_vip_money_detail_pc>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_vip_info>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 清除会员信息 通知");
                }

                //营业数据
                if (groupObj["102"].ToString() == "1")
                {
                    DbHelper.DbContext.From<t_sale_bed>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_handcard>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_obvinor>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_obvinor_detail>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_master>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_payway>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_product>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_project>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_room>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_service>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    DbHelper.DbContext.From<t_sale_login>().Where(i => i.sid == CommBusiness.SID, true).Delete();
                    Log4NetService.NotesToFile("Rabbit 收到 营业分析报表数据清除 通知");

                    if (MsgBusiness.ClearData != null)
                    {
                        MsgBusiness.ClearData.Invoke();
                    }
                }
            }
        }


    }
}
