/*
 * Contract for system parameters: single records looked up by store id and code, updates of one
 * record or a list, plain values by code, dedicated pay-print, shoe-print and technician settings,
 * the grouped system and printer parameter objects loaded into or saved from a passed instance,
 * and setting up parameters for a store and user.
 */
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IParamBusiness
    {
        t_bi_parameter GetParameter(int sid, string code, string defaultvalue = "");

        /// <summary>
        /// Saves one parameter record; the overload below takes a list of records.
        /// </summary>
        void UpdateParameter(t_bi_parameter model);

        void UpdateParameter(List<t_bi_parameter> model);

        string GetMemoryParameter();

        /// <summary>
        /// Stores the pay-print flag that GetMemoryParameter reads back.
        /// </summary>
        void UpdateMemoryParameter(string PayPrintflag);

        /// <summary>
        /// Stores the shoe-print flag that GetShoeParameter reads back.
        /// </summary>
        void UpdateShoeParameter(string ShoePrintflag);

        string GetShoeParameter();

        /// <summary>
        /// 加载系统默认参数
        /// </summary>
        /// <param name="Param"></param>
        void LoadParameter(SystemParam Param);
        /// <summary>
        /// 保存系统默认参数
        /// </summary>
        /// <param name="CurrSystemParam"></param>
        void SaveParameter(SystemParam CurrSystemParam);

        /// <summary>
        /// 加载小票，工票的参数
        /// </summary>
        /// <param name="Param"></param>
        void LoadPrnParameter(PrinterParamDto Param);
        /// <summary>
        /// 保存小票工票参数
        /// </summary>
        /// <param name="CurrPrnParam"></param>
        void SavePrnParameter(PrinterParamDto CurrPrnParam);

        /// <summary>
        /// 初始化参数
        /// </summary>
        /// <param name="store"></param>
        /// <param name="user"></param>
        void InitParameter(sys_store store, sys_user user);


        /// <summary>
        /// Looks up a value by code alone, with no store id, and returns it as a string rather than
        /// a record.
        /// </summary>
        string GetParameter(string code);

        /// <summary>
        /// Technician settings are written and read by code through this pair.
        /// </summary>
        void UpdateTechnicianParamter(string code, string value);

        string GetTechnicianParameter(string code);


    }
}
