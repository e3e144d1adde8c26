/*
 * Lets the user pick colours for the room-card, hand-card and user (staff) skins, then refreshes a
 * preview of the state that was edited. Each of the three click handlers follows the same path. It
 * opens a colour dialog just below and to the right of the pointer, seeded with the button's
 * current background. On OK it writes the chosen colour as a string into the skin property named
 * by the button's CommandParameter. It then copies that state's border, fill and text colours,
 * chosen by the button's Tag, into the preview properties. All three handlers rely on the vm field
 * set by the constructor.
 */
using StyleCommon.CommControls;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VelmeVel.View.SetManageFolder
{
    /// <summary>
    /// AppearanceSettingUserControl.xaml 的交互逻辑
    /// </summary>
    public partial class AppearanceSettingUserControl : UserControl
    {
        /// <summary>
        /// Shared view model. Only the constructor sets it, and only outside design mode; every
        /// click handler reads its skin objects and writes its preview properties.
        /// </summary>
        ViewModel.SetManageFolder.AppearanceSettingUserControlViewModel vm;
        public AppearanceSettingUserControl()
        {
            InitializeComponent();
            //这里写没用，显示设计器不再异常(前提在xaml中绑定了属性)
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            // The same instance becomes the DataContext and the field, so XAML bindings and the
            // handlers see the same skin objects.
            this.DataContext = vm = new ViewModel.SetManageFolder.AppearanceSettingUserControlViewModel();
        }

        /// <summary>
        /// Handles the room-card colour buttons. CommandParameter must hold the exact name of a
        /// string property on t_appearancesettingDto. Tag picks which room state's preview is
        /// refreshed.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            //调用系统选色对话框，选择颜色
            var positon = Mouse.GetPosition(this);
            // PointToScreen turns the control-relative pointer position into screen coordinates,
            // so the dialog opens next to the pointer wherever the control sits on screen.
            var worldPositon = this.PointToScreen(positon);
            // A 10-pixel offset on each axis keeps the dialog off the pointer, and Convert.ToInt32
            // rounds the double coordinates to whole pixels. For example, a screen point of
            // (350.4, 220.6) opens the dialog at (360, 231).
            MyColorDlg colorDialog = new MyColorDlg(Convert.ToInt32(worldPositon.X + 10), Convert.ToInt32(worldPositon.Y + 10));
            //设置颜色
            colorDialog.Color = System.Drawing.ColorTranslator.FromHtml(button.Background?.ToString()?.ToLower());


            // Only OK applies the colour. If the dialog is cancelled, neither the skin object nor
            // the preview changes.
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //选择后的颜色
                System.Drawing.SolidBrush newcolor = new System.Drawing.SolidBrush(colorDialog.Color);
                //转为画刷
                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(newcolor.Color.A, newcolor.Color.R, newcolor.Color.G, newcolor.Color.B));
                //通过text标准已经绑定属性名(界面标签属性如roomcontent)(btn命名为roomcontentbtn?)
                //通过命名获取已经绑定的属性(无法lambda表达式生成数据库字段名，只好从循环list中查找)
                var t = vm.SelectRoomCardSkin as Models.DtoModels.t_appearancesettingDto;

                //翻用户皮肤属性，对应填上色值(6个)
                //翻用户皮肤属性，对应填上色值(12个)
                foreach (var item in t.GetType().GetProperties())
                {
                    // The name match is exact and case-sensitive. If no property matches, nothing
                    // is written, but the switch below still refreshes the preview from the
                    // unchanged values.
                    if (item.Name == button.CommandParameter?.ToString())
                    {
                        // SolidColorBrush.ToString yields an "#AARRGGBB" string; opaque red is
                        // stored as "#FFFF0000". The matched property must accept a string, or
                        // SetValue throws.
                        item.SetValue(t, brush.ToString());
                    }

                }
                //房间界面
                switch (button.Tag.ToString())
                {
                    // The preview properties are refreshed by hand from the updated skin. The
                    // three reads bring the just-written colour into the preview, together with
                    // the other two colours of the same state.
                    case "kf":
                        //不是双向绑定
                        vm.RoomBoderColor = t.kxroombodercolor;
                        vm.RoomColor = t.kxroomcolor;
                        vm.RoomContentColor = t.kxroomcontentcolor;
                        // Sets the one-character label shown on the preview card, so the preview
                        // shows which state is being edited.
                        vm.RoomContent = "空";
                        break;
                    case "jk":
                        vm.RoomBoderColor = t.rkroombodercolor;
                        vm.RoomColor = t.rkroomcolor;
                        vm.RoomContentColor = t.rkroomcontentcolor;
                        vm.RoomContent = "进";
                        break;
                    case "yy":
                        vm.RoomBoderColor = t.yyroombodercolor;
                        vm.RoomColor = t.yyroomcolor;
                        vm.RoomContentColor = t.yyroomcontentcolor;
                        vm.RoomContent = "约";
                        break;
                    case "zf":
                        vm.RoomBoderColor = t.zfroombodercolor;
                        vm.RoomColor = t.zfroomcolor;
                        vm.RoomContentColor = t.zfroomcontentcolor;
                        vm.RoomContent = "脏";
                        break;
                    case "xx":
                        vm.RoomBoderColor = t.xxroombodercolor;
                        vm.RoomColor = t.xxroomcolor;
                        vm.RoomContentColor = t.xxroomcontentcolor;
                        vm.RoomContent = "休";
                        break;
                    case "wx":
                        vm.RoomBoderColor = t.wxroombodercolor;
                        vm.RoomColor = t.wxroomcolor;
                        vm.RoomContentColor = t.wxroomcontentcolor;
                        vm.RoomContent = "修";
                        break;
                    // For any other Tag the skin property is already updated, but the preview
                    // keeps showing the previous state.
                    default:
                        break;
                }


            }


        }

        /// <summary>
        /// The same flow as the room handler, but it edits SelectHandCardSkin and the hand-card
        /// preview properties. No preview label is set here.
        /// </summary>
        private void HandCardClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            //调用系统选色对话框，选择颜色
            var positon = Mouse.GetPosition(this);
            var worldPositon = this.PointToScreen(positon);
            MyColorDlg colorDialog = new MyColorDlg(Convert.ToInt32(worldPositon.X + 10), Convert.ToInt32(worldPositon.Y + 10));
            //设置颜色
            colorDialog.Color = System.Drawing.ColorTranslator.FromHtml(button.Background?.ToString()?.ToLower());


            // A cancelled dialog leaves the hand-card skin and preview unchanged.
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //选择后的颜色
                System.Drawing.SolidBrush newcolor = new System.Drawing.SolidBrush(colorDialog.Color);
                //转为画刷
                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(newcolor.Color.A, newcolor.Color.R, newcolor.Color.G, newcolor.Color.B));
                //通过text标准已经绑定属性名(界面标签属性如roomcontent)(btn命名为roomcontentbtn?)
                //通过命名获取已经绑定的属性(无法lambda表达式生成数据库字段名，只好从循环list中查找)
                var t = vm.SelectHandCardSkin as Models.DtoModels.t_appearancesettingDto;


                //翻用户皮肤属性，对应填上色值(6个)
                //翻用户皮肤属性，对应填上色值(12个)
                foreach (var item in t.GetType().GetProperties())
                {
                    // As in the room handler, CommandParameter has to match a property name
                    // exactly for the colour to be stored.
                    if (item.Name == button.CommandParameter?.ToString())
                    {
                        // Stored in the same "#AARRGGBB" form that the preview properties are
                        // later assigned from.
                        item.SetValue(t, brush.ToString());
                    }

                }



                //手牌界面
                switch (button.Tag.ToString())
                {
                    // Each case copies the border, fill and text colours of one hand-card state
                    // into the preview.
                    case "kx":
                        //不是双向绑定
                        vm.HandCardBoderColor = t.kxhandcardbodercolor;
                        vm.HandCardColor = t.kxhandcardcolor;
                        vm.HandCardContentColor = t.kxhandcardcontentcolor;
                        break;
                    case "zy":
                        vm.HandCardBoderColor = t.zyhandcardbodercolor;
                        vm.HandCardColor = t.zyhandcardcolor;
                        vm.HandCardContentColor = t.zyhandcardcontentcolor;
                        break;
                    case "ty":
                        vm.HandCardBoderColor = t.tyhandcardbodercolor;
                        vm.HandCardColor = t.tyhandcardcolor;
                        vm.HandCardContentColor = t.tyhandcardcontentcolor;
                        break;
                    case "wx":
                        vm.HandCardBoderColor = t.wxhandcardbodercolor;
                        vm.HandCardColor = t.wxhandcardcolor;
                        vm.HandCardContentColor = t.wxhandcardcontentcolor;
                        break;
                    case "ds":
                        vm.HandCardBoderColor = t.dshandcardbodercolor;
                        vm.HandCardColor = t.dshandcardcolor;
                        vm.HandCardContentColor = t.dshandcardcontentcolor;
                        break;
                    case "sd":
                        vm.HandCardBoderColor = t.sdhandcardbodercolor;
                        vm.HandCardColor = t.sdhandcardcolor;
                        vm.HandCardContentColor = t.sdhandcardcontentcolor;
                        break;
                    // If the Tag matches no case, the preview is not refreshed.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// The same flow again, for SelectUserSkin and the user preview, which also carries a
        /// one-character label.
        /// </summary>
        private void UserClick(object sender, RoutedEventArgs e)
        {
            var button = sender as Button;

            //调用系统选色对话框，选择颜色
            var positon = Mouse.GetPosition(this);
            var worldPositon = this.PointToScreen(positon);
            MyColorDlg colorDialog = new MyColorDlg(Convert.ToInt32(worldPositon.X + 10), Convert.ToInt32(worldPositon.Y + 10));
            //设置颜色
            colorDialog.Color = System.Drawing.ColorTranslator.FromHtml(button.Background?.ToString()?.ToLower());


            // Only an OK result changes the user skin and the preview.
            if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                //选择后的颜色
                System.Drawing.SolidBrush newcolor = new System.Drawing.SolidBrush(colorDialog.Color);
                //转为画刷
                SolidColorBrush brush = new SolidColorBrush(Color.FromArgb(newcolor.Color.A, newcolor.Color.R, newcolor.Color.G, newcolor.Color.B));
                //通过text标准已经绑定属性名(界面标签属性如roomcontent)(btn命名为roomcontentbtn?)
                //通过命名获取已经绑定的属性(无法lambda表达式生成数据库字段名，只好从循环list中查找)
                var t = vm.SelectUserSkin as Models.DtoModels.t_appearancesettingDto;


                //翻用户皮肤属性，对应填上色值(6个)
                //翻用户皮肤属性，对应填上色值(12个)
                foreach (var item in t.GetType().GetProperties())
                {
                    // The exact-name match against CommandParameter decides which user-skin colour
                    // is stored.
                    if (item.Name == button.CommandParameter?.ToString())
                    {
                        // The value is written straight into the selected user-skin object, so
                        // anything holding that same object sees the change.
                        item.SetValue(t, brush.ToString());
                    }

                }



                //人员界面
                switch (button.Tag.ToString())
                {
                    case "kx":
                        //不是双向绑定
                        vm.UserBoderColor = t.kxuserbodercolor;
                        vm.UserColor = t.kxusercolor;
                        vm.UserContentColor = t.kxusercontentcolor;
                        vm.UserContent = "空";
                        break;
                    // Both "sz" and "wsz" show the same label and differ only in the colours they
                    // copy.
                    case "sz":
                        vm.UserBoderColor = t.szuserbodercolor;
                        vm.UserColor = t.szusercolor;
                        vm.UserContentColor = t.szusercontentcolor;
                        vm.UserContent = "派";
                        break;
                    case "wsz":
                        vm.UserBoderColor = t.wszuserbodercolor;
                        vm.UserColor = t.wszusercolor;
                        vm.UserContentColor = t.wszusercontentcolor;
                        vm.UserContent = "派";
                        break;
                    case "yy":

                        vm.UserBoderColor = t.yyuserbodercolor;
                        vm.UserColor = t.yyusercolor;
                        vm.UserContentColor = t.yyusercontentcolor;
                        vm.UserContent = "约";
                        break;
                    case "qj":
                        vm.UserBoderColor = t.qjuserbodercolor;
                        vm.UserColor = t.qjusercolor;
                        vm.UserContentColor = t.qjusercontentcolor;
                        vm.UserContent = "假";
                        break;
                    case "xx":
                        vm.UserBoderColor = t.xxuserbodercolor;
                        vm.UserColor = t.xxusercolor;
                        vm.UserContentColor = t.xxusercontentcolor;
                        vm.UserContent = "休";
                        break;
                    // Unlike the other two handlers, any unmatched Tag here still refreshes the
                    // preview. It uses the "qj" colours with its own label.
                    default:
                        vm.UserBoderColor = t.qjuserbodercolor;
                        vm.UserColor = t.qjusercolor;
                        vm.UserContentColor = t.qjusercontentcolor;
                        vm.UserContent = "圈";
                        break;
                }
            }
        }
    }
}
