/*
 * Declares one method returning floor rows as t_bi_floor entities.
 */
using Models.DBModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IFloorBusiness
    {
        List<t_bi_floor> GetFloorList();
    }
}
