using System.Collections.Generic;

namespace DralaLio.Entity
{
    /// <summary>
    /// 人脸检测结果（百度人脸 v3 detect 返回的 result 节点）
    /// </summary>
    public class FaceDetectInfo
    {
        /// <summary>
        /// 检测到的人脸数量
        /// </summary>
        public int face_num { get; set; }

        /// <summary>
        /// 人脸信息列表
        /// </summary>
        public List<FaceInfo> face_list { get; set; }
    }

    /// <summary>
    /// 单个人脸信息（face_list 的元素）
    /// </summary>
    public class FaceInfo
    {
        /// <summary>
        /// 人脸在图片中的位置
        /// </summary>
        public FaceLocation location { get; set; }
    }
}
