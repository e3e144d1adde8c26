/*
 * Packages local data for upload and trims old files. A copy of the SQLite database and the recent
 * daily logs are each zipped in a working folder under the application base directory and sent by
 * FTP using the server settings in Constants, each returning 1 on success or -1 on failure.
 * Housekeeping methods delete logs older than 30 days and downloads older than 15 days, and
 * BackupDB keeps timestamped database copies. A ticket image upload posts a file's raw bytes over
 * HTTP with payment identifiers in request headers and returns the server's response text.
 */
using Aliyun.OSS;
using AutoMapper;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using ComBusinessLayer.WebApiBusiness;
using ICSharpCode.SharpZipLib.Zip;
using Models.ClientModels;
using Models.DtoModels;
using Newtonsoft.Json;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Security.Policy;
using System.Text;
using System.Windows;

namespace ComBusinessLayer.BaseBusiness

{
    /// <summary>
    /// 上传日志和数据库
    /// </summary>
    public class UpLogBusiness : IUpLogBusiness
    {

        /// <summary>
        /// 上传Log文件和数据库
        /// </summary>
        /// <returns></returns>
        public int UpLoadDBLogALL()
        {

            // Both uploads always run, even if the first one fails.
            var UpLoadResult1 = UpLoadDataBase();
            var UpLoadResult2 = UpLoadLogFile();

            // Success needs both to succeed. Example: database 1 and log -1 gives -1.
            if (UpLoadResult1 > 0 && UpLoadResult2 > 0)
            {
                //上传成功
                return 1;
            }
            else
            {
                //上传失败
                return -1;
            }

        }


        /// <summary>
        /// 数据库zip打包并上传
        /// </summary>
        /// <returns></returns>
        public int UpLoadDataBase()
        {

            string DBUpLoadFolder = AppDomain.CurrentDomain.BaseDirectory + "DBUpLoad";

            if (Directory.Exists(DBUpLoadFolder))
            {
                try
                {
                    // A failed delete is ignored, so old files may still be in the folder.
                    Directory.Delete(DBUpLoadFolder, true);
                }
                catch
                { }
            }
            Directory.CreateDirectory(DBUpLoadFolder);

            string DBFileName = AppDomain.CurrentDomain.BaseDirectory + "Data\\bycloudxx.db";
            string NewDBFileName = DBUpLoadFolder + "\\bycloudxx.db";

            // The copy is outside any try block, so an exception from it (for example, a missing
            // source or an existing target) reaches the caller.
            File.Copy(DBFileName, NewDBFileName);

            // The zip name is a yyyyMMddHHmmss timestamp, then "_ShopNo_" with the store account,
            // "_PC_" with the store id, then the machine number. It reads
            // CommBusiness.systemParam.StoreInfo, which must be set by this point.
            string NewDBZipFileName = DBUpLoadFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_ShopNo_" + CommBusiness.systemParam.StoreInfo.account + "_PC_" + CommBusiness.systemParam.StoreInfo.id.ToString() + "_" + CommBusiness.GetMachNo() + ".zip";


            ZipHelper.ZipFile(NewDBFileName, NewDBZipFileName);

            // ZipHelper's outcome is judged only by whether the zip file exists afterwards.
            if (!File.Exists(NewDBZipFileName))
            {
                Log4NetService.NotesToFile("norsanorxx.db压缩失败,上传失败!");
                return -1;
            }


            int res;
            try
            {
                FTPService ftpServie = new FTPService(Constants.UpLoadFtpServerURI, Constants.UpLoadUser, Constants.UpLoadPwd);

                // Any result above 0 from FTPService.Upload counts as success.
                if (ftpServie.Upload(NewDBZipFileName) > 0)
                {
                    res = 1;
                }
                else
                {
                    //上传失败
                    res = -1;
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("UpLoadDataBase异常：" + ex.Message);
                res = -1;
            }
            return res;

        }



        /// <summary>
        /// Log日志文件zip打包并上传
        /// </summary>
        /// <returns></returns>
        public int UpLoadLogFile()
        {
            int MaxDay = 7;

            string LogTempFolder = AppDomain.CurrentDomain.BaseDirectory + "Log\\LogInfo\\Temp";

            if (Directory.Exists(LogTempFolder))
            {
                try
                {
                    Directory.Delete(LogTempFolder, true);
                }
                catch { }
            }
            Directory.CreateDirectory(LogTempFolder);


            string LogFileFolder = AppDomain.CurrentDomain.BaseDirectory + "Log\\LogInfo\\";

            if (Directory.Exists(LogFileFolder))
            {
                // With MaxDay 7 the loop runs for i from 0 to 5, so it copies up to six daily
                // files, from today back to five days ago.
                for (int i = 0; i < MaxDay - 1; i++)
                {
                    // Daily log files are expected to be named yyyyMMdd.log inside Log\LogInfo.
                    string LogFile = DateTime.Now.AddDays(-1 * i).ToString("yyyyMMdd") + ".log";
                    string LogFileNew = LogTempFolder + "\\" + LogFile;

                    try
                    {
                        if (File.Exists(LogFileFolder + LogFile))
                        {
                            // Copy errors, such as a file locked by the logger, are ignored per
                            // file.
                            File.Copy(LogFileFolder + LogFile, LogFileNew);
                        }
                    }
                    catch { }
                }
            }

            // The zip is created inside the same Temp folder it compresses, and uses the same
            // naming as the database zip plus a _LOGTXT suffix.
            string LogFileZip = LogTempFolder + "\\" + DateTime.Now.ToString("yyyyMMddHHmmss") + "_ShopNo_" + CommBusiness.systemParam.StoreInfo.account + "_PC_" + CommBusiness.systemParam.StoreInfo.id.ToString() + "_" + CommBusiness.GetMachNo() + "_LOGTXT.zip";

            try
            {
                // Exceptions from zipping are swallowed; the existence check below decides the
                // result.
                ZipHelper.ZipFileDirectory(LogTempFolder, LogFileZip);
            }
            catch
            { }

            if (!File.Exists(LogFileZip))
            {
                Log4NetService.NotesToFile("日志文件压缩失败,无法上传!");
                return -1;
            }

            try
            {
                FTPService ftpServie = new FTPService(Constants.UpLoadFtpServerURI, Constants.UpLoadUser, Constants.UpLoadPwd);
                // A result of 0 or less falls through to the final -1.
                if (ftpServie.Upload(LogFileZip) > 0)
                {
                    return 1;
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("日志文件上传异常：" + ex.Message);
            }
            return -1;
        }



        /// <summary>
        /// 自动删除Log文件
        /// </summary>
        public void AutoDeleteLogFile()
        {
            try
            {
                int i = 0;   //记录删除的个数
                string LogFileFolder = AppDomain.CurrentDomain.BaseDirectory + "Log\\LogInfo\\";
                string[] arr = System.IO.Directory.GetFiles(LogFileFolder, "*.log");
                // Walks the array from the end; deleting FileInfo objects does not change the
                // array, so the order does not affect the result.
                for (int n = arr.Length - 1; n >= 0; n--)
                {
                    var fInfo = new FileInfo(arr[n]);
                    // Uses the last write time. Example: a file last written 31 days ago is
                    // deleted; one written 29 days ago is kept.
                    if (fInfo.LastWriteTime < System.DateTime.Now.AddDays(-30))
                    {
                        fInfo.Delete();
                        i++;
                    }
                }

                if (i > 0)
                {
                    Log4NetService.NotesToFile("系统已自动清除" + i + "份30天前的前台日志文件");
                }

            }
            catch (Exception ex)
            {
                // Any exception, such as a missing log folder, stops the pass, and files not yet
                // reached stay in place.
                Log4NetService.NotesToFile("系统自动清除日志异常:" + ex.ToString());
            }

        }

        /// <summary>
        /// 备份数据库
        /// </summary>
        public void BackupDB()
        {
            string BackupFolder = AppDomain.CurrentDomain.BaseDirectory + "Data\\Backup";

            if (!Directory.Exists(BackupFolder))
            {
                try
                {
                    Directory.CreateDirectory(BackupFolder);
                }
                catch
                { }
            }

            string DBFileName = AppDomain.CurrentDomain.BaseDirectory + "Data\\bycloudzm.db";
            string NewFileName = BackupFolder + "\\bycloudzm" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".db";

            // The copy is not wrapped in a try, so errors from a missing database file or a failed
            // folder creation reach the caller.
            File.Copy(DBFileName, NewFileName);
        }

        /// <summary>
        /// 定时删除客户端已经下载的历史升级包
        /// </summary>
        public void AutoDeleteHistoryPackage()
        {

            string FolderpATH = AppDomain.CurrentDomain.BaseDirectory + @"Download\";
            try
            {
                DirectoryInfo dirInfo = new DirectoryInfo(FolderpATH);

                FileInfo[] fInfo = dirInfo.GetFiles();
                // Deletes every file in Download whose last write is more than 15 days old;
                // subfolders are not touched.
                for (int n = fInfo.Count() - 1; n >= 0; n--)
                {
                    if (fInfo[n].LastWriteTime < DateTime.Now.AddDays(-15))
                    {
                        fInfo[n].Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("系统自动清除历史更新包异常:" + ex.ToString());
            }
        }



        /// <summary>
        /// 以Post方式上传文件以及传递参数
        /// </summary>
        /// <param name="url">访问URl</param>
        /// <param name="webHeaderCollection">头部数据</param>
        /// <param name="fileName">文件路径</param>
        private string DataUpFile(string url, List<string> webHeaderCollection, string fileName)
        {

            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            // Sends the request as HTTP/1.0 with the configured headers and a raw file body.
            request.ProtocolVersion = HttpVersion.Version10;
            request.Accept = "*/*";

            request.KeepAlive = true;
            request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/31.0.1650.57 Safari/537.36";

            // Each entry must be a complete "name:value" header string, as UpWechatTicketImage
            // builds them.
            foreach (string para in webHeaderCollection)
            {
                request.Headers.Add(para);
            }

            // Opened with FileShare.Read so other readers can keep the file open during the
            // upload.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read);
            byte[] bArr = new byte[2048];

            int size;
            try
            {
                Stream pStream = request.GetRequestStream();
                // Copies the file into the request body in 2048-byte chunks until Read returns 0.
                while ((size = fs.Read(bArr, 0, bArr.Length)) != 0)
                    pStream.Write(bArr, 0, size);
                fs.Close();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("UpLogBusiness.UpFile 异常:" + ex.ToString());
                if (request != null)
                {
                    request.Abort();
                    request = null;
                }
                // A failure while writing the body aborts the request and returns an empty string.
                return "";

            }

            string responseText = "";
            HttpWebResponse res = null;
            try
            {

                // Errors from GetResponse or from reading the body are only logged, so the method
                // then returns an empty string.
                res = (HttpWebResponse)request.GetResponse();

                using (Stream respPost = res.GetResponseStream())
                {
                    using (StreamReader sr = new StreamReader(respPost, Encoding.GetEncoding("utf-8")))
                    {
                        responseText = sr.ReadToEnd();
                    }
                }
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("UpLogBusiness.UpFile response 异常:" + ex.ToString());
            }
            finally
            {
                // Always closes the response and aborts the request, whether reading succeeded or
                // not.
                if (res != null)
                {
                    res.Close();
                    res = null;
                }
                if (request != null)
                {
                    request.Abort();
                    request = null;
                }
            }

            Log4NetService.NotesToFile("UpLogBusiness.DataUpFile responseText:" + responseText);
            // The response text is logged in full before it is returned.
            return responseText;
        }



        /// <summary>
        /// 上传微信小票
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="wechatPay">微信支付信息</param>
        /// <returns></returns>
        public string UpWechatTicketImage(string fileName,t_sale_paywayDto wechatPay)
        {
            // The headers carry the current SPID and SID plus the WeChat transaction id,
            // sub-merchant id, trade number and openid taken from the payment record.
            string url = Constants.SERVER_URL + "/receipt/upload.do";
            List<string> webHeaderCollection = new List<string>();
            webHeaderCollection.Add(string.Format("spid:{0}", CommBusiness.GetSPID()));
            webHeaderCollection.Add(string.Format("sid:{0}", CommBusiness.GetSID()));
            webHeaderCollection.Add("transactionId:" + wechatPay.wx_transaction_id);
            webHeaderCollection.Add("transactionSubMchId:" + wechatPay.wx_sub_merchant_id);
            webHeaderCollection.Add("outTradeNo:" + wechatPay.wxtrade);
            webHeaderCollection.Add("openid:" + wechatPay.wx_openid);
            // The upload time is sent with millisecond precision in yyyy-MM-dd HH:mm:ss.fff
            // format.
            webHeaderCollection.Add("uploadTime:" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff"));
            // Returns the server's raw response text, or an empty string when sending or reading
            // failed.
            return DataUpFile(url, webHeaderCollection, fileName);
        }



    }
}
