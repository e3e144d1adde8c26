using AForge.Video.DirectShow;
using ComBusinessLayer.BaseBusiness;
using DralaLio.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Drawing;
using System.Windows;

namespace DralaLio
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑：人脸注册/搜索的摄像头窗口
    /// </summary>
    public partial class MainWindow : Window
    {
        private FaceHelper faceHelper;
        private FilterInfoCollection videoDevices;
        private string GroupID = "";
        private string UserID = "";
        /// <summary>
        /// true：人脸注册；false：人脸搜索
        /// </summary>
        private bool IsRegister = false;

        /// <summary>
        /// 注册或搜索到的会员ID
        /// </summary>
        public string ResultUserID = "";

        public MainWindow(string appId, string apiKey, string secretKey, string groupId, string userId, bool register)
        {
            InitializeComponent();
            this.faceHelper = new FaceHelper(appId, apiKey, secretKey);
            this.GroupID = groupId;
            this.UserID = userId;
            this.IsRegister = register;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                this.videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
                if (this.videoDevices.Count <= 0)
                {
                    this.txtTips.Text = "未检测到摄像头";
                    return;
                }
                this.videoSourcePlayer.VideoSource = new VideoCaptureDevice(this.videoDevices[0].MonikerString);
                this.videoSourcePlayer.Start();
            }
            catch (Exception ex)
            {
                this.txtTips.Text = "摄像头异常：" + ex.Message;
            }
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Bitmap frame = this.videoSourcePlayer.IsRunning ? this.videoSourcePlayer.GetCurrentVideoFrame() : null;
                if (frame == null)
                {
                    this.txtTips.Text = "未获取到摄像头画面";
                    return;
                }
                byte[] bytes = CommBusiness.Bitmap2Bytes(frame);
                frame.Dispose();
                if (bytes == null)
                {
                    return;
                }

                //检测人脸
                JObject detect = (JObject)faceHelper.Detect(bytes);
                if (detect == null)
                {
                    this.txtTips.Text = "人脸检测失败";
                    return;
                }
                if ("0" != detect["error_code"].ToString())
                {
                    ShowErrorTips(detect);
                    return;
                }
                FaceDetectInfo info = JsonConvert.DeserializeObject<FaceDetectInfo>(detect["result"].ToString());
                if (info == null || info.face_num <= 0)
                {
                    this.txtTips.Text = "图片中没有人脸";
                    return;
                }

                if (IsRegister)
                {
                    //注册人脸
                    JObject add = (JObject)faceHelper.UserAdd(bytes, GroupID, UserID, "");
                    if (add == null)
                    {
                        this.txtTips.Text = "人脸注册失败";
                        return;
                    }
                    if ("0" != add["error_code"].ToString())
                    {
                        ShowErrorTips(add);
                        return;
                    }
                    Log4NetService.NotesToFile("人脸注册成功:" + UserID);
                    this.ResultUserID = UserID;
                }
                else
                {
                    //搜索人脸，取得分最高的用户，分值须大于90
                    JObject search = (JObject)faceHelper.Search(bytes, GroupID, string.IsNullOrWhiteSpace(UserID) ? null : UserID, 1);
                    if (search == null)
                    {
                        this.txtTips.Text = "人脸搜索失败";
                        return;
                    }
                    if ("0" != search["error_code"].ToString())
                    {
                        ShowErrorTips(search);
                        return;
                    }
                    JArray user_list = (JArray)search["result"]["user_list"];
                    if (user_list == null || user_list.Count == 0 || (decimal)user_list[0]["score"] <= 90)
                    {
                        this.txtTips.Text = "未找到匹配的用户";
                        return;
                    }
                    this.ResultUserID = user_list[0]["user_id"].ToString();
                    Log4NetService.NotesToFile("人脸搜索成功:" + this.ResultUserID);
                }
                this.DialogResult = true;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("人脸识别异常：" + ex.ToString());
                this.txtTips.Text = "人脸识别异常：" + ex.Message;
            }
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (this.videoSourcePlayer != null && this.videoSourcePlayer.IsRunning)
            {
                this.videoSourcePlayer.SignalToStop();
                this.videoSourcePlayer.WaitForStop();
            }
        }

        private void ShowErrorTips(JObject obj)
        {
            this.txtTips.Text = FaceErrorMsg.Convert(obj["error_code"].ToString(), obj["error_msg"].ToString());
        }
    }
}
