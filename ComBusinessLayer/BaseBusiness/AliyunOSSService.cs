/*
 * Uploads local files to an Aliyun OSS bucket under an object key chosen by the caller. The
 * endpoint, credentials and bucket are held in static fields. Both methods create a new OssClient
 * per call, log failures through Log4NetService and report success as a bool instead of throwing.
 */
using Aliyun.OSS;
using Aliyun.OSS.Util;
using SeviceLayer;
using System;
using System.IO;

namespace ComBusinessLayer.BaseBusiness
{
    public static class AliyunOSSService
    {
        private static string AliyunOSS_endpoint = "oss-cn-shenzhen.aliyuncs.com";
        private static string AliyunOSS_accessKeyId = "YOUR_ACCESS_KEY_ID";
        private static string AliyunOSS_accessKeySecret = "YOUR_ACCESS_KEY_SECRET";
        private static string AliyunOSS_bucketName = "your-bucket-name";
        /// <summary>
        /// Neither upload method prepends FOLDER, so callers that want it must include it in the
        /// key.
        /// </summary>
        public static string FOLDER = "norsanor/xxyl/";
        /// <summary>
        /// 上传文件
        /// </summary>
        /// <param name="filepath">原图片路径</param>
        /// <param name="key">oss中的文件名</param>
        /// <returns></returns>
        public static bool UpLoadFile(string filepath, string key)
        {
            bool result = false;
            // Any exception from PutObject, such as a missing file or a rejected request, is
            // logged and becomes a false result. Success is not logged here.
            OssClient ossClient = new OssClient(AliyunOSS_endpoint, AliyunOSS_accessKeyId, AliyunOSS_accessKeySecret);
            try
            {
                ossClient.PutObject(AliyunOSS_bucketName, key, filepath);//文件上传
                result = true;
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("上传图片失败" + ex.Message);
            }
            
            return result;
        }
        /// <summary>
        /// 带MD5码上传文件
        /// </summary>
        /// <param name="filepath">原图片路径</param>
        /// <param name="key">oss中的文件名</param>
        /// <returns></returns>
        public static bool UpLoadFileWithMD5(string filepath, string key)
        {
            bool result = false;
            OssClient ossClient = new OssClient(AliyunOSS_endpoint, AliyunOSS_accessKeyId, AliyunOSS_accessKeySecret);
            try
            {
                string contentMD5 = string.Empty;
                // The file is opened once to compute the Base64 Content-MD5 and closed before
                // PutObject reopens it by path. A missing file throws here and is caught below.
                using (var fs = File.Open(filepath, FileMode.Open))
                {
                    contentMD5 = OssUtils.ComputeContentMd5(fs, fs.Length);
                }
            
                var meta = new ObjectMetadata()
                {
                    ContentMd5 = contentMD5
                };
                // With ContentMd5 set, OSS checks the received body against the hash and rejects a
                // mismatch, which ends in the catch with a false result.
                ossClient.PutObject(AliyunOSS_bucketName, key, filepath, meta);
                result = true;
                Log4NetService.NotesToFile("上传图片成功" + key);
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("上传图片失败" + key + ":" + ex.Message);
            }

            return result;
        }




    }


}
