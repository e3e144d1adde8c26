using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Shift handover: build the model with InitOBVINOR, summarise flows, set handed values, then save.
    /// </summary>
    public interface IHandOverBusiness
    {
        t_sale_obvinorDto InitOBVINOR();//初始化交接班Model        
        List<t_sale_obvinor_detailDto> GetOBVINORFlowSummaryData(t_sale_obvinorDto info);//根据交接班Model查询流水汇总
        void SetOBVINORData(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowList);//设置交接班交接值
        BusinessResult SaveOBVINORInfo(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> flowList);//保存交接班 


        #region 数据同步
        /// <summary>
        /// 获得需要同步的交接班信息
        /// </summary>
        /// <returns></returns>
        List<t_sale_obvinor> GetUploadHandOver();

        /// <summary>
        /// 获得需要同步的交接班流水
        /// </summary>
        /// <returns></returns>
        List<t_sale_obvinor_detail> GetUploadHandOverFlow(string flowidList);

        /// <summary>
        /// 更新交接班主表upflag标志
        /// </summary>
        /// <param name="list">流水号</param>
        void UpdateHandOverUpflag(string list);
        #endregion


        int CheckAfterHandOverFirstLoginTime(sys_store loginStore, sys_user loginUser);//本次交班后首次登录时间

        /// <summary>
        /// Handover records chosen by the given query conditions.
        /// </summary>
        List<t_sale_obvinorDto> QueryOBVINORListByUser(queryConditionDto cond);

        List<t_sale_obvinor_detailDto> QueryOBVINORDetailList(string flowid);

        List<t_sale_obvinor_detailDto> QueryOBVINORDetailByPaywayList(string flowid);

        /// <summary>
        /// Builds the handover receipt as text lines, the form PrnHandOverInfo takes.
        /// </summary>
        List<string> GetPrintInfo(t_sale_obvinorDto OBVINORInfo, List<t_sale_obvinor_detailDto> OBVINORFlowList);

        t_sale_loginDto GetSaleLogin();
    }
}
