// Stand-in for Aliyun.OSS.ObjectMetadata (cloud storage SDK, which can't be had here), with only the
// member AliyunOSSService sets: ContentMd5, the base64 MD5 of the object.
namespace Aliyun.OSS
{
    public class ObjectMetadata
    {
        public string ContentMd5 { get; set; }
    }
}
