using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 图片接口类
    /// </summary>
    public interface IimgBusiness
    {
        /// <summary>
        /// 下载技师照片
        /// </summary>
        void DownUserImage(List<sys_user> list);



    }
}
