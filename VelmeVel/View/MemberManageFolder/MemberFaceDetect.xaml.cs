/*
 * Runs a camera window that identifies a member by face, with reading an IC card as a second way
 * in. A frame handler on the video thread rotates each frame and draws a corner-bracket guide
 * frame on it. Whenever the IsStart gate is open, it hands a copy of the frame to Detect on the
 * thread pool. Detect and FindUser call the face service and fill the shared location and
 * ResultUserID fields. Back in the frame handler, those fields drive an optional liveness check
 * (Verify), a highlight band near the face, and SearchMember, which loads Member. A background
 * loop reopens the gate every 500 ms until a match is found, and reDetectCommand clears all match
 * state.
 */
using AForge.Video.DirectShow;
using VelmeVel.ViewModel.MemberManageFolder;
using DralaLio;
using DralaLio.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using StyleCommon.BaseControls;
using FaceHelper = VelmeVel.ViewModelHelper.FaceService.FaceHelper;
using AForge.Video;
using VelmeVel.CommControls.CMessageBox;
using SeviceLayer;
using VelmeVel.ViewModel;
using System.ComponentModel;

namespace VelmeVel.View.MemberManageFolder
{
    /// <summary>
    /// MemberFaceDetect.xaml 的交互逻辑
    /// </summary>
    public partial class MemberFaceDetect : BaseWindow
    {
        /// <summary>
        /// Used by SearchMember only when the system is offline, to read the member from local
        /// storage.
        /// </summary>
        private ComBusinessLayer.IBaseBusiness.IMemberBusiness memberBusiness = new ComBusinessLayer.BaseBusiness.MemberBusiness();

        /// <summary>
        /// Bound member result. It is set by SearchMember or by a card read, cleared by
        /// reDetectCommand, and required by the OK and pay commands. The setter can run on the
        /// video thread, because SearchMember is called from the frame handler.
        /// </summary>
        public Models.DtoModels.t_vip_infoDto Member
        {
            get { return m_Member; }
            set
            {
                m_Member = value;
                this.RaisePropertyChanged("Member");
            }
        }

        /// <summary>
        /// Face box from the latest successful detection, written by Detect on a pool thread and
        /// read by the frame handler. It keeps its last value when a later detection finds no face,
        /// and nothing in this window resets it to null.
        /// </summary>
        FaceLocation location;

        /// <summary>
        /// Used by SearchMember when the system is online, to look the member up through the web
        /// API.
        /// </summary>
        IApiMemberBusiness apiMemberBusiness = new ComBusinessLayer.WebApiBusiness.ApiMemberBusiness();

        /// <summary>
        /// 是否开始捕获人脸支付
        /// </summary>
        bool IsStart = true;
        /// <summary>
        /// Set by the Closing handler and read by the background re-arm loop. It is volatile so
        /// that the loop on the pool thread sees the change and exits.
        /// </summary>
        volatile bool isClosed = false;
        /// <summary>
        /// Face group that FindUser passes to the face search, so only faces registered in this
        /// group can match.
        /// </summary>
        string GroupID = "";
        /// <summary>
        /// DirectShow video input devices enumerated on load. It stays null if enumeration throws.
        /// </summary>
        FilterInfoCollection videoDevices;
        /// <summary>
        /// 当前视频帧
        /// </summary>
        Bitmap currentImage;
        /// <summary>
        /// 人脸追踪画笔
        /// </summary>
        Color penColor;
        /// <summary>
        /// Backing field of Member.
        /// </summary>
        private Models.DtoModels.t_vip_infoDto m_Member;
        /// <summary>
        /// The card-read button starts hidden. The constructor shows it unless the configured
        /// reader port is "NONE".
        /// </summary>
        Visibility m_ReadCardVisibility = Visibility.Collapsed;
        /// <summary>
        /// Re-entry guard for readCardCommand. It is true only while a card read is in progress.
        /// </summary>
        bool isReading = false;
        /// <summary>
        /// 读卡可见性
        /// </summary>
        public Visibility ReadCardVisibility
        {
            get { return m_ReadCardVisibility; }
            set
            {
                m_ReadCardVisibility = value;
                this.RaisePropertyChanged("ReadCardVisibility");
            }
        }

        #region 会员验证
        /// <summary>
        ///  活体验证.
        /// </summary>
        bool IsVerifiy = false;

        /// <summary>
        /// 验证图片.
        /// </summary>
        List<Bitmap> VerifyIamges = new List<Bitmap>();
        /// <summary>
        /// Set by Detect when FindUser returns a match and cleared by reDetectCommand. While it is
        /// true, the background loop stops reopening the detection gate.
        /// </summary>
        bool boolFindUser = false;
        /// <summary>
        /// Set together with boolFindUser when a match is found, and cleared only by
        /// reDetectCommand.
        /// </summary>
        bool boolDetectUserFlag = false;
        //是否进行验证.
        bool DoVerifiy = true;

        /// <summary>
        /// 搜索到的人脸会员ID
        /// </summary>
        public string ResultUserID = "";
        /// <summary>
        /// Member id that SearchMember last looked up. It lets repeated calls for the same id skip
        /// the query while Member is loaded.
        /// </summary>
        public string LastResultUserID = "";

        #endregion

        #region 过桥
        /// <summary>
        /// Backing field of MemberPayVisibility. The constructor makes it visible only when a pay
        /// callback is supplied.
        /// </summary>
        Visibility m_MemberPayVisibility = Visibility.Collapsed;
        /// <summary>
        /// 过桥按钮可见性
        /// </summary>
        public Visibility MemberPayVisibility
        {
            get { return m_MemberPayVisibility; }
            set
            {
                m_MemberPayVisibility = value;
                this.RaisePropertyChanged("MemberPayVisibility");
            }
        }
        /// <summary>
        /// Pay callback supplied by the caller. A negative return keeps the window open, and any
        /// other value closes it with isMemberPay set.
        /// </summary>
        VelmeVel.ViewModelHelper.FaceService.DelegateMemberReadFastPayHander MemberPay;
        #endregion
        /// <summary>
        /// 是否过桥.
        /// </summary>
        public bool isMemberPay = false;

        /// <summary>
        /// 摄像头角度
        /// </summary>
        int dAngle;
        /// <summary>
        /// Parameterless form. It leaves DataContext, GroupID and the pen color unset, so the
        /// bindings and face search rely on the other constructor.
        /// </summary>
        public MemberFaceDetect()
        {
            InitializeComponent();
            IFWinFull = false;
        }

        /// <summary>
        /// 人脸检测窗口
        /// </summary>
        /// <param name="groupID">人脸分组</param>
        /// <param name="_memberPay">过桥回调，为空时不显示过桥按钮</param>
        public MemberFaceDetect(string groupID, VelmeVel.ViewModelHelper.FaceService.DelegateMemberReadFastPayHander _memberPay = null)
        {
            // The window is its own DataContext, so XAML binds directly to Member, the visibility
            // properties and the commands below.
            InitializeComponent();
            this.IFWinFull = false;
            this.DataContext = this;

            this.GroupID = groupID;
            MemberPay = _memberPay;
            // Color shared by the guide-frame pen, the highlight line and the highlight fill. The
            // fill uses it at alpha 60.
            penColor = System.Drawing.ColorTranslator.FromHtml("#00767a");
            // A reader port configured as "NONE" (in any case) means no card reader, so the
            // read-card button stays hidden.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE")
            {
                ReadCardVisibility = Visibility.Visible;
            }
            MemberPayVisibility = _memberPay != null ? Visibility.Visible : Visibility.Collapsed;
        }



        /// <summary>
        /// Starts the configured camera and the detection re-arm loop. A device failure leaves the
        /// window open with a message in txtTips.
        /// </summary>
        private void BaseWindow_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // An exception here leaves videoDevices null, and the null check below then
                // reports the missing camera and stops.
                this.videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            }
            catch (Exception ex)
            {
                ShowTips("摄像头异常：" + ex.Message);
            }
            if (videoDevices == null || videoDevices.Count <= 0)
            {
                ShowTips(Constants.VideoDevicesNullWarning);
                return;
            }
            try
            {
                // VideoIndex is 1-based, and 0 or less starts no camera. The same index picks both
                // the device and the capability entry, so VideoIndex 2 uses device [1] at
                // resolution VideoCapabilities[1].
                int nIndex = CommBusiness.systemParam.VideoIndex;
                if (nIndex > 0)
                {
                    AForge.Video.DirectShow.VideoCaptureDevice vc = new AForge.Video.DirectShow.VideoCaptureDevice(videoDevices[nIndex - 1].MonikerString);
                    vc.VideoResolution = vc.VideoCapabilities[nIndex - 1];

                    // The handler is attached here and then detached and reattached by RotateSpec,
                    // which leaves exactly one subscription.
                    this.videoSourcePlayer.NewFrame += new AForge.Controls.VideoSourcePlayer.NewFrameHandler(videoSourcePlayer_NewFrame);
                    this.videoSourcePlayer.VideoSource = vc;

                    this.videoSourcePlayer.Start();
                    // RotatedAngle is parsed after the camera starts. A non-numeric value throws
                    // into the catch below, which sets the angle to 0 while the video keeps
                    // running. Only 90, 180 and 270 change the frame. Any other value, 0 included,
                    // leaves it unrotated.
                    this.dAngle = Int32.Parse(CommBusiness.systemParam.RotatedAngle);
                    RotateSpec();
                }
            }
            catch (Exception)
            {
                // Any failure while opening the device, setting the resolution or parsing the
                // angle falls back to no rotation. The re-arm loop below still starts.
                this.dAngle = 0;
            }

            // This loop re-arms detection every 500 ms only while no member has matched. Once
            // Detect sets boolFindUser, no further frames are analysed until reDetectCommand
            // clears it. The loop exits once the window is closing.
            ThreadPool.QueueUserWorkItem((p) =>
            {
                while (!isClosed)
                {
                    if (!boolFindUser)
                    {
                        IsStart = true;
                    }
                    Thread.Sleep(500);
                }
            });
            // Opens the gate at once, so the first frame is analysed without waiting for the
            // loop's first pass.
            IsStart = true;
        }


        /// <summary>
        /// 处理摄像头角度
        /// </summary>
        public void RotateSpec()
        {
            // Detaching first and then attaching keeps videoSourcePlayer_NewFrame subscribed once
            // rather than twice. A delegate built from the same method and target compares equal,
            // so the -= removes the earlier subscription.
            this.videoSourcePlayer.NewFrame -= new AForge.Controls.VideoSourcePlayer.NewFrameHandler(videoSourcePlayer_NewFrame);
            this.videoSourcePlayer.NewFrame += new AForge.Controls.VideoSourcePlayer.NewFrameHandler(videoSourcePlayer_NewFrame);
        }


        /// <summary>
        /// Raised for each camera frame on the video thread. It starts detection when the gate is
        /// open, rotates the frame, then draws onto it in place. Any exception is shown as a tip
        /// and that frame is drawn without overlays.
        /// </summary>
        private void videoSourcePlayer_NewFrame(object sender, ref Bitmap image)
        {
            try
            {
                // The gate is closed before work is queued, so at most one detection is started
                // per opening. It is reopened by the background loop.
                if (IsStart)
                {
                    IsStart = false;

                    // The clone is taken before the rotation below. Detect therefore sees the
                    // frame in camera orientation, and the face coordinates it stores refer to the
                    // unrotated image.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(Detect), image.Clone());
                }
                int left = 1, right = 1, top = 1, butt = 1, leftdd = 1, rightdd = 1, topdd = 1, buttdd = 1;

                if (image != null)
                {
                    // Only 0, 90, 180 and 270 map to a rotation, and any other angle keeps
                    // RotateNoneFlipNone.
                    RotateFlipType fli = RotateFlipType.RotateNoneFlipNone;
                    if (dAngle == 0)
                    {
                        fli = RotateFlipType.RotateNoneFlipNone;
                    }
                    else if (dAngle == 90)
                    {
                        fli = RotateFlipType.Rotate90FlipNone;
                    }
                    else if (dAngle == 180)
                    {
                        fli = RotateFlipType.Rotate180FlipNone;
                    }
                    else if (dAngle == 270)
                    {
                        fli = RotateFlipType.Rotate270FlipNone;
                    }
                    image.RotateFlip(fli);
                }

                // Guide-frame geometry for each VideoDPI setting, with any value other than "720"
                // and "1081" taking the last branch. In the unrotated case, left, right, butt and
                // top are x positions and the four dd values are y positions. With the default
                // values, the corners bound x 135..480 and y 125..410, with arms 45 pixels long.
                if (CommBusiness.systemParam.VideoDPI == "720")
                {
                    left = 135;
                    right = 180;
                    butt = 435;
                    top = 480;
                    leftdd = 65;
                    rightdd = 110;
                    buttdd = 350;
                    topdd = 305;
                }
                else if (CommBusiness.systemParam.VideoDPI == "1081")
                {
                    left = 620;
                    right = 710;
                    butt = 1220;
                    top = 1310;
                    leftdd = 250;
                    rightdd = 340;
                    buttdd = 820;
                    topdd = 730;
                }
                else
                {
                    left = 135;
                    right = 180;
                    butt = 435;
                    top = 480;
                    leftdd = 125;
                    rightdd = 170;
                    buttdd = 410;
                    topdd = 365;
                }

                if (location != null)
                {
                    try
                    {
                        // The face box values are converted to int, which rounds a fractional
                        // coordinate to the nearest integer.
                        int lx = Convert.ToInt32(location.left);
                        int ly = Convert.ToInt32(location.top);
                        int width = Convert.ToInt32(location.width);
                        int height = Convert.ToInt32(location.height);
                        // Only the bottom-right corner of the face box is tested against the
                        // acceptance window below.
                        int rx = lx + width;
                        int ry = ly + height;

                        // Acceptance window for that corner. With "720" it is 65..550 on both
                        // axes, bounds exclusive. With the default values it becomes x 135..580
                        // and y 125..510. With "1081" it becomes x 620..1410 and y 250..920.
                        int maxx = 100, minx = 0, maxy = 100, miny = 0;
                        if (CommBusiness.systemParam.VideoDPI == "720")
                        {
                            maxx = 550;
                            minx = 65;
                            maxy = 550;
                            miny = 65;
                        }
                        else if (CommBusiness.systemParam.VideoDPI == "1081")
                        {
                            maxx = top + 100;
                            minx = left;
                            maxy = buttdd + 100;
                            miny = leftdd;
                        }
                        else
                        {
                            maxx = top + 100;
                            minx = left;
                            maxy = buttdd + 100;
                            miny = leftdd;
                        }
                        // Example with "720": a face at left 200, top 150, width 120 and height
                        // 140 gives a corner at (320, 290). That lies inside 65..550, so
                        // verification and highlighting proceed.
                        if (rx > minx && rx < maxx && ry > miny && ry < maxy)
                        {
                            // When MemberFaceVerify is 1, liveness must pass before the highlight
                            // band appears and the member search runs. Any other value counts as
                            // already verified.
                            if (CommBusiness.systemParam.MemberFaceVerify == 1)
                            {
                                // At most two frames are collected. Verify starts once, when the
                                // second frame arrives and verification has not yet passed. A
                                // failed check clears the list through reDetectCommand, so a fresh
                                // pair is collected.
                                if (VerifyIamges.Count < 2)
                                {
                                    VerifyIamges.Add((Bitmap)image.Clone());

                                    if (!this.IsVerifiy && VerifyIamges.Count >= 2)
                                    {
                                        ThreadPool.QueueUserWorkItem(new WaitCallback(Verify), null);
                                    }
                                }
                            }
                            else
                            {
                                IsVerifiy = true;
                            }
                            // Highlighting and the member search both need a matched face id from
                            // FindUser and a passed or disabled liveness check.
                            if (!string.IsNullOrWhiteSpace(ResultUserID) && IsVerifiy)
                            {
                                Graphics g1 = Graphics.FromImage(image);

                                //笔 画矩形
                                Pen p1 = new Pen(penColor, 2);
                                // Translucent fill in the pen color (alpha 60) for the band drawn
                                // next to the face.
                                Brush b1 = new SolidBrush(Color.FromArgb(60, penColor));


                                // The band offsets depend on the angle, because the face box is in
                                // unrotated coordinates while the frame was rotated. A VideoDPI of
                                // exactly "1080" uses taller bands (200 or 600 pixels), and any
                                // other setting uses 118 or 518.
                                if (CommBusiness.systemParam.VideoDPI != "1080")
                                {
                                    if (dAngle == 90)
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(ly - 130, lx - 25), new System.Drawing.Point(ly - 130, lx + width + 25));
                                        g1.FillRectangle(b1, ly - width - 210, lx - 25, 118, width + 50);
                                    }
                                    else if (dAngle == 270)
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(lx - 25 - 400, ly + 430), new System.Drawing.Point(lx + width + 25 - 400, ly + 430));
                                        g1.FillRectangle(b1, lx - 25 - 400, ly + 460, width + 50, 518);
                                    }
                                    else
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(lx - 25, ly), new System.Drawing.Point(lx + width + 25, ly));
                                        g1.FillRectangle(b1, lx - 25, ly, width + 50, 118);
                                    }
                                }
                                else
                                {
                                    if (dAngle == 90)
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(ly - 130, lx - 25), new System.Drawing.Point(ly - 130, lx + width + 25));
                                        g1.FillRectangle(b1, ly - width - 210, lx - 25, 200, width + 50);
                                    }
                                    else if (dAngle == 270)
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(lx - 25 - 400, ly + 430), new System.Drawing.Point(lx + width + 25 - 400, ly + 430));
                                        g1.FillRectangle(b1, lx - 25 - 400, ly + 430, width + 50, 600);
                                    }
                                    else
                                    {
                                        g1.DrawLine(p1, new System.Drawing.Point(lx - 25, ly - 30), new System.Drawing.Point(lx + width + 25, ly - 30));
                                        g1.FillRectangle(b1, lx - 25, ly - 30, width + 50, 200);
                                    }
                                }

                                // After drawing, SearchMember runs on this video thread for every
                                // qualifying frame. The service is queried again only when the
                                // matched id differs from the last one or Member is empty.
                                g1.Dispose();
                                //会员搜索
                                SearchMember(ResultUserID);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ShowTips("绘制人脸框异常：" + ex.Message);
                    }
                }
                //笔 画矩形
                Pen p = new Pen(penColor, 3);
                Graphics g = Graphics.FromImage(image);
                // For 90 and 270 degrees the axes swap. The dd values become x positions and left,
                // right, butt and top become y positions, so the brackets follow the rotated
                // frame.
                if (dAngle == 90 || dAngle == 270)
                {
                    g.DrawLine(p, new System.Drawing.Point(leftdd, left), new System.Drawing.Point(leftdd, right));
                    g.DrawLine(p, new System.Drawing.Point(leftdd, left), new System.Drawing.Point(rightdd, left));
                    g.DrawLine(p, new System.Drawing.Point(buttdd, left), new System.Drawing.Point(buttdd, right));
                    g.DrawLine(p, new System.Drawing.Point(topdd, left), new System.Drawing.Point(buttdd, left));
                    g.DrawLine(p, new System.Drawing.Point(leftdd, butt), new System.Drawing.Point(leftdd, top));
                    g.DrawLine(p, new System.Drawing.Point(leftdd, top), new System.Drawing.Point(rightdd, top));
                    g.DrawLine(p, new System.Drawing.Point(buttdd, butt), new System.Drawing.Point(buttdd, top));
                    g.DrawLine(p, new System.Drawing.Point(topdd, top), new System.Drawing.Point(buttdd, top));
                }
                else
                {
                    // Eight segments form four corner brackets, two segments per corner. One runs
                    // along the horizontal edge and one along the vertical edge.
                    g.DrawLine(p, new System.Drawing.Point(left, leftdd), new System.Drawing.Point(right, leftdd));
                    g.DrawLine(p, new System.Drawing.Point(left, leftdd), new System.Drawing.Point(left, rightdd));
                    g.DrawLine(p, new System.Drawing.Point(left, buttdd), new System.Drawing.Point(right, buttdd));
                    g.DrawLine(p, new System.Drawing.Point(left, topdd), new System.Drawing.Point(left, buttdd));
                    g.DrawLine(p, new System.Drawing.Point(butt, leftdd), new System.Drawing.Point(top, leftdd));
                    g.DrawLine(p, new System.Drawing.Point(top, leftdd), new System.Drawing.Point(top, rightdd));
                    g.DrawLine(p, new System.Drawing.Point(butt, buttdd), new System.Drawing.Point(top, buttdd));
                    g.DrawLine(p, new System.Drawing.Point(top, topdd), new System.Drawing.Point(top, buttdd));
                }
                g.Dispose();
            }
            catch (Exception ex)
            {
                ShowTips("捕捉人脸框异常：" + ex.Message);
            }
        }

        /// <summary>
        /// Rotates the rectangle about its own center by angle degrees and returns the transformed
        /// path points, which are the rectangle's corners.
        /// </summary>
        private void Rect2Pointfs(System.Drawing.Rectangle rect, float angle, out System.Drawing.PointF[] lpfs)
        {
            using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
            {
                // The center uses integer division, so a width of 101 puts it 50 pixels from the
                // left edge.
                System.Drawing.Point oCenter = new System.Drawing.Point(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);//计算旋转中心
                path.AddRectangle(rect);
                // The angle is negated before conversion to radians. For 90 the radian value is
                // -π/2, so cos is about 0 and sin is -1.
                double radian = (-angle / 180) * System.Math.PI;//图像旋转位正值
                float cos = (float)System.Math.Cos(radian);
                float sin = (float)System.Math.Sin(radian);
                float m1 = -(float)System.Math.Sin(radian);
                float n1 = (float)System.Math.Cos(radian);
                // The translation term keeps the center fixed. For rect (0,0,100,50) at 90
                // degrees, the center is (50,25), dx = 25 and dy = 75, so corner (0,0) maps to
                // (25,75). That point is still the same distance from the center.
                float x = (float)(oCenter.X * (1 - System.Math.Cos(radian)) +
                    oCenter.Y * System.Math.Sin(radian));
                float y = (float)(oCenter.Y * (1 - System.Math.Cos(radian)) -
                    oCenter.X * System.Math.Sin(radian));
                path.Transform(new System.Drawing.Drawing2D.Matrix(cos, sin, m1, n1, x, y));
                // The points are copied out before the using block disposes the path.
                lpfs = path.PathPoints;
            }
        }


        /// <summary>
        /// 从位图中加载图片
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public BitmapSource BitmapToBitmapSource(Bitmap bitmap)
        {
            // GetHbitmap creates a GDI bitmap handle that the caller owns. The finally block
            // deletes it even if the WPF conversion throws.
            IntPtr intPtr = bitmap.GetHbitmap();
            try
            {
                return System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(intPtr, IntPtr.Zero, Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                Win32APIHelper.DeleteObject(intPtr);
            }
        }


        private void OtherShowImage(object image)
        {
            if (image == null) return;
            if (image is Bitmap)
            {
            }
        }

        /// <summary>
        /// Runs on a pool thread with a frame clone. It encodes the frame, asks the face service
        /// for faces, stores the first face's box in location, and searches for a member. Every
        /// exception is swallowed, and detection is re-armed only by the background loop.
        /// </summary>
        private void Detect(object image)
        {
            if (image == null) return;
            if (image is Bitmap)
            {
                try
                {
                    Bitmap bitclip = (Bitmap)image;
                    // Only the latest analysed frame is kept in currentImage. The one it replaces
                    // is disposed.
                    Bitmap previousImage = currentImage;
                    currentImage = bitclip;
                    if (previousImage != null) previousImage.Dispose();
                    // A failed JPEG encoding returns null, and the frame is then skipped.
                    byte[] bs = Bitmap2Bytes(bitclip);
                    if (bs != null)
                    {
                        object data = FaceHelper.Detect(bs);
                        if (data != null)
                        {
                            JObject obj = (JObject)data;
                            // A service error_code of "0" means success. Any other code is shown
                            // through ShowErrorTips and leaves location unchanged.
                            if ("0" == obj["error_code"].ToString())
                            {
                                FaceDetectInfo info = JsonConvert.DeserializeObject<FaceDetectInfo>(obj["result"].ToString());
                                if (info != null && info.face_num > 0)
                                {
                                    // Only the first face in the result is used. Its box is
                                    // published before the search, so the frame handler can test
                                    // it even when no member matches.
                                    location = info.face_list[0].location;
                                    // A positive result from FindUser means a match. Any other
                                    // result clears boolFindUser, so the background loop keeps
                                    // reopening the gate.
                                    if (FindUser(bs) > 0)
                                    {
                                        boolFindUser = true;
                                        boolDetectUserFlag = true;
                                    }
                                    else
                                    {
                                        boolFindUser = false;
                                    }
                                }
                            }
                            else
                            {
                                ShowErrorTips(obj);
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        #region 会员搜索
        /// <summary>
        /// 会员搜索
        /// </summary>
        /// <param name="img"></param>
        /// <returns></returns>
        private int FindUser(byte[] img)
        {
            // Searches the face group and returns 1 when the best candidate scores above 90, with
            // ResultUserID set. In every other case it returns -1.
            object data = FaceHelper.Search(img, GroupID);
            if (data != null)
            {
                // A fresh response clears any earlier match before the new result is read. A null
                // response keeps the previous ResultUserID.
                this.ResultUserID = "";
                JObject obj = (JObject)data;
                if ("0" == obj["error_code"].ToString())
                {
                    JArray user_list = (JArray)obj["result"]["user_list"];
                    // An empty candidate list means the face is not registered in this group.
                    if (user_list.Count == 0)
                    {
                        ShowTips(Constants.FaceNotRegister);
                        return -1;
                    }
                    JObject user = (JObject)user_list[0];
                    // The threshold is strict. A score of exactly 90 fails, and a score of 90.5
                    // passes.
                    if ((decimal)user["score"] > 90)
                    {
                        this.ShowTips("");
                        this.ResultUserID = user["user_id"].ToString();
                        Log4NetService.NotesToFile("会员人脸识别FindUser:" + this.ResultUserID);
                        return 1;
                    }
                    else
                    {
                        ShowTips(Constants.FaceNotRegister);
                        return -1;
                    }
                }
                else
                {
                    ShowErrorTips(obj);
                }
            }

            return -1;
        }
        /// <summary>
        /// Shows the service error text for the response's error_code and error_msg, as mapped by
        /// FaceErrorMsg.Convert.
        /// </summary>
        private void ShowErrorTips(JObject obj)
        {
            string errorCode = obj["error_code"].ToString();
            string errorMsg = obj["error_msg"].ToString();
            // Invoke is synchronous. The calling pool or video thread waits until the UI thread
            // has updated txtTips.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.txtTips.Text = FaceErrorMsg.Convert(errorCode, errorMsg);
            }));
        }

        /// <summary>
        /// Marshals the text to the UI thread synchronously. An empty string clears the tip.
        /// </summary>
        private void ShowTips(string text)
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                this.txtTips.Text = text;
            }));
        }

        #endregion

        #region 图片转换
        /// <summary>
        /// Bitmap 转成 byte 数组返回。
        /// </summary>
        /// <param name="bitmap"></param>
        /// <returns></returns>
        public byte[] Bitmap2Bytes(Bitmap bitmap)
        {
            // Encodes the bitmap as JPEG and returns null if encoding fails for any reason.
            try
            {
                using (MemoryStream ms = new System.IO.MemoryStream())
                {
                    bitmap.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
                    byte[] byteImage = new Byte[ms.Length];
                    byteImage = ms.ToArray();
                    return byteImage;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// BitmapSource 转 byte
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public byte[] BitmapSource2Byte(BitmapSource source)
        {
            // Same conversion as Bitmap2Bytes, but for a WPF BitmapSource, with the JPEG encoder
            // at full quality.
            try
            {
                JpegBitmapEncoder encoder = new JpegBitmapEncoder();
                encoder.QualityLevel = 100;
                using (MemoryStream ms = new MemoryStream())
                {
                    encoder.Frames.Add(BitmapFrame.Create(source));
                    encoder.Save(ms);
                    byte[] data = ms.ToArray();
                    ms.Close();
                    return data;
                }
            }
            catch
            {
            }
            return null;
        }


        
        #endregion
        #region 窗口操作

        #region 关闭窗口
        /// <summary>
        /// 绑定菜单项关闭命令
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                // Each read of the property builds a new RelayCommand bound to Closecommand.
                return new GalaSoft.MvvmLight.Command.RelayCommand(Closecommand);
            }
        }
        private void Closecommand()
        {
            this.Close();
        }
        #endregion
        #region 窗口根据点击按钮取消关闭命令
        /// <summary>
        /// 绑定菜单项确认命令
        /// </summary>
        public ICommand OKCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand(oKCommand);
            }
        }
        /// <summary>
        /// OK is refused until a member has been found by face or card. Success returns true to the
        /// caller through DialogResult.
        /// </summary>
        private void oKCommand()
        {
            if (this.Member == null)
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            this.DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Stops the re-arm loop and the camera before the window goes away.
        /// </summary>
        private void BaseWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // This is set before stopping the video, so the background loop exits on its next
            // pass, at most 500 ms later.
            isClosed = true;
            StopVideo();
        }
        /// <summary>
        /// 停止
        /// </summary>
        private void StopVideo()
        {
            // WaitForStop blocks until the capture thread has ended. Nulling the player then makes
            // any later call a no-op.
            if (this.videoSourcePlayer != null && this.videoSourcePlayer.IsRunning)
            {
                this.videoSourcePlayer.SignalToStop();
                this.videoSourcePlayer.WaitForStop();
                this.videoSourcePlayer = null;
            }
        }
        #endregion

        #region 窗口复位命令
        /// <summary>
        /// 绑定复位命令
        /// </summary>
        public ICommand ReDetectCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<object>(reDetectCommand);
            }
        }
        /// <summary>
        /// 复位命令方法
        /// </summary>
        private void reDetectCommand(object obj)
        {
            // Clears all match and verification state. Because boolFindUser becomes false, the
            // background loop reopens detection within 500 ms. LastResultUserID is kept, but
            // Member is now null, so SearchMember will query again even for the same id.
            IsVerifiy = false;
            VerifyIamges.Clear();
            this.Member = null;
            ResultUserID = "";

            boolDetectUserFlag = false;
            boolFindUser = false;
        }
        #endregion
        #region 手动输入会员卡号命令（暂时取消）
        /// <summary>
        /// 手动输入命令
        /// </summary>
        public ICommand InputCardCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<object>(inputCardCommand);
            }
        }
        private void inputCardCommand(object obj)
        {
        }
        #endregion

        #endregion

        #region 活体验证
        /// <summary>
        /// 活体验证，未通过时复位
        /// </summary>
        private void Verify(object obj)
        {
            // Runs on a pool thread. It sends the two collected frames to the liveness check, and
            // an exception leaves IsVerifiy unchanged.
            try
            {
                IsVerifiy = VelmeVel.ViewModelHelper.FaceService.FaceVerify(VerifyIamges);
            }
            catch
            {
            }
            // A failed check with both frames present shows a tip and resets all match state, so a
            // new pair and a new face match are needed.
            if (!IsVerifiy && VerifyIamges.Count >= 2)
            {
                ShowTips("活体检测未通过.");
                reDetectCommand(null);
            }
        }
        #endregion

        #region 读卡操作
        /// <summary>
        /// 绑定菜单项读卡命令
        /// </summary>
        public ICommand ReadCardCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<object>(readCardCommand);
            }
        }
        /// <summary>
        /// Ignores a second trigger while a read is running. The read is synchronous, so the flag
        /// covers its whole duration.
        /// </summary>
        private void readCardCommand(object obj)
        {
            if (isReading)
            {
                return;
            }
            isReading = true;
            readCardCommandFinal(obj);
            isReading = false;
        }

        private void readCardCommandFinal(object obj)
        {
            // With no reader configured, the command does nothing.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() == "NONE")
                return;
            ComBusinessLayer.IBaseBusiness.IICCardBusiness iCCardBusiness;
            iCCardBusiness = new ComBusinessLayer.BaseBusiness.ICCardBusiness();
            // A blank result counts as a failed read and is reported in a message box.
            string CardNo = iCCardBusiness.ReadCard();
            if (!string.IsNullOrWhiteSpace(CardNo))
            {
                MemberManageUserControlViewModel vm = new MemberManageUserControlViewModel();
                // The card number is resolved through MemberManageUserControlViewModel.GetMember,
                // and its Member is taken only when it carries a non-blank vipid.
                vm.GetMember(CardNo, false, true);

                if (vm.Member != null && !string.IsNullOrWhiteSpace(vm.Member.vipid))
                {
                    this.Member = vm.Member;
                }
            }
            else
            {
                CMessageBox.Show("未读取到有效的信息，读卡失败");
            }
        }
        #endregion

        #region 搜索会员验证
        /// <summary>
        /// 会员验证时搜索
        /// </summary>
        /// <param name="vipid"></param>
        private void SearchMember(string vipid)
        {
            // This is called for each qualifying frame, so an unchanged id with Member loaded
            // returns before any lookup.
            if (LastResultUserID.Equals(vipid) && this.Member != null)
                return;
            LastResultUserID = vipid;
            // Offline mode queries local storage and maps the row to the DTO. Online mode calls
            // the web API.
            if (!CommBusiness.systemParam.IsOnline)
            {
                Models.DBModels.t_vip_info result = memberBusiness.QueryVIP(vipid);
                this.Member = ComBusinessLayer.BaseBusiness.DtoMapper.Convert<Models.DBModels.t_vip_info, Models.DtoModels.t_vip_infoDto>(result);
            }
            else
            {
                // A failed API call clears Member, and a successful one takes the first returned
                // record, or null if the list is empty.
                BusinessResult result = apiMemberBusiness.GetMemberInfoAccurately("", 2, vipid);
                if (result.Success)
                {
                    this.Member = ((List<Models.DtoModels.t_vip_infoDto>)result.Data).FirstOrDefault();
                }
                else
                {
                    this.Member = null;
                }
            }
            // Marks the member as identified by face rather than by card.
            if (this.Member != null)
            {
                //识别方式为刷脸
                this.Member.readbyfaceflag = 1;
            }
        }
        #endregion

        #region 过桥相关操作
        /// <summary>
        /// 绑定菜单项过桥命令
        /// </summary>
        public ICommand MembarCardPayCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.Command.RelayCommand<object>(membarCardPayCommand);
            }
        }
        /// <summary>
        /// Runs the pay callback for the current member and closes the window with isMemberPay set,
        /// unless the callback returns a negative value.
        /// </summary>
        private void membarCardPayCommand(object obj)
        {
            // The command does nothing when the pay button is hidden or no callback was supplied.
            if (this.MemberPayVisibility != Visibility.Visible || MemberPay == null)
            {
                return;
            }
            // An id of 0 is treated as no member loaded.
            if (this.Member == null || this.Member.id == 0)
            {
                CMessageBox.Show(Constants.MemberSearchFirst);
                return;
            }
            // Topmost is turned off while the callback runs. It is turned back on if the callback
            // returns a negative value and the window stays open.
            Topmost = false; 
            if (MemberPay.Invoke(this.Member) < 0)
            {
                Topmost = true; 
                return;
            }
            // The callback succeeded, so the caller can tell a pay exit from a plain OK through
            // isMemberPay.
            isMemberPay = true;
            this.DialogResult = true;
            this.Close();
        }
        #endregion
    }

}
