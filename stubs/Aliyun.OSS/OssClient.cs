// Stand-in for Aliyun.OSS.OssClient (cloud storage, which can't be had here), with only the members
// AliyunOSSService calls. There is no cloud to reach: the bucket is a local folder, <temp>/Aliyun.OSS/<bucket>,
// or <endpoint>/<bucket> when the endpoint is a local folder path, and PutObject copies the file there under its key.
using System;
using System.IO;
using Aliyun.OSS.Util;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string _endpoint;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            _endpoint = endpoint;
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            PutObject(bucketName, key, fileToUpload, null);
        }

        /// <summary>
        /// Copies the file into the bucket folder under key (a key with "/" makes sub-folders). With
        /// metadata.ContentMd5 set, the file must hash to it, as OSS checks, or nothing is stored.
        /// </summary>
        public void PutObject(string bucketName, string key, string fileToUpload, ObjectMetadata metadata)
        {
            string root = !string.IsNullOrWhiteSpace(_endpoint) && Path.IsPathRooted(_endpoint)
                ? _endpoint
                : Path.Combine(Path.GetTempPath(), "Aliyun.OSS");
            string target = Path.Combine(root, bucketName, key);

            if (metadata != null && !string.IsNullOrEmpty(metadata.ContentMd5))
            {
                using (var fs = File.OpenRead(fileToUpload))
                {
                    if (OssUtils.ComputeContentMd5(fs, fs.Length) != metadata.ContentMd5)
                        throw new InvalidOperationException("The Content-MD5 you specified did not match what was received: " + key);
                }
            }

            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(fileToUpload, target, true);
        }
    }
}
