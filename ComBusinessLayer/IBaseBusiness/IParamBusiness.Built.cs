using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;


namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// System parameters keyed by code, with load and save pairs for system and printer settings.
    /// </summary>
    public interface IParamBusiness
    {
        /// <summary>
        /// 获取系统参数
        /// </summary>
        /// <param name="sid"></param>
        /// <param name="code"></param>
        /// <param name="defaultvalue"></param>
        t_bi_parameter GetParameter(int sid, string code, string defaultvalue = "");

        /// <summary>
        /// Saves one parameter; the list overload saves many in one call.
        /// </summary>
        void UpdateParameter(t_bi_parameter model);
		/// <summary>
		///批量修改参数
		/// </summary>
		/// <param name="model"></param>
		void UpdateParameter(System.Collections.Generic.List<t_bi_parameter> model);

        /// <summary>
        /// 获取内存便签
        /// </summary>
        /// <returns></returns>
        string GetMemoryParameter();

        /// <summary>
        /// 更新内存便签状态
        /// </summary>
        /// <param name="PayPrintflag"></param>
        void UpdateMemoryParameter(string PayPrintflag);

        /// <summary>
        /// 更新长脚套便签状态
        /// </summary>
        /// <param name="ShoePrintflag"></param>
        void UpdateShoeParameter(string ShoePrintflag);

        /// <summary>
        /// 获取脚套便签
        /// </summary>
        /// <returns></returns>
        string GetShoeParameter();

        /// <summary>
        /// 加载系统参数
        /// </summary>
        /// <param name="Param"></param>
        void LoadParameter(SystemParam Param);

        /// <summary>
        /// 保存系统参数
        /// </summary>
        void SaveParameter(SystemParam CurrSystemParam);

        /// <summary>
        /// 加载打印参数
        /// </summary>
        /// <param name="Param"></param>
        void LoadPrnParameter(PrinterParamDto Param);

        /// <summary>
        /// 保存打印参数
        /// </summary>
        void SavePrnParameter(PrinterParamDto CurrPrnParam);

        /// <summary>
        /// Sets up parameters for the given store and user.
        /// </summary>
        void InitParameter(sys_store store, sys_user user);

        /// <summary>
        /// 获取指定参数
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        string GetParameter(string code);


        /// <summary>
        /// 更新钟牌参数
        /// </summary>
        /// <param name="code"></param>
        /// <param name="value"></param>
        void UpdateTechnicianParamter(string code, string value);

        /// <summary>
        /// 查询技师牌参数
        /// </summary>
        /// <returns></returns>
        string GetTechnicianParameter(string code);
    }
}
