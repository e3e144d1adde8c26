// Stand-in for Aliyun.OSS.Util.OssUtils (cloud storage SDK, which can't be had here), with only the
// member AliyunOSSService calls. ComputeContentMd5 does the real work: base64 of the MD5 of the stream's
// next partSize bytes (fewer if the stream ends first); the stream's position is put back afterwards.
using System;
using System.IO;
using System.Security.Cryptography;

namespace Aliyun.OSS.Util
{
    public static class OssUtils
    {
        public static string ComputeContentMd5(Stream input, long partSize)
        {
            long start = input.CanSeek ? input.Position : 0;
            using (var md5 = MD5.Create())
            {
                byte[] buffer = new byte[81920];
                long left = partSize;
                int read;
                while (left > 0 && (read = input.Read(buffer, 0, (int)Math.Min(buffer.Length, left))) > 0)
                {
                    md5.TransformBlock(buffer, 0, read, null, 0);
                    left -= read;
                }
                md5.TransformFinalBlock(new byte[0], 0, 0);
                if (input.CanSeek)
                {
                    input.Position = start;
                }
                return Convert.ToBase64String(md5.Hash);
            }
        }
    }
}
