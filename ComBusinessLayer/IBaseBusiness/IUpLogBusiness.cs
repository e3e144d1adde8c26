using Models.DBModels;
using Models.DtoModels;
using System;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// The two upload methods return an int. The cleanup and backup methods return nothing.
    /// </summary>
    public interface IUpLogBusiness
    {
        /// <summary>
        /// 上传系统日志
        /// </summary>
        /// <returns></returns>
        int UpLoadDBLogALL();
        /// <summary>
        /// 上传日志文件
        /// </summary>
        int UpLoadLogFile();
        /// <summary>
        /// 自动删除文件
        /// </summary>
        void AutoDeleteLogFile();

        /// <summary>
        /// 备份数据库
        /// </summary>
        void BackupDB();
        /// <summary>
        /// 清理数据压缩包
        /// </summary>
        void AutoDeleteHistoryPackage();

        /// <summary>
        /// 上传二维码图片
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="wechatPay"></param>
        string UpWechatTicketImage(String fileName,t_sale_paywayDto wechatPay);
    }
}
