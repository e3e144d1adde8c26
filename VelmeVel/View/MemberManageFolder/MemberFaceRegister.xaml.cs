/*
 * Runs a camera window that registers a member's face with a face service. The capture thread
 * calls videoSourcePlayer_NewFrame for each frame. It rotates the frame, draws guide corners and a
 * highlight around the last detected face, and collects up to two frames for a liveness check.
 * About every 500 ms it also hands a copy of a frame to Detect on the thread pool, which stores
 * the face location and its frame in shared fields and runs FindUser to show whether the face is
 * already known. Pressing OK runs Register, which checks the camera and liveness, refuses a face
 * already in the group, adds the face, and then SaveImg crops the stored frame around the face,
 * writes it to disk and uploads it.
 */
using AForge.Controls;
using AForge.Video.DirectShow;
using VelmeVel.CommControls.CMessageBox;
using DralaLio;
using DralaLio.Entity;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using GalaSoft.MvvmLight.Command;
using Models.DtoModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using StyleCommon.BaseControls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using FaceHelper = VelmeVel.ViewModelHelper.FaceService.FaceHelper;
using FaceService = VelmeVel.ViewModelHelper.FaceService;
using Point = System.Drawing.Point;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberFaceRegister.xaml 的交互逻辑
    /// </summary>
    public partial class MemberFaceRegister : BaseWindow
    {
        /// <summary>
        /// Position of the first face from the latest successful detection. Detect writes it on a
        /// pool thread, and the frame handler and the save methods read it. It stays null until a
        /// face is found.
        /// </summary>
        private FaceLocation location;
        private FilterInfoCollection videoDevices;
        /// <summary>
        /// Frame that produced location. Detect swaps it in with Interlocked.Exchange and disposes
        /// the frame it replaces; SaveImg takes it out and leaves null.
        /// </summary>
        private Bitmap currentImage;
        /// <summary>
        /// Rotation in degrees read from settings; only 0, 90, 180 and 270 change how frames are
        /// rotated and how the overlays are drawn.
        /// </summary>
        private int dAngle = 0;
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        private System.Drawing.Color penColor;
        private t_vip_infoDto Member;
        /// <summary>
        /// Gate for detection: the frame handler queues one Detect and clears it, and a background
        /// loop sets it back to true every 500 ms.
        /// </summary>
        private bool IsStart = true;
        /// <summary>
        /// Group id passed to the face service for both search and add.
        /// </summary>
        private string GroupID = "";
        /// <summary>
        /// Id under which the face is added; the second constructor sets it to the member's vipid.
        /// </summary>
        private string UserID = "";
        /// <summary>
        /// Frames captured while the face sits inside the guide limits, kept for the liveness
        /// check; the frame handler stops adding once two are held.
        /// </summary>
        private List<Bitmap> VerifyIamges=new List<Bitmap>(); 
        /// <summary>
        /// Set when the window closes; volatile so the background loop that resets IsStart sees the
        /// change and exits.
        /// </summary>
        private volatile bool IsClosed = false;

		#region WIN API

        /// <summary>
        /// Releases a GDI object such as the HBITMAP handle returned by Bitmap.GetHbitmap, which
        /// the garbage collector does not free.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        #endregion WIN API

        #region 命令
        /// <summary>
        /// Each read of this property builds a new RelayCommand that closes the window.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return new RelayCommand<object>((obj) => Closecommand(obj), false);
            }
        }
        /// <summary>
        /// Each read of this property builds a new RelayCommand that runs the registration through
        /// oKCommand.
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new RelayCommand<object>((obj) => oKCommand(obj), false);
            }
        }

        #endregion
        /// <summary>
        /// Leaves GroupID and UserID empty and Member null, and does not set DataContext.
        /// </summary>
        public MemberFaceRegister()
        {
            InitializeComponent();
            this.IFWinFull = false;
        }

        /// <summary>
        /// DataContext is the window itself so bindings can reach CloseCommand and OKCommand;
        /// member must not be null because its vipid is read at once.
        /// </summary>
        public MemberFaceRegister(string groupID, t_vip_infoDto member)
        {
            InitializeComponent();
            this.IFWinFull = false;
            this.DataContext = this;

            this.GroupID = groupID;
            this.UserID = member.vipid;
            this.penColor = System.Drawing.ColorTranslator.FromHtml("#00767a");

            this.Member = member;
        }

        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            #region  摄像头
            try
            {
                // Enumerates DirectShow video input devices; if this throws, videoDevices stays
                // null and the check below shows the warning.
                videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            }
            catch(Exception ex)
            {              
                ShowTips("摄像头异常：" + ex.Message);
            }

            if (this.videoDevices == null || this.videoDevices.Count <= 0)
            {
                ShowTips(Constants.VideoDevicesNullWarning);
            }

            try
            {
                // VideoIndex is one-based: 0 or less opens no camera, and a value of 2 selects
                // entry 1 both in the device list and in the capability list below.
                int idx = CommBusiness.systemParam.VideoIndex;
                if (idx > 0)
                {
                    VideoCaptureDevice videoCaptureDevice = new VideoCaptureDevice(videoDevices[idx - 1].MonikerString);

                    // The same index picks the resolution from the capability list; an index
                    // beyond either list throws and is reported by the catch below.
                    videoCaptureDevice.VideoResolution = videoCaptureDevice.VideoCapabilities[idx - 1];

                    this.videoSourcePlayer.NewFrame += new VideoSourcePlayer.NewFrameHandler(this.videoSourcePlayer_NewFrame);
                    this.videoSourcePlayer.VideoSource = videoCaptureDevice;
                    this.videoSourcePlayer.Start();

                    // A non-numeric RotatedAngle throws into the catch, but the player has already
                    // started by then and dAngle keeps its earlier value.
                    this.dAngle = int.Parse(CommBusiness.systemParam.RotatedAngle);

                    RotateSpec();
                }
            }
            catch (Exception ex)
            {
                ShowTips("摄像头异常：" + ex.Message);
            }
           
            #endregion

            // Re-arms IsStart every 500 ms until the window closes, so the frame handler queues at
            // most one Detect per tick instead of one per frame.
            ThreadPool.QueueUserWorkItem((p)=> {
                while (!this.IsClosed)
                {
                    this.IsStart = true;
                    Thread.Sleep(500);
                }
            });
            this.IsStart = true;
        }

        /// <summary>
        /// Detaches one subscription of the frame handler and attaches it again; after the single
        /// subscription made in BaseWindow_Loaded this still leaves exactly one, so each frame is
        /// handled once.
        /// </summary>
        public void RotateSpec()
        {
            this.videoSourcePlayer.NewFrame -= new VideoSourcePlayer.NewFrameHandler(this.videoSourcePlayer_NewFrame);
            this.videoSourcePlayer.NewFrame += new VideoSourcePlayer.NewFrameHandler(this.videoSourcePlayer_NewFrame);
        }

        /// <summary>
        /// Runs on the capture thread for every frame; the rotation and drawing below change the
        /// frame in place through the ref parameter.
        /// </summary>
        private void videoSourcePlayer_NewFrame(object sender, ref Bitmap image)
        {
            try
            {
                if (this.IsStart)
                {
                    this.IsStart = false;
                    // The clone is taken before the rotation below, so Detect reports face
                    // positions in unrotated coordinates; Detect owns the clone and disposes it
                    // unless it keeps it.
                    ThreadPool.QueueUserWorkItem(Detect, image.Clone());
                }

                #region 绘方形
                int right1 = 1;
                int right2 = 1;
                int left1 = 1;
                int left2 = 1;
                int top1 = 1;
                int top2 = 1;
                int buttom1 = 1;
                int buttom2 = 1;

                if (image != null)
                {
                    // Any angle other than 90, 180 or 270 leaves the frame unrotated.
                    var filpType = RotateFlipType.RotateNoneFlipNone;
                    if (this.dAngle == 0)
                    {
                        filpType = RotateFlipType.RotateNoneFlipNone;
                    }
                    else if (this.dAngle == 90)
                    {
                        filpType = RotateFlipType.Rotate90FlipNone;
                    }
                    else if (this.dAngle == 180)
                    {
                        filpType = RotateFlipType.Rotate180FlipNone;
                    }
                    else if (this.dAngle == 270)
                    {
                        filpType = RotateFlipType.Rotate270FlipNone;
                    }

                    image.RotateFlip(filpType);
                }

                // Pixel positions of the guide corners, chosen by the VideoDPI setting; any value
                // other than "720" and "1081" uses the last set.
                if (CommBusiness.systemParam.VideoDPI == "720")
                {
                    right1 = 135;
                    right2 = 180;
                    left1 = 435;
                    left2 = 480;
                    top1 = 65;
                    top2 = 110;
                    buttom1 = 350;
                    buttom2 = 305;
                }
                else if (CommBusiness.systemParam.VideoDPI == "1081")
                {
                    right1 = 620;
                    right2 = 710;
                    left1 = 1220;
                    left2 = 1310;
                    top1 = 250;
                    top2 = 340;
                    buttom1 = 820;
                    buttom2 = 730;
                }
                else
                {
                    right1 = 135;
                    right2 = 180;
                    left1 = 435;
                    left2 = 480;
                    top1 = 125;
                    top2 = 170;
                    buttom1 = 410;
                    buttom2 = 365;
                }

                // The highlight uses the location from an earlier detection, not from this frame,
                // and is skipped until Detect has found a face.
                if (this.location != null)
                {
                    try
                    {
                        int x = Convert.ToInt32(this.location.left);
                        int y = Convert.ToInt32(this.location.top);
                        int w = Convert.ToInt32(this.location.width);
                        int h = Convert.ToInt32(this.location.height);
                        int right = x + w;
                        int bottom = y + h;
                        int lowLimit = 100;
                        int highLimit = 0;
                        int buttomLowLimit = 100;
                        int buttomHiglimit = 0;

                        if (CommBusiness.systemParam.VideoDPI == "720")
                        {
                            lowLimit = 550;
                            highLimit = 65;
                            buttomLowLimit = 550;
                            buttomHiglimit = 65;
                        }
                        else if (CommBusiness.systemParam.VideoDPI == "1081")
                        {
                            lowLimit = left2 + 100;
                            highLimit = right1;
                            buttomLowLimit = buttom1 + 100;
                            buttomHiglimit = top1;
                        }
                        else
                        {
                            lowLimit = left2 + 100;
                            highLimit = right1;
                            buttomLowLimit = buttom1 + 100;
                            buttomHiglimit = top1;
                        }

                        // Only the bottom-right corner of the face is tested. With the last set of
                        // guide values, lowLimit is 480 + 100 = 580, highLimit 135, buttomLowLimit
                        // 410 + 100 = 510 and buttomHiglimit 125. A face at left 200, width 150,
                        // top 150 and height 200 has right and bottom both 350, so it passes.
                        if (right > highLimit && right < lowLimit && bottom > buttomHiglimit && bottom < buttomLowLimit)
                        {
                            if (CommBusiness.systemParam.MemberFaceVerify == 1)
                            {
                                // Liveness frames are taken only while the face is inside the
                                // limits; the first two such frames are kept, and the list is
                                // never emptied while the window is open.
                                if (VerifyIamges.Count<2)
                                {
                                    VerifyIamges.Add((Bitmap)image.Clone());
                                }
                            }

                            Graphics g = Graphics.FromImage(image);
                            Pen pen = new Pen(penColor, 3f);
                            // Alpha 60 makes the band translucent so the face stays visible
                            // beneath it.
                            Brush solidBrush = new SolidBrush(System.Drawing.Color.FromArgb(60, penColor));
                            // Only the value "1080" takes the second branch; "720", "1081" and
                            // every other value use the first set of offsets.
                            if (CommBusiness.systemParam.VideoDPI != "1080")
                            {
                                if (this.dAngle == 90)
                                {
                                    // At 90 degrees the face's x and y are swapped when drawing,
                                    // because detection ran on the unrotated clone while this
                                    // frame has been rotated.
                                    g.DrawLine(pen, new Point(y - 130, x - 25), new Point(y - 130, x + w + 25));
                                    g.FillRectangle(solidBrush, y - h - 210, x - 25, 118, w + 50);
                                }
                                else if (this.dAngle == 270)
                                {
                                    g.DrawLine(pen, new Point(x - 25 - 400, y + 430), new Point(x + w + 25 - 400, y + 430));
                                    g.FillRectangle(solidBrush, x - 25 - 400, y + 460, w + 50, 518);
                                }
                                else
                                {
                                    g.DrawLine(pen, new Point(x - 25, y), new Point(x + w + 25, y));
                                    g.FillRectangle(solidBrush, x - 25, y, w + 50, 118);
                                }
                            }
                            else
                            {
                                if (this.dAngle == 90)
                                {
                                    g.DrawLine(pen, new Point(y - 130, x - 25), new Point(y - 130, x + w + 25));
                                    g.FillRectangle(solidBrush, y - h - 210, x - 25, 200, w + 50);
                                }
                                else if (this.dAngle == 270)
                                {
                                    g.DrawLine(pen, new Point(x - 25 - 400, y + 430), new Point(x + w + 25 - 400, y + 430));
                                    g.FillRectangle(solidBrush, x - 25 - 400, y + 430, w + 50, 600);
                                }
                                else
                                {
                                    g.DrawLine(pen, new Point(x - 25, y - 30), new Point(x + w + 25, y - 30));
                                    g.FillRectangle(solidBrush, x - 25, y - 30, w + 50, 200);
                                }
                            }
                            g.Dispose();
                        }
    
                    }
                    catch (Exception ex)
                    {
                        ShowTips("绘制人脸框异常：" + ex.Message);
                    }
    
    
                }
    
                #endregion
    
                #region 选取框
                // The guide frame is eight short lines, two per corner, and at 90 or 270 degrees
                // every point has its x and y swapped to fit the rotated frame. With the last set
                // of values, the top-left corner runs from (135,125) to (180,125) and from
                // (135,125) to (135,170).
                Pen p = new Pen(penColor, 3f);
                Graphics graphics = Graphics.FromImage(image);
    
                if (this.dAngle == 90 || this.dAngle == 270)
                {
                    graphics.DrawLine(p, new Point(top1, right1), new Point(top1, right2));
                    graphics.DrawLine(p, new Point(top1, right1), new Point(top2, right1));
    
                    graphics.DrawLine(p, new Point(buttom1, right1), new Point(buttom1, right2));
                    graphics.DrawLine(p, new Point(buttom2, right1), new Point(buttom1, right1));
    
                    graphics.DrawLine(p, new Point(top1, left1), new Point(top1, left2));
                    graphics.DrawLine(p, new Point(top1, left2), new Point(top2, left2));
    
                    graphics.DrawLine(p, new Point(buttom1, left1), new Point(buttom1, left2));
                    graphics.DrawLine(p, new Point(buttom2, left2), new Point(buttom1, left2));
                }
                else
                {
                    graphics.DrawLine(p, new Point(right1, top1), new Point(right2, top1));
                    graphics.DrawLine(p, new Point(right1, top1), new Point(right1, top2));
    
                    graphics.DrawLine(p, new Point(right1, buttom1), new Point(right2, buttom1));
                    graphics.DrawLine(p, new Point(right1, buttom2), new Point(right1, buttom1));
    
                    graphics.DrawLine(p, new Point(left1, top1), new Point(left2, top1));
                    graphics.DrawLine(p, new Point(left2, top1), new Point(left2, top2));
    
                    graphics.DrawLine(p, new Point(left1, buttom1), new Point(left2, buttom1));
                    graphics.DrawLine(p, new Point(left2, buttom2), new Point(left2, buttom1));
                }
    
                graphics.Dispose();
                #endregion
            }
            catch(Exception ex)
            {
                // Drawing errors are shown in the tip text instead of escaping to the capture
                // thread.
                ShowTips("捕捉人脸框异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Converts through a GDI HBITMAP; the finally block deletes the handle from GetHbitmap
        /// once CreateBitmapSourceFromHBitmap has returned, even if it throws.
        /// </summary>
        public BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            IntPtr ptr = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(ptr, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(ptr);
            }
        }

        private void OtherShowImage(object image)
        {
        }

        /// <summary>
        /// 检测
        /// </summary>
        /// <param name="image"></param>
        private void Detect(object image)
        {
            // Runs on a pool thread with a cloned frame and owns it: the clone either becomes
            // currentImage or is disposed in the finally block.
            if (image == null)
            {
                return;
            }
            if (image is System.Drawing.Bitmap)
            {
                // Records whether the clone was handed to currentImage, so the finally block
                // disposes it only when it was not kept.
                var kept = false;
                try
                {
                    var bitmap = (Bitmap)image;
                    var imageBytes = Bitmap2Bytes(bitmap);
                    if (imageBytes != null)
                    {
                        // The service answers with JSON; error_code "0" means success, and result
                        // then holds face_num and face_list.
                        var resultObj = FaceHelper.Detect(imageBytes);
                        if (resultObj != null)
                        {
                            var jObj = (JObject)resultObj;
                            if ("0" == jObj["error_code"].ToString())
                            {
                                var faceDetectInfo = JsonConvert.DeserializeObject<FaceDetectInfo>(jObj["result"].ToString());
                                if (faceDetectInfo != null && faceDetectInfo.face_num > 0)
                                {
                                    // When several faces are found, only the first one is used.
                                    this.location = faceDetectInfo.face_list[0].location;
                                    // The frame that produced this location becomes currentImage,
                                    // and the frame it replaces is disposed here.
                                    var old = Interlocked.Exchange(ref this.currentImage, bitmap);
                                    kept = true;
                                    if (old != null) old.Dispose();
                                    // Runs on every successful detection, so the tip text keeps
                                    // reporting whether the face in view is already registered.
                                    FindUser(imageBytes);
                                }
                            }
                            else
                            {
                                ShowErrorTips(jObj);
                            }
                        }
                    }
                }
                catch
                {
                }
                finally
                {
                    if (!kept) ((Bitmap)image).Dispose();
                }
            }
        }

        /// <summary>
        /// 按图片查找
        /// </summary>
        /// <param name="img"></param>
        /// <returns>1:已注册，-1：未注册或出错</returns>
        private int FindUser(byte[] img)
        {
            // Searches GroupID for the face and checks only the first returned user. A score above
            // 90 counts as registered, so 90.5 returns 1 while 90 returns -1. Service errors show
            // their message and also return -1.
            var resultObj = FaceHelper.Search(img, GroupID);
            if (resultObj != null)
            {
                var jObj = (JObject)resultObj;
                if ("0" == jObj["error_code"].ToString())
                {
                    var userArray = (JArray)jObj["result"]["user_list"];
                    if (userArray.Count == 0)
                    {
                        ShowTips(ComBusinessLayer.BaseBusiness.Constants.FaceNotRegister);
                        return -1;
                    }
                    else
                    {
                        if ((decimal)userArray[0]["score"] > 90)
                        {
                            ShowTips(ComBusinessLayer.BaseBusiness.Constants.FaceIsRegistered);
                            return 1;
                        }
                        else
                        {
                            ShowTips(ComBusinessLayer.BaseBusiness.Constants.FaceNotRegister);
                            return -1;
                        }
                    }
                }
                else
                {
                    ShowErrorTips(jObj);
                }
            }

            return -1;
        }

        private void ShowErrorTips(JObject obj)
        {
            // Reads error_code and error_msg, then writes through Dispatcher.Invoke because this
            // runs on pool threads while txtTips belongs to the UI thread.
            var errorCode = obj["error_code"].ToString();
            var errorMsg = obj["error_msg"].ToString();
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.txtTips.Text = FaceErrorMsg.Convert(errorCode, errorMsg);
            }));
        }

        private void ShowTips(string text)
        {
            // Invoke blocks the caller until the UI thread has set the text; callers include the
            // capture thread and pool threads.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.txtTips.Text = text;
            }));
        }

        #region 操作
        private void Closecommand(object obj)
        {
            this.Close();
        }

        private void oKCommand(object obj)
        {
            // A negative result is only logged and the window stays open for another try; a
            // non-negative result closes it with DialogResult true.
            int res = this.Register();
            if (res < 0)
            {
                Log4NetService.NotesToFile("人脸登记失败，返回值：" + res.ToString());
            }
            else
            {
                Log4NetService.NotesToFile("会员[" + this.Member.vipno + "(" + this.Member.vipid + ")]，人脸已登记");
                this.DialogResult = true;
                this.Close();
            }
        }

        //调用人脸软件注册
        private int Register()
        {
            // Returns 1 on success and a negative code per failure. The codes are -2 when liveness
            // fails, -3 when the face is already registered, and -4 when the service refuses the
            // add. It returns -1 when there is no camera, no usable frame, or an exception.
            if (this.videoDevices == null || this.videoDevices.Count <= 0)
            {
                Log4NetService.NotesToFile(Constants.VideoDevicesNullWarning);
                CMessageBox.Show(Constants.VideoDevicesNullWarning, 0);
                return -1;
            }

            if (Verify()<0)
            {
                Log4NetService.NotesToFile("活体检测失败，返回结果：");
                return -2;
            }

            try
            {
                if (this.videoSourcePlayer.IsRunning)
                {
                    // Takes the player's current frame and encodes it as JPEG bytes for both the
                    // search and the add.
                    var source = Imaging.CreateBitmapSourceFromHBitmap(this.videoSourcePlayer.GetCurrentVideoFrame().GetHbitmap(),
                        IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    var bytes = BitmapSource2Byte(source);
                    if (bytes != null)
                    {
                        // Searching before adding turns away a face that already scores above 90
                        // in the group.
                        if (FindUser(bytes) > 0)
                        {
                            CMessageBox.Show(Constants.FaceIsRegistered, 0);
                            Log4NetService.NotesToFile(Constants.FaceIsRegistered);
                            return -3;
                        }

                        var resultObj = FaceHelper.UserAdd(bytes, GroupID, UserID);
                        if (resultObj != null)
                        {
                            var jObj = (JObject)resultObj;
                            if ("0" == jObj["error_code"].ToString())
                            {
                                // The face counts as registered once UserAdd succeeds; a failure
                                // while saving or uploading the picture is only logged, and 1 is
                                // still returned.
                                CMessageBox.ShowOK(Constants.FaceRegisterSuccessfully, "", 0);
                                try
                                {
                                    SaveImg(bytes);
                                }
                                catch (Exception ex)
                                {
                                    Log4NetService.NotesToFile("人脸图片保存异常:" + ex.ToString());
                                }
                                return 1;
                            }
                            else
                            {
                                var errorMsg = jObj["error_msg"].ToString();
                                Log4NetService.NotesToFile(errorMsg);
                                CMessageBox.Show(errorMsg, 0);
                                return -4;
                            }
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Log4NetService.NotesToFile("摄像头异常：" + ex.Message);
                ShowTips("摄像头异常：" + ex.Message);
            }
            Log4NetService.NotesToFile("注册流程执行完成返回结果：-1");
            return -1;
        }

        private void SaveImg(byte[] bytes)
        {
            // Takes currentImage and leaves null in its place, so a later Detect cannot dispose
            // this frame while it is being cropped.
            var img = Interlocked.Exchange(ref this.currentImage, null);
            if (img != null)
            {     
                int x = Convert.ToInt32(this.location.left);
                int y = Convert.ToInt32(this.location.top);
                int w = Convert.ToInt32(this.location.width);
                int h = Convert.ToInt32(this.location.height);

                // Widens the face box: left 200, top 150, width 100 and height 120 become a 130 by
                // 200 box at (180, 80).
                x = x - 20;
                w = w + 30;
                y = y - 70;
                h = h + 80;

                var dirPath = AppDomain.CurrentDomain.BaseDirectory + "HeadImg\\";
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                // The name has one-second resolution, so a file saved within the same second
                // replaces the earlier one through the delete below.
                var fileName = "VIP" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                var path = dirPath + fileName;

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                var rectangle = new System.Drawing.Rectangle(x, y, w, h);
                var image = new Bitmap((int)rectangle.Width, (int)rectangle.Height);
                using (var graphics = Graphics.FromImage(image))
                {
                    // Copies the widened region of the frame onto the new bitmap at the same size.
                    graphics.DrawImage(img, new System.Drawing.Rectangle(0, 0, (int)rectangle.Width, (int)rectangle.Height), rectangle, System.Drawing.GraphicsUnit.Pixel);
                }

                image.Save(path, ImageFormat.Jpeg);

                string localFilePath = path;
                // The cloud key joins the folder, the SID, a timestamp and the file name. Only a
                // successful upload updates Member.imageurl and the server record.
                string cloudFilePath = AliyunOSSService.FOLDER + CommBusiness.GetSID().ToString() + CommBusiness.GetTimeStamp() + fileName;
                if (AliyunOSSService.UpLoadFileWithMD5(localFilePath, cloudFilePath))
                {
                    this.Member.imageurl = cloudFilePath;
                    apiMemberBusiness.UpdateImageURl(Member.vipid, Member.vipno, cloudFilePath);
                }

                img.Dispose();
            }
        }

        private string SaveImgReturnUrl(byte[] bytes)
        {
            // Reads currentImage without clearing it and crops with Bitmap.Clone, which throws
            // when the widened box falls outside the frame. Returns the local file path, or an
            // empty string when no frame is stored.
            var img = this.currentImage;
            if (img != null)
            {
                int x = Convert.ToInt32(this.location.left);
                int y = Convert.ToInt32(this.location.top);
                int w = Convert.ToInt32(this.location.width);
                int h = Convert.ToInt32(this.location.height);

                x = x - 20;
                w = w + 30;
                y = y - 70;
                h = h + 80;

                var dirPath = AppDomain.CurrentDomain.BaseDirectory + "HeadImg\\";
                if (!Directory.Exists(dirPath))
                {
                    Directory.CreateDirectory(dirPath);
                }

                var fileName = "VIP" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg";
                var path = dirPath + fileName;

                if (File.Exists(path))
                {
                    File.Delete(path);
                }

                var newBmp = img.Clone(new System.Drawing.Rectangle(x, y, w, h), img.PixelFormat);
                newBmp.Save(path, System.Drawing.Imaging.ImageFormat.Jpeg);

                string localFilePath = path;
                string cloudFilePath = AliyunOSSService.FOLDER + CommBusiness.GetSID().ToString() + CommBusiness.GetTimeStamp() + fileName;
                if (AliyunOSSService.UpLoadFileWithMD5(localFilePath, cloudFilePath))
                {
                    this.Member.imageurl = cloudFilePath;
                    apiMemberBusiness.UpdateImageURl(Member.vipid, Member.vipno, cloudFilePath);
                }

                newBmp.Dispose();
                img.Dispose();

                return path;

            }

            return string.Empty;
        }

        public Bitmap BytesToBitmap(byte[] bytes)
        {
            // Returns null for null or empty input and for data that cannot be decoded as an
            // image.
            Bitmap img = null;
            try
            {
                if (bytes != null && bytes.Length > 0)
                {
                    img = new Bitmap(new MemoryStream(bytes));
                }
            }
            catch (Exception)
            {

            }

            return img;
        }

        #region 各种类型之间转换
        public byte[] Bitmap2Bytes(Bitmap bitmap)
        {
            // Encodes the bitmap as JPEG into memory and copies it into an array of exactly the
            // stream's length; returns null if encoding fails.
            try
            {
                using (var bitmapStream = new MemoryStream())
                {
                    bitmap.Save(bitmapStream, ImageFormat.Jpeg);
                    var bitmapBytes = new byte[bitmapStream.Length];
                    bitmapStream.Seek(0, SeekOrigin.Begin);
                    bitmapStream.Read(bitmapBytes, 0, Convert.ToInt32(bitmapStream.Length));

                    return bitmapBytes;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// 图片转变字节数组（使用jpg转图片（二进制流））
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] BitmapSource2Byte(BitmapSource source)
        {
            // Encodes as JPEG at quality 100; returns null when encoding fails.
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.QualityLevel = 100;
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Frames.Add(BitmapFrame.Create(source ) );
                    encoder.Save(ms);
                    byte[] bit = ms.ToArray();
                    ms.Close();
                    return bit;
                }
            }
            catch
            {
                
            }
            return null;
        }
        #endregion

        #endregion

        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // IsClosed is set first so the re-arm loop ends, then the camera is stopped.
            this.IsClosed = true;
            StopVideo();
        }

        private void StopVideo()
        {
            if (this.videoSourcePlayer != null)
            {
                if (this.videoSourcePlayer.IsRunning)
                {
                    // SignalToStop asks the capture to end and WaitForStop blocks until it has;
                    // the player field is set to null only when the player was running.
                    this.videoSourcePlayer.SignalToStop();
                    this.videoSourcePlayer.WaitForStop();
                    this.videoSourcePlayer = null;
                }
            }
        }

        private int Verify()
        {
            // Liveness checking is on only when MemberFaceVerify is 1; any other value passes at
            // once.
            if (CommBusiness.systemParam.MemberFaceVerify != 1)
            {
                return 1;
            }

            try
            {
                // Needs the two frames the frame handler gathered while the face was inside the
                // limits; with fewer it shows a prompt and returns -1.
                if (VerifyIamges.Count < 2)
                {
                    ShowTips("请抬抬头");
                    return -1;
                }

                if (FaceService.FaceVerify(this.VerifyIamges))
                {
                    return 1;
                }
            }
            catch
            {
            }

            // A false result or an exception from FaceVerify ends here with -2.
            ShowTips("活体检测未通过.");
            return -2;

        }
    }
}
