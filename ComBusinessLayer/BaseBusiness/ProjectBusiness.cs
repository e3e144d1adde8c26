/*
 * Reads service projects, project types and the products a project can include, mostly filtered by
 * the SPID and SID values held in CommBusiness, and converts the rows to DTOs through DtoMapper.
 * GetProjectList builds its filter step by step in the same way as the product search. The list
 * methods built on Select return null when the query yields no list. Two methods use raw SQL that
 * takes its id as a bound parameter: one lists the projects linked to a technician, the other
 * finds the project type whose code is a prefix of a given type id.
 */
using System.Collections.Generic;
using ComBusinessLayer.IBaseBusiness;
using Constants = ComBusinessLayer.BaseBusiness.Constants;
using Models.DBModels;
using Models.DtoModels;
using Models.ClientModels;
using SeviceLayer;
using SeviceLayer.IData;
using System.Linq;
using Models;
using ComBusinessLayer.ServiceHelper;
using System;

namespace ComBusinessLayer.BaseBusiness
{
    public class ProjectBusiness : IProjectBusiness
    {

        /// <summary>
        /// 通过项目编号查询服务项目
        /// </summary>
        /// <param name="projectid"></param>
        /// <returns></returns>
        public t_project_infoDto GetProjectByProjectId(string projectid)
        {
            // Exact projectid match within the current SPID. Unlike GetProjectList, no status or
            // stopflag condition is applied.
            return DtoMapper.Convert<t_project_info, t_project_infoDto>(DbHelper.DbContext.From<t_project_info>()
                .Where(i => i.projectid == projectid && i.spid == CommBusiness.SPID).Single());
        }

        /// <summary>
        /// 查询服务项目列表
        /// </summary>
        /// <returns></returns>
        public List<t_project_infoDto> GetProjectList(string projectid, string projectName)
        {
            var cond = PredicateBuilder.True<t_project_info>();
            // Base filter: current SID and SPID, status 1 and stopflag 0. Every optional filter
            // below is ANDed onto it.
            cond = i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1 && i.stopflag == 0;
            // A projectid of "0" is treated like an empty one, so no type filter is applied. Note
            // that this parameter is compared with projecttypeid, not projectid.
            if (!string.IsNullOrWhiteSpace(projectid) && projectid != "0")
            {
                cond = cond.And(i => i.projecttypeid == projectid);
            }

            if (!string.IsNullOrWhiteSpace(projectName))
            {
                // Name and helpcode are matched as substrings. Barcode is not searched here,
                // unlike the product search.
                cond = cond.And(i => (i.name.Contains(projectName) || i.helpcode.Contains(projectName)));
            }

            // When CommBusiness.LDSystemFlag is on, only projects with recordingordersflag 1 are
            // listed.
            if (CommBusiness.LDSystemFlag)
            {
                cond = cond.And(i => i.recordingordersflag == 1);
            }

            // Sorted by isort ascending, then by createtime with the newest first.
            var temp = DbHelper.DbContext.From<t_project_info>()
                .Where(cond).Select()?.OrderBy(i => i.isort).ThenByDescending(i => i.createtime).ToList();
            if (temp != null)
            {
                return DtoMapper.Convert<List<t_project_info> , List<t_project_infoDto>>(temp);
            }

            return null;
        }

        /// <summary>
        /// 查询服务项目类别列表
        /// </summary>
        /// <returns></returns>
        public List<t_bi_project_typeDto> GetProjectTypeList()
        {

            var cond = PredicateBuilder.True<t_bi_project_type>();
            // Only types with status 1 of the current SID and SPID are listed.
            cond = i => i.sid == CommBusiness.SID && i.spid == CommBusiness.SPID && i.status == 1;

            var temp = DbHelper.DbContext.From<t_bi_project_type>()
                .Where(cond).Select()?.ToList();
            if (temp != null)
            {
                return DtoMapper.Convert<List<t_bi_project_type>, List<t_bi_project_typeDto>>(temp);
            }

            return null;
        }

        /// <summary>
        /// 查询服务项目可选商品
        /// </summary>
        /// <returns></returns>
        public List<t_project_productDto> GetProjectFreeProductList(string projectid)
        {

            // Filtered by SID and projectid only. No SPID or status condition applies to these
            // rows.
            var temp = DbHelper.DbContext.From<t_project_product>()
                .Where(i => i.sid == CommBusiness.SID && i.projectid == projectid).Select()?.ToList();
            if (temp != null)
            {
                return DtoMapper.Convert<List<t_project_product>, List<t_project_productDto>>(temp);
            }

            return null;
        }

        public List<t_project_infoDto> GetProjectListByTid(string tid)
        {
            // Although this is a left join, the tid condition in WHERE keeps only projects that
            // have a t_project_technician row for that tid.
            var sql = "select a.*from t_project_info a left join t_project_technician b on a.projectid=b.projectid where b.tid=@tid";
            return DbHelper.DbContext.Query<t_project_infoDto>(sql, new { tid })?.ToList();
        }

        /// <summary>
        /// 根据当前折扣方案类别ID获取信息
        /// </summary>
        /// <param name="typeid"></param>
        public t_bi_project_typeDto QueryTypesMemberPointAmt(string typeid)
        {
            // Same prefix rule as the product category lookup: the trimmed projecttypeid must
            // equal the start of the given typeid, so "03" matches "0305". Only types that either
            // have point use switched off, or have it on with positive usepoints and
            // usepointtomoney, qualify.
            string sql = string.Format(
                $"select * From t_bi_project_type where spid = {CommBusiness.SPID} and trim(projecttypeid) = substr(@typeid,1,length(trim(projecttypeid)))" +
                " and status > 0 " +
                " and ((usepointflag=1 and usepoints>0 and usepointtomoney>0) or usepointflag=0) " +
                " limit 1 ;");
            // Returns null when no type matches.
            return DbHelper.DbContext.Query<t_bi_project_typeDto>(sql, new { typeid })?.FirstOrDefault();
        }
    }
}
