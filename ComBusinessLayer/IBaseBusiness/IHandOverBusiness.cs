using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 交班业务层
    /// </summary>
    public interface IHandOverBusiness
    {
        /// <summary>
        /// Starts a handover. The returned record is the info passed to the summary, set and save
        /// methods below.
        /// </summary>
        t_sale_obvinorDto InitOBVINOR();

        /// <summary>
        /// Builds the flow summary lines for the given handover record.
        /// </summary>
        List<t_sale_obvinor_detailDto> GetOBVINORFlowSummaryData(t_sale_obvinorDto info);

        /// <summary>
        /// Takes the flow lines as an ObservableCollection, the same type SaveOBVINORInfo accepts, so a
        /// bound list can be passed straight through.
        /// </summary>
        void SetOBVINORData(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> OBVINORFlowList);

        /// <summary>
        /// Returns a BusinessResult rather than the bool used by most methods in these contracts.
        /// </summary>
        BusinessResult SaveOBVINORInfo(t_sale_obvinorDto info, ObservableCollection<t_sale_obvinor_detailDto> flowList);
        /// <summary>
        /// 获取上传交班对象数据
        /// </summary>
        /// <returns></returns>
        List<t_sale_obvinor> GetUploadHandOver();
        /// <summary>
        /// 获取上传交班流水数据
        /// </summary>
        /// <returns></returns>
        List<t_sale_obvinor_detail> GetUploadHandOverFlow(string flowidList);

        /// <summary>
        /// 交班上传后，更新上传标识
        /// </summary>
        /// <param name="list"></param>
        void UpdateHandOverUpflag(string list);

        /// <summary>
        /// 检测登录之后的首次交班时间
        /// </summary>
        /// <param name="loginStore"></param>
        /// <param name="loginUser"></param>
        /// <returns></returns>
        int CheckAfterHandOverFirstLoginTime(sys_store loginStore, sys_user loginUser);

        /// <summary>
        /// 查询员工交班记录
        /// </summary>
        /// <param name="cond"></param>
        /// <returns></returns>
        List<t_sale_obvinorDto> QueryOBVINORListByUser(queryConditionDto cond);
        /// <summary>
        /// 查询交班明细
        /// </summary>
        /// <param name="flowid"></param>
        /// <returns></returns>
        List<t_sale_obvinor_detailDto> QueryOBVINORDetailList(string flowid);
        /// <summary>
        /// 查询交班明细支付类型信息
        /// </summary>
        /// <param name="flowid"></param>
        /// <returns></returns>
        List<t_sale_obvinor_detailDto> QueryOBVINORDetailByPaywayList(string flowid);


        /// <summary>
        /// 根据配置返回需要打印的信息
        /// </summary>
        /// <param name="OBVINORInfo">交班对象</param>
        /// <param name="OBVINORFlowList">交班流水</param>
        /// <returns></returns>
        List<string> GetPrintInfo(t_sale_obvinorDto OBVINORInfo, List<t_sale_obvinor_detailDto> OBVINORFlowList,List<t_sale_obvinor_orderDetailDto> orderdetailList,List<t_sale_obvinor_vipSwipingCardExpenseDto> vipSwipingCardExpenseDtos=null, string statisticalCurrencySummaryFlag = "");

        /// <summary>
        /// 获取上次交班后登录的用户名
        /// </summary>
        /// <returns></returns>
        t_sale_loginDto GetSaleLogin();

        /// <summary>
        /// 获取日结明细数据
        /// </summary>
        /// <param name="info"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        List<string> GetDailyStatementPrintInfo(t_sale_obvinorDto info,List<t_sale_obvinor_detailDto> list);

        /// <summary>
        /// 获取消费项目商品明细
        /// </summary>
        /// <param name="info"></param>
        /// <param name="PrintProjectCollectFlag"></param>
        /// <param name="PrintProductCollectFlag"></param>
        /// <returns></returns>
        List<t_sale_obvinor_orderDetailDto> GetSaleObvinorOrderDetaiList(t_sale_obvinorDto info, string PrintProjectCollectFlag, string PrintProductCollectFlag);

        /// <summary>
        /// 获取会员消费数据列表
        /// </summary>
        /// <param name="info"></param>
        /// <param name="cardTypeFlag"></param>
        /// <returns></returns>
        List<t_sale_obvinor_orderDetailDto> GetVipTypePayInfoList(t_sale_obvinorDto info,string cardTypeFlag);
    }
}
