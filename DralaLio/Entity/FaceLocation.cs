namespace DralaLio.Entity
{
    /// <summary>
    /// 人脸在图片中的位置（百度人脸 v3 face_list[].location，单位像素）
    /// </summary>
    public class FaceLocation
    {
        /// <summary>
        /// 人脸区域离左边界的距离
        /// </summary>
        public double left { get; set; }

        /// <summary>
        /// 人脸区域离上边界的距离
        /// </summary>
        public double top { get; set; }

        /// <summary>
        /// 人脸区域的宽度
        /// </summary>
        public double width { get; set; }

        /// <summary>
        /// 人脸区域的高度
        /// </summary>
        public double height { get; set; }
    }
}
