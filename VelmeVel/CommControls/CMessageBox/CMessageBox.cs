/*
 * Builds modal message windows, sets their text, title, buttons and picture style, shows them, and
 * returns the answer once the window closes. Most methods follow the same path: they create a
 * CMessageBoxWindow through Application.Current.Dispatcher.Invoke, set its properties between that
 * call and a second Invoke, and in the second Invoke apply BaseHelper.WindowTopmoust and block on
 * ShowDialog. Each button visibility and the ImgeStyle string choose which controls and which
 * picture the window shows. The later overloads only translate icons, types and the platform's
 * MessageBoxButton into calls to the core overloads. Several overloads return
 * CMessageBoxResult.None for blank text without opening anything.
 */
using VelmeVel.ViewModelHelper;
using VelmeVel.View.MainManageFolder;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace VelmeVel.CommControls.CMessageBox
{
    /// <summary>
    /// 自定义消息工具类
    /// </summary>
    public class CMessageBox
    {
        #region 自定义提示框

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="cmessageBoxText"></param>
        /// <returns></returns>
        /// <param name="iconKeys">图标键，空为默认图标</param>
        /// <param name="iconType">图片样式（CMessageBoxImage 的值），0 为默认</param>
        public static CMessageBoxResult Show(string cmessageBoxText, int seconds = 0, string warningText = "", string iconKeys = "", int iconType = 0)
        {
            //如果提示信息为空的说
            if (string.IsNullOrWhiteSpace(cmessageBoxText))
            {
                // Null, empty or whitespace-only text returns None and creates no window, so a
                // caller can pass an empty message and read None as "nothing was shown".
                return CMessageBoxResult.None;
            }

            // Contains is an ordinal, case-sensitive match, so "The operation has timed out." is
            // caught but "Timed Out" is not. Any match replaces the whole message with fixed text
            // and sets seconds to 3, overriding whatever the caller passed, 0 included.
            if (cmessageBoxText.Contains("超时") || cmessageBoxText.Contains("timed out"))
            {
                cmessageBoxText = "操作超时";

                seconds = 3;
            }

            // Declared outside the delegate so that the instance created on the UI thread is still
            // reachable here after Invoke returns.
            CMessageBoxWindow cMessageBoxWindow = null;

            // Dispatcher.Invoke runs the delegate on the application's UI thread and blocks until
            // it finishes. When it returns, the window exists and belongs to that thread, whether
            // the caller is the UI thread or a worker thread.
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                // The seconds value goes to the window constructor unchanged. It is 0 unless the
                // caller passed another value or the timeout rule above set it to 3.
                cMessageBoxWindow = new CMessageBoxWindow(seconds);
            }));
           
            // These assignments run on the caller's thread, between the two Invoke calls. They
            // have to come before the second Invoke, because ShowDialog opens the window with
            // whatever values are set by then.
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxWarningText = warningText;
            // Only OK is visible, and the plain message area is shown instead of the inquiry area.
            cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Visible;
            cMessageBoxWindow.InquiryVisibility = Visibility.Collapsed;
            // Any positive iconType becomes its decimal text, and anything else falls back to "1".
            // For example, iconType 3 gives "3", while 0 or -2 gives "1".
            cMessageBoxWindow.ImgeStyle = iconType > 0 ? iconType.ToString() : "1";

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                // ShowDialog blocks inside the delegate until the window closes, so neither Invoke
                // nor this method returns before the user answers.
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            // Read only after ShowDialog has returned, so it holds the window's final answer.
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="caption">标题</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, string warningText = "", int warningTextFontSize = 22)
        {
            //如果提示信息为空的说
            if (string.IsNullOrWhiteSpace(cmessageBoxText))
            {
                return CMessageBoxResult.None;
            }

            // Show("a", "b") with two strings binds to the title-only overload below, because C#
            // prefers a candidate that omits no optional parameters. This Yes/No overload is
            // reached only when warningText or a font size is passed, as in Show("a", "b", "c").
            CMessageBoxWindow cMessageBoxWindow = null;
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
            
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;
            cMessageBoxWindow.MessageBoxWarningText = warningText;
            // The font size defaults to 22, the same value that the four-argument wrapper further
            // down passes.
            cMessageBoxWindow.MessageBoxWarningFontSize = warningTextFontSize;
            cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            // Yes and No take the place of OK, so the caller tells the answers apart by Result; OK
            // and Cancel stay hidden.
            cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Visible;
            cMessageBoxWindow.InquiryVisibility = Visibility.Collapsed;
            cMessageBoxWindow.ImgeStyle = "1";

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="title">标题</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string title)
        {
            // This overload has no blank-text check, so empty text still opens an OK box with the
            // given title.
            CMessageBoxWindow cMessageBoxWindow = null;
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
           
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = title;
            // Uses the same "1" as the first overload's default, so the two boxes differ only in
            // the title and the empty-text check.
            cMessageBoxWindow.ImgeStyle = "1";
            cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Visible;
            cMessageBoxWindow.InquiryVisibility = Visibility.Collapsed;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="caption">标题</param>
        /// <param name="img">图片</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, Image img)
        {
            CMessageBoxWindow cMessageBoxWindow = null;
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
           
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;
            // Both image overloads pair ImgeStyle "0" with ImgHeight 74 and centred text, while
            // the text-only overloads use "1" to "4".
            cMessageBoxWindow.ImgeStyle = "0";
            cMessageBoxWindow.ImgHeight = 74;
            cMessageBoxWindow.textAlignment = HorizontalAlignment.Center;
            // GM belongs to the dispatcher's thread, so the image (made on that thread too) is restyled and
            // added there.
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                img.Stretch = Stretch.None;
                img.VerticalAlignment = VerticalAlignment.Center;
                img.HorizontalAlignment = HorizontalAlignment.Center;
                // A WPF element can have only one logical parent. An Image that already sits in
                // another panel, such as one still shown in an earlier box, makes Children.Add
                // throw InvalidOperationException.
                cMessageBoxWindow.GM.Children.Add(img);

                // The attached Grid.Row can be set after Add and still takes effect. Row 1 puts
                // the picture in the second row of GM; if GM had fewer rows, WPF would place it in
                // the last row.
                Grid.SetRow(img, 1);
            }));
            cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
            // This box shows the inquiry area and hides the plain message area, the reverse of the
            // first three overloads.
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));

            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="caption">标题</param>
        /// <param name="IsPaySuccess">支付状态</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string caption, bool IsPaySuccess, string cmessageBoxText = null)
        {
            // Show("title", true) binds here. The message goes to PayMessageBoxText rather than
            // MessageBoxText, and it stays null when the caller omits it.
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
            
            cMessageBoxWindow.PayMessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;
            cMessageBoxWindow.ImgeStyle = "0";
            cMessageBoxWindow.ImgHeight = 74;
            cMessageBoxWindow.textAlignment = HorizontalAlignment.Center;

            // The image is an element of the window, so it is built and added on the dispatcher's thread.
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                Image img = new Image();

                // Success and failure write to different properties, IsPayMessageOKBoxText and
                // IsPayMessageBoxText, so each branch leaves the other property as the window set
                // it.
                if (IsPaySuccess == true)
                {
                    cMessageBoxWindow.IsPayMessageOKBoxText = "订单支付成功";
                    // The pack URI loads from the resources of the StyleCommon assembly. The file must be
                    // compiled as a Resource at exactly this path, or no image appears.
                    img.Source = new BitmapImage(new System.Uri("/StyleCommon;component/Resource/Img/CommImg/paySuccess.png", System.UriKind.Relative));
                }
                else
                {
                    cMessageBoxWindow.IsPayMessageBoxText = "订单支付失败";
                    img.Source = new BitmapImage(new System.Uri("/StyleCommon;component/Resource/Img/CommImg/payfail.png", System.UriKind.Relative));
                }

                img.Stretch = Stretch.None;
                // Bottom alignment with a 7-unit bottom margin places the status picture at the
                // foot of row 1, unlike the centred caller image in the overload above.
                img.VerticalAlignment = VerticalAlignment.Bottom;
                img.HorizontalAlignment = HorizontalAlignment.Center;
                img.Margin = new Thickness(0, 0, 0, 7);
                cMessageBoxWindow.GM.Children.Add(img);
                Grid.SetRow(img, 1);
            }));
            cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            // OrdinaryMsgVisibility and InquiryVisibility are not set here, so the window's own
            // defaults decide which text area appears.
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));

            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义选项框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="Button">选项按钮</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, CMessageBoxButton Button)
        {
            CMessageBoxWindow cMessageBoxWindow = null;
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
           
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            // Every case of the switch below overwrites this "1": OK and the default branch give
            // "3", and the other three button sets give "2". As a result, "1" never reaches the
            // window from this overload.
            cMessageBoxWindow.ImgeStyle = "1";
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;
            // The default branch treats any value outside the four named ones, for example a cast
            // integer, as OK-only. No title is set in this overload, so the window keeps its own.
            switch (Button)
            {
                case CMessageBoxButton.OK:
                    cMessageBoxWindow.ImgeStyle = "3";
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.OKCancel:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNO:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNoCancel:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "3";
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 房内提醒展示窗体
        /// </summary>
        /// <returns></returns>
        public static string RoomReminderShow()
        {
            CRoomReminderMessageBox messageBox = null;
            // Unlike the message-box overloads, this method creates the window, applies the
            // topmost handling and calls ShowDialog in a single Invoke. The answer comes back as
            // the string Result of CRoomReminderMessageBox rather than as a CMessageBoxResult.
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                messageBox = new CRoomReminderMessageBox();
                BaseHelper.WindowTopmoust(messageBox);
                messageBox.ShowDialog();
            }));
            
            return messageBox.Result;
        }

        /// <summary>
        /// 自定义选项框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="caption">要显示的标题</param>
        /// <param name="CMessageBoxButton">选项按钮</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, CMessageBoxButton CMessageBoxButton)
        {
            // Show(text, caption, CMessageBoxButton.OK) with exactly three arguments binds here,
            // not to the overload with an optional CMessageBoxImage. C# prefers the candidate that
            // omits no optional parameters.
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;

            // Fixed at "2" for every button set. An OK box shown through this overload gets "2",
            // while the same call with a fourth image argument gets "3", even when that argument
            // is CMessageBoxImage.None.
            cMessageBoxWindow.ImgeStyle = "2";
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;
            switch (CMessageBoxButton)
            {
                case CMessageBoxButton.OK:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.OKCancel:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNO:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNoCancel:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));

            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义选项框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="caption">要显示的标题</param>
        /// <param name="CMessageBoxButton">选项按钮</param>
        /// <param name="topmost">置顶</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, CMessageBoxButton CMessageBoxButton, bool topmost)
        {
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
            }));

            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;

            // The button handling matches the three-argument overload above, including the fixed
            // "2" for every button set.
            cMessageBoxWindow.ImgeStyle = "2";
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;
            switch (CMessageBoxButton)
            {
                case CMessageBoxButton.OK:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.OKCancel:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNO:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNoCancel:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义选项框
        /// </summary>
        /// <param name="cmessageBoxText">要显示的文本</param>
        /// <param name="caption">要显示的标题</param>
        /// <param name="CMessageBoxButton">选项按钮</param>
        /// <returns></returns>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, CMessageBoxButton CMessageBoxButton, CMessageBoxImage cMessageBoxImage = CMessageBoxImage.None)
        {
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow();
            }));
           
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            // A blank caption leaves MessageBoxTitle as the window set it, so passing "" does not
            // clear the title.
            if (!string.IsNullOrWhiteSpace(caption))
                cMessageBoxWindow.MessageBoxTitle = caption;
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;
            // The switch picks the buttons and a starting style: "3" for OK and for out-of-range
            // values, "2" for the three sets that ask a question. A CMessageBoxImage other than
            // None then replaces that style with the image's numeric value as text. For example,
            // an OKCancel box with an image passed loses its "2".
            switch (CMessageBoxButton)
            {
                case CMessageBoxButton.OK:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "3";
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.OKCancel:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNO:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNoCancel:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "2";
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.ImgeStyle = "3";
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }
            //自定义图片类型
            if (cMessageBoxImage != CMessageBoxImage.None)
                cMessageBoxWindow.ImgeStyle = ((int)cMessageBoxImage).ToString();
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
           
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 提示并且超时自动关闭
        /// </summary>
        /// <param name="cmessageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static CMessageBoxResult ShowOK(string cmessageBoxText, string caption = "", int seconds = 0)
        {

            // ShowOK("a") and ShowOK("a", "b", 5) bind here. The seconds value goes to the window
            // constructor as in the first overload, but this method has no timeout-text rewrite
            // and no blank-text check.
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow(seconds);
            }));
          
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            if (!string.IsNullOrWhiteSpace(caption))
                cMessageBoxWindow.MessageBoxTitle = caption;
            cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
            // No button layout in this class picks "4" directly. The icon wrapper further down
            // reaches this style when its icon is None.
            cMessageBoxWindow.ImgeStyle = "4";
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Visible;
            cMessageBoxWindow.InquiryVisibility = Visibility.Collapsed;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                //置顶
                cMessageBoxWindow.Topmost = true;
                // Topmost is set to true inside the UI-thread delegate, before WindowTopmoust and
                // ShowDialog run.
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;
        }

        /// <summary>
        /// 自定义文字的消息提示框
        /// </summary>
        /// <param name="cmessageBoxText"></param>
        /// <returns></returns>
        public static CMessageBoxResult BeepShow(string cmessageBoxText)
        {
            //如果提示信息为空的说
            if (string.IsNullOrWhiteSpace(cmessageBoxText))
            {
                return CMessageBoxResult.None;
            }
            // Whitespace text returns None before any window is built, as in the first overload.
            CMessageBoxWindow cMessageBoxWindow = null;
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                // Built with 0 seconds and a second argument of true, which no other method in
                // this class passes.
                cMessageBoxWindow = new CMessageBoxWindow(0, true);
            }));
            
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            // Cancel is the only visible button. No title is set, and the two text-area
            // visibilities are left at the window's defaults.
            cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
            cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
            cMessageBoxWindow.ImgeStyle = "1";
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
            
            return cMessageBoxWindow.Result;

        }

        /// <summary>
        /// 倒计时关闭的弹窗
        /// </summary>
        /// <param name="cmessageBoxText"></param>
        /// <param name="caption"></param>
        /// <param name="CMessageBoxButton"></param>
        /// <param name="seconds"></param>
        /// <returns></returns>
        public static CMessageBoxResult ShowAnswer(string cmessageBoxText, string caption, CMessageBoxButton CMessageBoxButton = CMessageBoxButton.YesNO, int seconds = 0)
        {
            // ShowAnswer("a", "b") binds here with YesNO and 0 seconds. A non-zero seconds value
            // is combined with a question box, unlike ShowOK, which always shows OK.
            CMessageBoxWindow cMessageBoxWindow = null;

            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                cMessageBoxWindow = new CMessageBoxWindow(seconds);
            }));
            
            cMessageBoxWindow.MessageBoxText = cmessageBoxText;
            cMessageBoxWindow.MessageBoxTitle = caption;
            // Fixed at "2" for every button set, as in the three-argument Show.
            cMessageBoxWindow.ImgeStyle = "2";
            cMessageBoxWindow.OrdinaryMsgVisibility = Visibility.Collapsed;
            cMessageBoxWindow.InquiryVisibility = Visibility.Visible;
            switch (CMessageBoxButton)
            {
                case CMessageBoxButton.OK:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.OKCancel:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNO:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;

                case CMessageBoxButton.YesNoCancel:
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Collapsed;
                    break;

                default:
                    cMessageBoxWindow.OKButtonVisibility = Visibility.Visible;
                    cMessageBoxWindow.YesButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.NoButtonVisibility = Visibility.Collapsed;
                    cMessageBoxWindow.CancelButtonVisibility = Visibility.Collapsed;
                    break;
            }
            Application.Current.Dispatcher.Invoke(new System.Action(delegate
            {
                BaseHelper.WindowTopmoust(cMessageBoxWindow);
                cMessageBoxWindow.ShowDialog();
            }));
           
            return cMessageBoxWindow.Result;
        }
        #endregion

        #region 图标、类型、按钮的重载

        /// <summary>
        /// 带图标的消息提示框
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, CMessageBoxIcon icon, string caption = "")
        {
            // The four arguments bind to the overload that takes a CMessageBoxImage. An icon that
            // maps to None keeps the OK style "3"; any mapped icon replaces it with that image's
            // style.
            return Show(cmessageBoxText, caption, CMessageBoxButton.OK, ToImage(icon));
        }

        /// <summary>
        /// 带图片样式的消息提示框
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, CMessageBoxImage image, string caption = "")
        {
            // Same path as the icon overload above, without the mapping step.
            return Show(cmessageBoxText, caption, CMessageBoxButton.OK, image);
        }

        /// <summary>
        /// 按消息类型的提示框
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, CMessageBoxType type, string caption = "")
        {
            // With CMessageBoxImage.None, the box is OK-only with style "3" and shows the caption
            // if it is not blank.
            return Show(cmessageBoxText, caption, CMessageBoxButton.OK, CMessageBoxImage.None);
        }

        /// <summary>
        /// 按消息类型的提示框
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, MessageType type, string caption = "")
        {
            // Every call passes CMessageBoxImage.Warning, so it shows an OK box in the Warning
            // image's style.
            return Show(cmessageBoxText, caption, CMessageBoxButton.OK, CMessageBoxImage.Warning);
        }

        /// <summary>
        /// 使用系统按钮枚举的选项框
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, MessageBoxButton button)
        {
            // Maps the platform's MessageBoxButton onto CMessageBoxButton, including YesNo to
            // YesNO. OK and any other value fall through to the OK-only box. The target overload
            // sets no title, so no caption is shown from this path.
            switch (button)
            {
                case MessageBoxButton.OKCancel:
                    return Show(cmessageBoxText, CMessageBoxButton.OKCancel);
                case MessageBoxButton.YesNo:
                    return Show(cmessageBoxText, CMessageBoxButton.YesNO);
                case MessageBoxButton.YesNoCancel:
                    return Show(cmessageBoxText, CMessageBoxButton.YesNoCancel);
                default:
                    return Show(cmessageBoxText, CMessageBoxButton.OK);
            }
        }

        /// <summary>
        /// 带标题、警示文字的是/否选项框（即 Show(text, caption, warningText)）
        /// </summary>
        public static CMessageBoxResult Show(string cmessageBoxText, string caption, string warningText, CMessageBoxButton CMessageBoxButton)
        {
            // Only the literal 0 converts implicitly to an enum, so 22 cannot bind to this
            // method's CMessageBoxButton parameter. The call therefore goes to the warning-text
            // overload, which shows Yes and No and returns None for blank text.
            return Show(cmessageBoxText, caption, warningText, 22);
        }

        /// <summary>
        /// 带图标的选项框
        /// </summary>
        public static CMessageBoxResult ShowAnswer(string cmessageBoxText, string caption, CMessageBoxButton CMessageBoxButton, CMessageBoxIcon icon)
        {
            // Calls Show, not ShowAnswer, so the window comes from the parameterless constructor
            // with no seconds value. Its style follows the button set ("3" for OK, "2" otherwise)
            // unless the icon maps to an image.
            return Show(cmessageBoxText, caption, CMessageBoxButton, ToImage(icon));
        }

        /// <summary>
        /// 带图标的确认提示
        /// </summary>
        public static CMessageBoxResult ShowOK(string cmessageBoxText, string caption, CMessageBoxIcon icon)
        {
            // An icon of None goes to ShowOK, which gives style "4", the explicit Topmost = true
            // and 0 seconds. Any other icon goes to the four-argument Show and that image's style,
            // without the explicit Topmost setting.
            return icon == CMessageBoxIcon.None ? ShowOK(cmessageBoxText, caption) : Show(cmessageBoxText, caption, CMessageBoxButton.OK, ToImage(icon));
        }

        /// <summary>
        /// Warning, Information and Question map to the CMessageBoxImage values of the same names.
        /// Every other icon, None included, maps to CMessageBoxImage.None, which the four-argument
        /// Show treats as "keep the button-based style".
        /// </summary>
        private static CMessageBoxImage ToImage(CMessageBoxIcon icon)
        {
            switch (icon)
            {
                case CMessageBoxIcon.Warning:
                    return CMessageBoxImage.Warning;
                case CMessageBoxIcon.Information:
                    return CMessageBoxImage.Information;
                case CMessageBoxIcon.Question:
                    return CMessageBoxImage.Question;
                default:
                    return CMessageBoxImage.None;
            }
        }

        #endregion

        /// <summary>
        /// 弹窗提示并自动关闭(参数为 消息内容 显示秒数)
        /// </summary>
        /// <param name="tsMsg"></param>
        /// <param name="seconds"></param>
        public static void ShowSuccess(string tsMsg, int seconds = 1)
        {
            // Unlike the other methods, this creates and shows the window on the calling thread
            // without Dispatcher.Invoke. It therefore has to be called from a thread that can own
            // WPF windows, normally the UI thread. The seconds value defaults to 1 and goes to the
            // OKWindowView constructor.
            var normarWindow = new OKWindowView(tsMsg, seconds) { Topmost = true };
            // ShowDialog blocks until the window closes. The method returns void, so the window's
            // outcome is not passed back to the caller.
            normarWindow.ShowDialog();
        }
    }
}
