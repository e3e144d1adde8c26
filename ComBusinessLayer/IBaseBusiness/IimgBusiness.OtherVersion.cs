/*
 * Declares one call that downloads images for a list of sys_user rows.
 */
using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IimgBusiness
    {
        void DownUserImage(List<sys_user> list);
    }
}
