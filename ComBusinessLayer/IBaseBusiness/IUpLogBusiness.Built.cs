using Models.DtoModels;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Uploads return int codes instead of throwing. 0 is the only success value, and -1 and -2
    /// mean different failures in each upload method.
    /// </summary>
    public interface IUpLogBusiness
    {
        /// <summary>
        /// 数据库上传
        /// </summary>
        /// <returns>0：正常，-1：服务器错误或中断。-2：客户端错误</returns>
        int UpLoadDBLogALL();

        /// <summary>
        /// 日志文件上传
        /// </summary>
        /// <returns>0：正常，-1：压缩文件失败。-2：打包文件失败</returns>
        int UpLoadLogFile();

        /// <summary>
        /// 自动删除2周前的日志文件
        /// </summary>
        void AutoDeleteLogFile();

        /// <summary>
        /// 备份数据库
        /// </summary>
        void BackupDB();

        /// <summary>
        /// 自动删除程序包
        /// </summary>
        void AutoDeleteHistoryPackage();

        /// <summary>
        /// 上传微信小票图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="wechatPay"></param>
        /// <returns></returns>
        string UpWechatTicketImage(string fileName, t_sale_paywayDto wechatPay);
    }
}
