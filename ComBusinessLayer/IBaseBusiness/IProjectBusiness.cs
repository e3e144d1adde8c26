using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Project lookups. QueryTypesMemberPointAmt has the same name as the one on IProductBusiness
    /// but returns t_bi_project_typeDto, so the two cannot be swapped.
    /// </summary>
    public interface IProjectBusiness
    {
        #region 12控件

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <param name="projecttypeid"></param>
        /// <returns></returns>
        List<t_project_infoDto> GetProjectList(string projecttypeid, string projectName);

        /// <summary>
        /// 获取项目类型
        /// </summary>
        /// <returns></returns>
        List<t_bi_project_typeDto> GetProjectTypeList();
        /// <summary>
        /// 查找项目
        /// </summary>
        /// <returns></returns>
        t_project_infoDto GetProjectByProjectId(string projectid);

        /// <summary>
        /// 根据项目获取赠送的产品
        /// </summary>
        /// <returns></returns>
        List<t_project_productDto> GetProjectFreeProductList(string projectid);
        /// <summary>
        /// 根据技师工种获取养生项目
        /// </summary>
        /// <param name="tid"></param>
        /// <returns></returns>
        List<t_project_infoDto> GetProjectListByTid(string tid);
        /// <summary>
        /// 根据类型ID获取项目会员积分使用规则
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        t_bi_project_typeDto QueryTypesMemberPointAmt(string typeid);
        #endregion

    }
}
