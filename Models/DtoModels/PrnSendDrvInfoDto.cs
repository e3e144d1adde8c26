/*
 * Describes one receipt and draws it in two ways: as a PrintPage handler onto a printer page, or
 * as a PNG file. PrnTicketInfoList holds the receipt lines in order; DriverPrintHandle draws each
 * entry as a logo image when its path is longer than 5 characters, and as a text line otherwise.
 * After the lines it may add an unlock QR code with a caption and a run of dot lines.
 * ReceiptLength and FeedingEndLines are numeric strings parsed while drawing. PrintTicketImage
 * draws only the text onto a tall bitmap, saves it to a temp file, crops it to the used height and
 * writes the result.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Drawing.Printing;
using Models.PrintModels;
using System.IO;

namespace Models.DtoModels
{
    /// <summary>
    /// 小票打印机驱动信息
    /// </summary>
    [Serializable]
    public class PrnSendDrvInfoDto : NotificationObject
    {
        /// <summary>
        /// Backing field for PrnTicketInfoList; both drawing methods read the list through the
        /// property.
        /// </summary>
        private List<PrnTicketInfo> m_PrnTicketInfoList;

        /// <summary>
        /// 打印的小票类型（0正式收银小票，1预打印小票）
        /// </summary>
        public int ReceiptType = 0;
        /// <summary>
        /// 小票上要打印的内容
        /// </summary>
        public List<PrnTicketInfo> PrnTicketInfoList
        {
            get
            {
                return m_PrnTicketInfoList;
            }
            set
            {
                m_PrnTicketInfoList = value;
                // Raises the change notification on every assignment, including when the same list
                // is assigned again.
                RaisePropertyChanged("PrnTicketInfoList");
            }
        }
        /// <summary>
        /// 小票头部图片路径
        /// </summary>
        public string HeadLogoUrl = "";
        /// <summary>
        /// 小票尾部图片路径
        /// </summary>
        public string EndLogoUrl = "";
        /// <summary>
        /// 结尾打印的空行数
        /// </summary>
        public string FeedingEndLines = "0";
        /// <summary>
        /// 小票的长度
        /// </summary>
        public string ReceiptLength = "32";
        /// <summary>
        /// 小票上要打印的条形码账单号
        /// </summary>
        public string sPrnBillNo = "";
        /// <summary>
        /// 原始支付二维码
        /// </summary>
        public string SourceQrcodeURI = "";
        /// <summary>
        /// 要打印的原始支付二维码内容
        /// </summary>
        public string SourceQrcodeText = "";
        /// <summary>
        /// 开锁二维码
        /// </summary>
        public string OpenLockQrcodeURI = "";
        /// <summary>
        /// 小票上的条形码是否打印
        /// </summary>
        public bool bPrnBillNoBarCode = false;

        /// <summary>
        /// Starts with an empty list, so both drawing methods see a count of 0 rather than null.
        /// The list is assigned through the setter, so a notification is raised here too.
        /// </summary>
        public PrnSendDrvInfoDto()
        {
            PrnTicketInfoList = new List<PrnTicketInfo>();
        }
        /// <summary>
        /// 设置字体
        /// </summary>
        /// <param name="sFontName">字体</param>
        /// <param name="iFontNo">字号大小</param>
        /// <param name="iSolid">字体粗体</param>
        /// <param name="iUnderline">字体下划线</param>
        /// <returns></returns>
        private static Font PrnSetFont(string sFontName, int iFontNo, int iSolid, int iUnderline)
        {
            // Only the value 1 turns bold or underline on; any other value means off. Bold also
            // enlarges the font by 3 points: size 9 bold gives 12pt, while size 9 underlined stays
            // 9pt.
            Font aFont = null;
            if (iUnderline == 1)
            {
                if (iSolid == 1)
                {
                    aFont = new Font(sFontName, (iFontNo + 3), (FontStyle.Bold | FontStyle.Underline));
                }
                else
                {
                    aFont = new Font(sFontName, iFontNo, FontStyle.Underline);
                }
            }
            else
            {
                if (iSolid == 1)
                {
                    aFont = new Font(sFontName, (iFontNo + 3), FontStyle.Bold);
                }
                else
                {
                    aFont = new Font(sFontName, iFontNo, FontStyle.Regular);
                }
            }

            return aFont;
        }
        /// <summary>
        /// 打印事件，用来给打印机驱动传参
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void DriverPrintHandle(object sender, PrintPageEventArgs e)
        {
            // Any exception raised while drawing stops this page without reaching the print
            // controller; whatever was drawn up to that point stays on the page. Examples are an
            // unreadable image, a non-numeric ReceiptLength or a null font field.
            try
            {
                // With nothing to print the page is left blank. HasMorePages is never set, so the
                // document always ends after this one page.
                if (PrnTicketInfoList == null || PrnTicketInfoList.Count <= 0)
                {
                    return;
                }
                string sPrnLineStr = "";
                // Running vertical position in page units; every drawn image, line, QR code and
                // end line moves it down.
                double ilineheigth = 0;
                double istartX = 0;
                // iImageHeigth is read again after the loop to size the gap before the end lines.
                // It then holds the last logo's height, 72 after a QR code, or 100 if no image was
                // drawn.
                int iImageWidth = 100;
                int iImageHeigth = 100;

                Font aFont = new Font("宋体", 9, FontStyle.Bold);
                Brush aBrush = new SolidBrush(Color.Black);
                // Display units on a printer are 1/100 inch, so all offsets and sizes below are in
                // hundredths of an inch.
                e.Graphics.PageUnit = GraphicsUnit.Display;

                foreach (var item in PrnTicketInfoList)
                {
                    if (!(string.IsNullOrWhiteSpace(item.sPrnLogoPath)) && item.sPrnLogoPath.Length > 5)
                    {
                        // Printable width is ReceiptLength characters at 6.25 units each; the
                        // default "32" gives 200.
                        int iwidth = (int)(int.Parse(ReceiptLength) * 6.25);
                        ilineheigth += 15;
                        Image aImage = Image.FromFile(item.sPrnLogoPath);
                        iImageWidth = item.imagewidth;
                        // Only the width is clamped; the height stays as given. For example, a
                        // 300-wide logo on a 200-wide receipt is drawn 200 wide at its original
                        // height.
                        if (iImageWidth > iwidth)
                        {
                            iImageWidth = iwidth;
                        }

                        iImageHeigth = item.imageheigth;
                        // Centers the image horizontally: with a width of 200 and an image 120
                        // wide, x = (200 - 120) / 2 = 40.
                        Rectangle Destrec = new Rectangle((int)Convert.ToInt16((iwidth - iImageWidth) / 2), (int)ilineheigth, iImageWidth, iImageHeigth);
                        // The whole source image is scaled into Destrec, whatever its pixel size.
                        e.Graphics.DrawImage(aImage, Destrec, 0, 0, aImage.Width, aImage.Height, GraphicsUnit.Pixel);
                        // Leaves 15 units below the image, matching the 15 added above it.
                        ilineheigth += iImageHeigth + 15;
                    }
                    else
                    {
                        sPrnLineStr = item.sPrnLineStr;

                        // Font size, bold and underline come from each entry; if any of them is
                        // null, .Value throws and the outer catch ends the page.
                        aFont = PrnSetFont("宋体", item.iPrnFontNo.Value, item.iSolid.Value, item.iUnderLine.Value);
                        e.Graphics.DrawString(sPrnLineStr, aFont, aBrush, (int)istartX, (int)ilineheigth);

                        // Line spacing is the font size plus 10: a size 9 line moves the position
                        // down 19 units. The bold enlargement of 3 is not added to the spacing.
                        ilineheigth += (item.iPrnFontNo.Value + 10);
                        // istartX stays 0 throughout this method, so every line starts at the left
                        // edge.
                        istartX = 0;
                    }

                }
                #region 在小票底部打印二维码

                // The QR block is skipped when the path is blank or the file does not exist.
                if (!string.IsNullOrWhiteSpace(OpenLockQrcodeURI) && File.Exists(OpenLockQrcodeURI))
                {
                    aFont = new Font("宋体", 9, FontStyle.Regular);

                    ilineheigth += 10;
                    int iwidth = (int)(int.Parse(ReceiptLength) * 6.25);
                    Image Qrcodeimg = Image.FromFile(OpenLockQrcodeURI);
                    // The QR code is always drawn 72 by 72, whatever the source image's size.
                    iImageWidth = 72;
                    iImageHeigth = 72;
                    Rectangle Qrcodeimgrec = new Rectangle((int)Convert.ToInt16((iwidth - iImageWidth) / 2), (int)ilineheigth, iImageWidth, iImageHeigth);
                    e.Graphics.DrawImage(Qrcodeimg, Qrcodeimgrec, 0, 0, Qrcodeimg.Width, Qrcodeimg.Height, GraphicsUnit.Pixel);
                    Qrcodeimg.Dispose();
                    // The caption goes 10 units below the code. Its text is SourceQrcodeText, not
                    // anything read from the QR image.
                    ilineheigth = ilineheigth + iImageHeigth + 10;
                    // The caption starts at (width - 170) / 2, which is 15 for a width of 200. The
                    // position does not move after the caption, so the end-line gap below starts
                    // from the caption's top.
                    e.Graphics.DrawString(SourceQrcodeText, aFont, aBrush, (int)Convert.ToInt16((iwidth - 170) / 2), (int)ilineheigth);
                }
                #endregion

                #region 打印结尾logo
                // The inner catch means a non-numeric FeedingEndLines only drops the end lines;
                // everything drawn before is kept.
                try
                {
                    if (int.Parse(FeedingEndLines) > 0)
                    {
                        // The gap is half of iImageHeigth: 36 after a QR code, or 50 if no image
                        // was drawn.
                        ilineheigth += (iImageHeigth / 2);

                        for (int iEndLog = 1; iEndLog <= int.Parse(FeedingEndLines); iEndLog++)
                        {
                            sPrnLineStr = ".";
                            aFont = PrnSetFont("宋体", 9, 0, 0);
                            e.Graphics.DrawString(sPrnLineStr, aFont, aBrush, (int)istartX, (int)ilineheigth);

                            ilineheigth += (10);
                            istartX = 0;
                        }
                    }
                }
                catch
                {

                }
                #endregion
            }
            catch
            {

            }
        }

        /// <summary>
        /// 从打印对象列表打印成图片（方法一）
        /// </summary>
        /// <param name="filename">生成图片文件名</param>
        /// <returns></returns>
        public int PrintTicketImage(string filename)
        {
            // Returns -1 for an empty list, -2 if the temp file is missing after saving, and 1 on
            // success. Exceptions from drawing, saving or deleting are not caught here and reach
            // the caller.
            if (PrnTicketInfoList == null || PrnTicketInfoList.Count <= 0)
            {
                return -1;
            }
            // Output goes to the wechatTicket folder under the application base directory, as
            // <filename>.png. A <filename>_temp.png is used while the image is built.
            string sAddress = AppDomain.CurrentDomain.BaseDirectory + "wechatTicket";
            string imageUrl = sAddress + @"\" + filename + ".png";
            string sPrnLineStr = "";
            // The first line starts at x = 5 and y = 20; every later line starts at x = 0.
            double ilineheigth = 20;
            double istartX = 5;
            int imageWidth = 400;

            // The 10000-pixel-high canvas fits about 430 lines at 23 pixels each; lines beyond
            // that fall outside the bitmap.
            Bitmap img = new Bitmap(imageWidth, 10000);//实例化一个Bitmap  
            Graphics g = Graphics.FromImage(img);//实例化一个画布  
            g.Clear(Color.White);//画布采用白色背  

            //画文字
            Font font = new Font("宋体", 13);
            Brush brush = new SolidBrush(Color.Black);
            // Only the line text is used: logo paths and per-line font settings are ignored, and
            // every line is drawn in 13pt regular.
            foreach (PrnTicketInfo pInfo in PrnTicketInfoList)
            {
                sPrnLineStr = pInfo.sPrnLineStr;
                g.DrawString(sPrnLineStr, font, brush, (int)istartX, (int)ilineheigth); //画文字  
                ilineheigth += 23;
                istartX = 0;
            }

            // Any earlier temp file is deleted first so the save writes a fresh file.
            string tempPath = sAddress + @"\" + filename + "_temp.png";
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }

            img.Save(tempPath, System.Drawing.Imaging.ImageFormat.Png);
            g.Dispose();
            img.Dispose();
            if (!File.Exists(tempPath))
            {
                return -2;
            }

            Image original = Image.FromFile(tempPath);
            // The crop height is the final y position plus 50. For example, 10 lines end at 20 +
            // 230 = 250, giving a 300-pixel-high image.
            Rectangle destRect = new Rectangle(0, 0, imageWidth, (int)ilineheigth + 50);
            Bitmap tempBG = new Bitmap(destRect.Width, destRect.Height);
            using (Graphics gBG = Graphics.FromImage(tempBG))
            {
                // Source and destination rectangles are the same size, so the top part of the temp
                // image is copied 1:1.
                gBG.DrawImage(original, new Rectangle(0, 0, destRect.Width, destRect.Height),
                    destRect, GraphicsUnit.Pixel);
            }
            if (File.Exists(imageUrl))
            {
                File.Delete(imageUrl);
            }
            tempBG.Save(imageUrl, ImageFormat.Png);
            tempBG.Dispose();
            // The reloaded image is disposed before the temp file is deleted, because
            // Image.FromFile keeps the file locked until disposal.
            original.Dispose();
            File.Delete(tempPath);
            return 1;
        }
    }
}
