/*
 * Caches user photos on local disk. DownUserImage builds a resized download address for each
 * user's imgurl and maps it to a path under a DownImage folder beside the executable. It calls
 * DownLoad only for files not already there. GetLocalImagePath keeps every target inside that
 * folder. DownLoad streams the HTTP response into the file and removes it again if the transfer
 * fails, so a broken file is never taken for a cached one.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace ComBusinessLayer.BaseBusiness
{
    public class ImgBusiness : IimgBusiness
    {

        public void DownUserImage(List<sys_user> list)
        {
            double h = 128;
            if (list.Count <= 0)
            {
                return;
            }
            try
            {
                foreach (sys_user userinfo in list)
                {
                    if (!string.IsNullOrWhiteSpace(userinfo.imgurl))
                    {
                        // The requested height is derived from h: 128 / 7 * 5 is about 91.4,
                        // truncated to 91 and doubled to 182, giving the query resize,h_182.
                        int resize = (int)(h / 7 * 5);
                        resize *= 2;
                        string str = "?x-oss-process=image/resize,h_" + resize.ToString();
                        string photofrom = Constants.DownImgURI + "/" + userinfo.imgurl + str; //文件下载路径
                        string subfilename = userinfo.imgurl.Replace('/', '\\');
                        string localfile = GetLocalImagePath(AppDomain.CurrentDomain.BaseDirectory + "DownImage\\", subfilename);  //文件下载存放到本地路径
                        if (localfile == null)
                        {
                            continue;
                        }
                        if (!File.Exists(localfile))  //文件是否存在
                        {
                            DownLoad(photofrom, localfile);
                        }
                    }
                }
            }
            catch
            { }
        }

        private static string GetLocalImagePath(string basedir, string subfilename)
        {
            try
            {
                string fullbase = Path.GetFullPath(basedir);
                string fullpath = Path.GetFullPath(fullbase + subfilename);
                // Both paths are made absolute first, so an imgurl whose .. segments climb out of
                // the base folder fails the prefix test and yields null; paths that make
                // GetFullPath throw also yield null, and the caller skips that user.
                return fullpath.StartsWith(fullbase, StringComparison.OrdinalIgnoreCase) ? fullpath : null;
            }
            catch
            {
                return null;
            }
        }

        public void DownLoad(string sourcefile, string destfile)
        {
            bool created = false;
            try
            {
                string path = destfile.Substring(0, destfile.LastIndexOf('\\'));
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                using (FileStream fs = new FileStream(destfile, FileMode.Create, FileAccess.Write))
                {
                    // Set only once the file has been opened, so the cleanup below deletes a file
                    // this call created and never one it failed to open.
                    created = true;
                    HttpWebRequest httpRequest = (HttpWebRequest)HttpWebRequest.Create(sourcefile);
                    httpRequest.Referer = "http://cloud.example/pc/";
                    Stream stream = ((System.Net.HttpWebResponse)httpRequest.GetResponse()).GetResponseStream();
                    byte[] bt = new byte[10000];
                    int size = -1;
                    while ((size = stream.Read(bt, 0, bt.Length)) > 0)
                    {
                        fs.Write(bt, 0, size);
                    }
                    fs.Flush();
                    fs.Close();
                }
            }
            catch
            {
                if (created)
                {
                    try { File.Delete(destfile); } catch { }
                }
            }
        }
    }
}
