/*
 * Checks whether member face recognition can run and drives it. Init builds the shared face helper
 * from the system parameters, and every other helper call reuses that static instance.
 * MemberFaceDetect runs Check, works out the store's face group ID, then shows a modal detection
 * window. It copies the window's member and pay flag into static state, which IsMemberPay reads
 * later. FaceVerify and IsMemberFaceRegisted call the helper directly and read its JSON replies
 * through the error_code and result fields.
 */
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.View.MemberManageFolder;
using ComBusinessLayer.BaseBusiness;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Drawing;
using System.Collections.Generic;
using DralaLio;
using System.Windows;

namespace VelmeVel.ViewModelHelper
{
    //刷脸服务
    public static class FaceService
    {
        /// <summary>  
        /// 刷脸助手（Init 创建的实例）
        /// </summary>  
        public static DralaLio.FaceHelper faceHelper;
        /// <summary>
        /// 刷脸助手：按会员刷脸的调用方式转给 Init 创建的实例
        /// </summary>
        public static class FaceHelper
        {
            /// <summary>
            /// Each wrapper forwards to the faceHelper instance, so Init must have created it
            /// before any of these are called.
            /// </summary>
            public static object Detect(byte[] imageData) { return faceHelper.Detect(imageData); }
            /// <summary>
            /// Search fixes the helper's last two arguments to null and 1, and UserAdd passes an
            /// empty string as its fourth argument.
            /// </summary>
            public static object Search(byte[] imageData, string groupIdList) { return faceHelper.Search(imageData, groupIdList, null, 1); }
            public static object UserAdd(byte[] imageData, string groupId, string userId) { return faceHelper.UserAdd(imageData, groupId, userId, ""); }
            public static object UserDelete(string groupId, string userId) { return faceHelper.UserDelete(groupId, userId); }
        }
        /// <summary>  
        /// 会员刷脸ID
        /// </summary>  
        public static string MemberFaceGroupID;
        //是否会员支付
        private static bool isMemberPay = false;
        /// <summary>
        /// 初始化
        /// </summary>
        public static void Init()
        {
            // Face support is set up only when the parameters are loaded and MemberFace is 1.
            // Otherwise faceHelper stays null, which Check later reports to the user.
            if (CommBusiness.systemParam != null && CommBusiness.systemParam.MemberFace == 1)
            {
                string appId = CommBusiness.systemParam.faceappid;
                string apiKey = CommBusiness.systemParam.faceapikey;
                string secretKey = CommBusiness.systemParam.facesecretkey;
                // All three credentials must be non-blank. A blank one leaves faceHelper unset and
                // writes no log entry.
                if (!string.IsNullOrWhiteSpace(appId) && !string.IsNullOrWhiteSpace(apiKey) && !string.IsNullOrWhiteSpace(secretKey))
                {
                    faceHelper = new DralaLio.FaceHelper(appId, apiKey, secretKey);
                    // The liveness and quality settings are passed to the helper's own Init
                    // straight after construction.
                    faceHelper.Init(CommBusiness.systemParam.MemberFaceLiveness, CommBusiness.systemParam.MemberFaceQuality);

                    Log4NetService.NotesToFile("初始化会员刷脸");
                }
            }
        }
        /// <summary>
        /// Returns 1 when face features can be used, or -1 after showing the first failing reason.
        /// The checks run in a fixed order: online, MemberFace enabled, credentials present, helper
        /// created, then expiry.
        /// </summary>
        public static int Check()
        {
            if (!CommBusiness.systemParam.IsOnline)
            {
                CMessageBox.Show(Constants.OfflineExecutionWaning, CMessageBoxIcon.Information);
                return -1;
            }

            if (CommBusiness.systemParam.MemberFace != 1)
            {
                CMessageBox.Show(Constants.OpenSettingMemberFaceWarning, CMessageBoxIcon.Information);
                return -1;
            }

            if (string.IsNullOrWhiteSpace(CommBusiness.systemParam.faceappid)
                 || string.IsNullOrWhiteSpace(CommBusiness.systemParam.faceapikey)
                 || string.IsNullOrWhiteSpace(CommBusiness.systemParam.facesecretkey))
            {
                CMessageBox.Show(Constants.FaceFuncOpenWarning, CMessageBoxIcon.Information);
                return -1;
            }

            if (faceHelper == null)
            {
                CMessageBox.Show("会员刷脸模块未启动，请检查相关参数并重启前台", CMessageBoxIcon.Information);
                return -1;
            }

            //检查百度接口是否过期
            DateTime faceenddate = CommBusiness.systemParam.faceenddate;
            // The expiry date is enforced only when the app ID equals Constants.DralaLioAppID. A
            // default date means no expiry. An end date of yesterday is rejected, while an end
            // date of today still passes.
            if (CommBusiness.systemParam.faceappid == Constants.DralaLioAppID)
            {
                if (faceenddate != default(DateTime) && faceenddate < DateTime.Now.Date)
                {
                    CMessageBox.Show(Constants.FaceIsInvalid, CMessageBoxIcon.Information);
                    return -1;
                }
            }

            return 1;
        }

        /// <summary>
        /// 获取会员刷脸组ID
        /// </summary>
        /// <returns></returns>
        public static string GetMemberFaceGroupID()
        {
            // Without store info the empty string is returned, and MemberFaceDetect treats that as
            // an unusable group.
            if (CommBusiness.systemParam.StoreInfo != null)
            {
                //会员刷脸组名称为"XXYLVIP+门店Id"
                return "XXYLVIP" + CommBusiness.systemParam.StoreInfo.spid;
            }
            return "";
        }

        /// <summary>
        /// Callback type handed to the detection window. It receives the detected member and
        /// returns an int.
        /// </summary>
        public delegate int DelegateMemberReadFastPayHander(t_vip_infoDto member);
        /// <summary> 
        /// 会员刷脸检测
        /// </summary>  
        public static t_vip_infoDto MemberFaceDetect(DelegateMemberReadFastPayHander _memberPay = null, Window ownerWin = null)
        {
            if (Check() < 0)
            {
                return null;
            }
            string groupId = GetMemberFaceGroupID();
            if (string.IsNullOrWhiteSpace(groupId))
            {
                //启用刷脸，但是没有上传门店，系统不能识别
                CMessageBox.Show(Constants.FaceGroupIDEmptyRestart, CMessageBoxIcon.Information);
                return null;
            }

            // The pay flag is reset before each detection, so a cancelled dialog leaves
            // IsMemberPay false instead of keeping a value from an earlier run.
            isMemberPay = false;
            MemberFaceDetect MemberFaceDetectWin = new MemberFaceDetect(groupId, _memberPay);
            MemberFaceDetectWin.Owner = ownerWin;
            bool?  boolResult = MemberFaceDetectWin.ShowDialog();
            // Only an explicit true dialog result yields a member; a false or null result returns
            // null.
            if (boolResult == true)
            {
                isMemberPay =MemberFaceDetectWin.isMemberPay;
                return MemberFaceDetectWin.Member;
            }
            return null;
        }

        public static bool FaceVerify(List<Bitmap> images) {
            
            // When MemberFaceVerify is not 1, verification is skipped and counts as passed.
            if (CommBusiness.systemParam.MemberFaceVerify != 1)
            {
                return true;
            }
            // Only the first two images are base64-encoded and sent. Fewer than two fails at once,
            // and any extra images are ignored.
            if (images.Count < 2)
            {
                return false;
            }
            string[] imageStrs = new string[2];
            for (int i = 0; i < imageStrs.Length; i++)
            {
                imageStrs[i] = Convert.ToBase64String(CommBusiness.Bitmap2Bytes(images[i]));
            }
            object objResult = faceHelper.Faceverify(imageStrs);
            if (objResult != null)
            {
                JObject jResult = (JObject)objResult;
                string errorStr = jResult["error_code"].ToString();
                if ("0" == errorStr)
                {
                    // similar stays 0 when face_list is missing or empty, which makes the final
                    // comparison fail.
                    float similar =0;//两图的分值
                    if(jResult["result"]["face_list"] != null)
                    {
                        JArray jdata = (JArray)jResult["result"]["face_list"];
                        if ( jdata != null && jdata.Count > 0)
                        {
                            if (jdata[0]["face_probability"] != null && !string.IsNullOrWhiteSpace(jdata[0]["face_probability"].ToString()))
                            {
                                similar = Convert.ToSingle(jdata[0]["face_probability"].ToString());
                            }
                        }
                    }
                    float faceLivenessNear = Convert.ToSingle(jResult["result"]["thresholds"]["frr_1e-3"].ToString());        //阈值1e-3 活体检测值满足frr_1e-3阈值条件
                    float faceLivenessFar = Convert.ToSingle(jResult["result"]["thresholds"]["frr_1e-4"].ToString());        //阈值1e-4 活体检测值满足frr_1e-4阈值条件

                      // Passing requires a face_liveness score at or above the frr_1e-4 threshold
                      // and a face_probability above 0.8. For example, liveness 0.9 against a
                      // threshold of 0.8 with probability 0.99 passes, while a probability of
                      // exactly 0.8 fails.
                      if (   jResult["result"]["face_liveness"] != null  && !string.IsNullOrWhiteSpace(jResult["result"]["face_liveness"].ToString()) && 
                          Convert.ToSingle(jResult["result"]["face_liveness"].ToString()) >= faceLivenessFar  
                          &&   similar > 0.8
                          )
                    {
                        return true;
                    }
                }
            }
            // Any null reply, non-zero error_code or failed threshold ends here as false.
            return false;
        }
   
        /// <summary>
        /// Returns the pay flag captured by the most recent MemberFaceDetect call that closed with
        /// a true result.
        /// </summary>
        public static bool IsMemberPay()    
        {
            return isMemberPay;
        }



        /// <summary>
        /// A user counts as registered only when error_code is 0 and user_list has at least one
        /// entry. Any other reply returns false.
        /// </summary>
        public static bool IsMemberFaceRegisted(string groupId, string userId)
        {
            object result = faceHelper.UserGet(groupId, userId);//查询用户
            JObject jResult = (JObject)result;
            if (jResult != null)
            {
                string errorStr = jResult["error_code"].ToString();
                if ("0" == errorStr && jResult["result"]["user_list"] != null)
                {
                    JArray jdata = (JArray)jResult["result"]["user_list"];
                    if (jdata != null && jdata.Count > 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
