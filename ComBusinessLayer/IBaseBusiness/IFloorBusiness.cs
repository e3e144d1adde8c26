/*
 * Contract for reading the list of floor records.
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
