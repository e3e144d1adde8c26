/*
 * Declares project lookups: a list by type id and name, the type list, one project by id, the free
 * products bound to it, and a list by tid.
 */
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IProjectBusiness
    {
        List<t_project_infoDto> GetProjectList(string projecttypeid, string projectName);


        List<t_bi_project_typeDto> GetProjectTypeList();



        /// <summary>
        /// 根据项目Id查询项目
        /// </summary>
        /// <returns></returns>
        t_project_infoDto GetProjectByProjectId(string projectid);

        /// <summary>
        /// 根据绑定项目号查询赠送产品
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        List<t_project_productDto> GetProjectFreeProductList(string projectid);

        List<t_project_infoDto> GetProjectListByTid(string tid);



    }
}
