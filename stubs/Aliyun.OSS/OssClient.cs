// Stand-in for Aliyun.OSS.OssClient (cloud storage, which can't be had here), with only the members
// AliyunOSSService calls. There is no cloud to reach: the bucket is a local folder, <temp>/Aliyun.OSS/<bucket>,
// and PutObject copies the file there under its key.
using System.IO;

namespace Aliyun.OSS
{
    public class OssClient
    {
        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            PutObject(bucketName, key, fileToUpload, null);
        }

        /// <summary>
        /// Copies the file into the bucket folder under key (a key with "/" makes sub-folders).
        /// </summary>
        public void PutObject(string bucketName, string key, string fileToUpload, ObjectMetadata metadata)
        {
            string target = Path.Combine(Path.GetTempPath(), "Aliyun.OSS", bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(fileToUpload, target, true);
        }
    }
}
