/*
 * Wraps FtpWebRequest to list, upload, download and delete files and to create folders on one
 * server, using the credentials given to the constructor. Every operation first calls Connect,
 * which replaces the shared reqFTP field with a new request for the target URI; the operation then
 * sets the method and sends the request. Because they share that field, calls on one instance must
 * not overlap. Uploads and deletions address only a file name at the server root, while listing,
 * download and folder creation take a relative path. Depending on the method, failures are logged
 * and reported as null, -1, false with errorinfo, or not reported at all.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using SeviceLayer;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// FTP服务
    /// </summary>
    public class FTPService
    {
        private string ftpServerIP;
        private string ftpUserID;
        private string ftpPassword;
        /// <summary>
        /// Holds the request built by the latest Connect; each operation overwrites it.
        /// </summary>
        private FtpWebRequest reqFTP;

        private void Connect(String path)//连接ftp
        {
            // 根据uri创建FtpWebRequest对象 
            reqFTP = (FtpWebRequest)FtpWebRequest.Create(new Uri(path));
            // 指定数据传输类型
            reqFTP.UseBinary = true;
            // ftp用户名和密码
            reqFTP.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
        }

        /// <summary>
        /// 根据传进来的服务器地址，用户名和密码初始化服务
        /// </summary>
        /// <param name="ftpServerIP"></param>
        /// <param name="ftpUserID"></param>
        /// <param name="ftpPassword"></param>
        public FTPService(string ftpServerIP, string ftpUserID, string ftpPassword)
        {
            this.ftpServerIP = ftpServerIP;
            this.ftpUserID = ftpUserID;
            this.ftpPassword = ftpPassword;
        }
        /// <summary>
        /// 获取文件列表
        /// </summary>
        /// <returns></returns>
        private string[] GetFileList(string path, string WRMethods)
        {
            StringBuilder result = new StringBuilder();

            try
            {
                Connect(path);//连接 
                reqFTP.Method = WRMethods;

                WebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.Default);
                // Each line gets a trailing \n, and the last one is removed before splitting, so
                // two listed names become a two-element array. An empty listing has no \n to
                // remove, so it ends in the catch and returns null, the same result as a network
                // failure.
                string line = reader.ReadLine();
                while (line != null)
                {
                    result.Append(line);
                    result.Append("\n");
                    line = reader.ReadLine();
                }
                // to remove the trailing '\n' 
                result.Remove(result.ToString().LastIndexOf('\n'), 1);
                //关闭
                reader.Close();
                response.Close();
                return result.ToString().Split('\n');
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("GetFileList异常：" + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// 获取目录中的文件列表.（获取文件名) 
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public string[] GetFileList(string path)
        {
            // The path is appended after the server address, so path img lists the img folder
            // under the server root.
            return GetFileList("ftp://" + ftpServerIP + @"/" + path, WebRequestMethods.Ftp.ListDirectory);
        }
        /// <summary>
        /// 获取连接的目录中的文件列表.（获取文件名)
        /// </summary>
        /// <returns></returns>
        public string[] GetFileList()
        {
            return GetFileList("ftp://" + ftpServerIP + @"/", WebRequestMethods.Ftp.ListDirectory);
        }
        
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filename"></param>
        public int Upload(string filename)//上传文件
        {
            // Only the local file's name is used, so C:\x\a.txt uploads as a.txt in the server
            // root.
            FileInfo fileInf = new FileInfo(filename);
            string uri = "ftp://" + ftpServerIP + "/" + fileInf.Name;
            Connect(uri);
            reqFTP.KeepAlive = false;
            reqFTP.Method = WebRequestMethods.Ftp.UploadFile;
            reqFTP.Proxy = null;
            // The file length is read before the try, so a missing local file throws to the caller
            // instead of returning -1.
            reqFTP.ContentLength = fileInf.Length;
            int buffLength = 2048;
            byte[] buff = new byte[buffLength];
            int contentLen;
            FileStream fs = fileInf.OpenRead();
            try
            {
                Stream strm = reqFTP.GetRequestStream();
                // Copies the file in 2048-byte chunks until Read returns 0 at the end of the file.
                contentLen = fs.Read(buff, 0, buffLength);
                while (contentLen != 0)
                {
                    strm.Write(buff, 0, contentLen);
                    contentLen = fs.Read(buff, 0, buffLength);
                }
                strm.Close();
                fs.Close();
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("Upload异常：" + ex.Message);
                return -1;
            }
            // Returns 1 on success and -1 after a logged failure.
            return 1;
        }
        /// <summary>
        /// 下载文件
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="fileName"></param>
        /// <param name="errorinfo"></param>
        public bool Download(string filePath, string fileName, out string errorinfo)
        {
            try
            {
                // The local copy keeps only the name part, while the remote URI uses fileName as
                // given, so "dir/a.txt" downloads into filePath\a.txt.
                String onlyFileName = Path.GetFileName(fileName);
                string localfilepath = filePath + "\\" + onlyFileName;
                // An existing local file is never overwritten; the method returns false with a
                // message instead.
                if (File.Exists(localfilepath))
                {
                    errorinfo = string.Format("本地文件{0}已存在,无法下载", localfilepath);
                    return false;
                }
                string uri = "ftp://" + ftpServerIP + "/" + fileName;
                Connect(uri);//连接         
                reqFTP.Credentials = new NetworkCredential(ftpUserID, ftpPassword);
                // No Method is set, so the request uses FtpWebRequest's default, DownloadFile.
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                Stream ftpStream = response.GetResponseStream();
                int bufferSize = 2048;
                int readCount;
                byte[] buffer = new byte[bufferSize];
                readCount = ftpStream.Read(buffer, 0, bufferSize);
                FileStream outputStream = new FileStream(localfilepath, FileMode.Create);
                while (readCount > 0)
                {
                    outputStream.Write(buffer, 0, readCount);
                    readCount = ftpStream.Read(buffer, 0, bufferSize);
                }
                ftpStream.Close();
                outputStream.Close();
                response.Close();
                errorinfo = "";
                return true;
            }
            catch (Exception e)
            {
                // Any failure is reported in errorinfo with the exception message; success leaves
                // errorinfo empty.
                errorinfo = string.Format("因{0},无法下载", e.Message);
                return false;
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="fileName"></param>
        public void DeleteFileName(string fileName)
        {
            try
            {
                FileInfo fileInf = new FileInfo(fileName);
                // As in Upload, only the name part is used, so the file is deleted from the server
                // root.
                string uri = "ftp://" + ftpServerIP + "/" + fileInf.Name;
                Connect(uri);//连接
                reqFTP.KeepAlive = false;
                reqFTP.Method = WebRequestMethods.Ftp.DeleteFile;
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers cannot tell whether the delete happened.
                Log4NetService.NotesToFile("DeleteFileName异常：" + ex.Message);
            }
        }
        /// <summary>
        /// 创建文件夹
        /// </summary>
        /// <param name="dirName"></param>
        public void MakeDir(string dirName)
        {
            try
            {
                string uri = "ftp://" + ftpServerIP + "/" + dirName;
                Connect(uri);//连接 
                reqFTP.Method = WebRequestMethods.Ftp.MakeDirectory;
                FtpWebResponse response = (FtpWebResponse)reqFTP.GetResponse();
                response.Close();
            }
            catch (Exception ex)
            {
                // Errors, including a refusal by the server, are only logged, and the caller gets
                // no result.
                Log4NetService.NotesToFile("MakeDir异常：" + ex.Message);
            }
        }
    }
}
