using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// 会员业务接口
    /// </summary>
    public interface IMemberBusiness
    {
        /// <summary>
        /// 获取会员类型列表
        /// </summary>
        /// <returns></returns>
        List<t_vip_typeDto> QueryMemberTypeList();

        /// <summary>
        /// 获取性别下拉数据
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetMemberSex();

        /// <summary>
        /// 获取手写卡类型列表
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetMemberWrittenFlagList();

        /// <summary>
        /// 根据会员卡号或手机号精确查询
        /// </summary>
        /// <returns></returns>
        List<T> QueryVIPByCodeAccurately<T>(string code);

        /// <summary>
        /// 根据ID查询打印会员
        /// </summary>
        /// <returns></returns>
        t_vip_infoDto QueryPrnVIPByID(string vipid);

        /// <summary>
        /// 获取会员
        /// </summary>
        /// <param name="code">搜索条件</param>
        /// <param name="pageno">页码</param>
        /// <param name="pagesize">每页条数</param>
        /// <param name="accurately">精确</param>
        /// <param name="localExists">本地已存在</param>
        /// <param name="localExistVipNo">本地已存在会员卡号</param>
        /// <param name="opertype">删除员工删除使用传入1</param>
        /// <returns></returns>
        BusinessResult GetMemberList(string code,string pageno, string pagesize, bool accurately = false, bool localExists = false, string localExistVipNo = "",string opertype="");
        /// <summary>
        /// Returns the table model t_vip_info, unlike the DTO-returning member queries.
        /// </summary>
        t_vip_info QueryVIP(string vipid);

        /// <summary>
        /// 编辑会员
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateVipInfo(t_vip_infoDto model);

        /// <summary>
        /// 计算有效期
        /// </summary>
        /// <param name="typeModel"></param>
        /// <returns></returns>
        System.DateTime GetVipTypeValidDate(t_vip_typeDto typeModel);

        /// <summary>
        /// Looks up a member by card number instead of by id, returning the table model.
        /// </summary>
        t_vip_info QueryVIPByVIPNo(string vipno);
        /// <summary>
        /// Returns the member type as a table model. QueryMemberTypeByTypeId returns the DTO form.
        /// </summary>
        t_vip_type QueryVipType(string typeid);

        /// <summary>
        /// 判断手机号是否重复
        /// </summary>
        /// <returns></returns>
        List<t_vip_infoDto> CheckDupMemberByMobile(string mobile);

        /// <summary>
        /// 生成会员流水号
        /// </summary>
        /// <returns></returns>
        string GetMemberBillNo();
        /// <summary>
        /// 获取可操作的会员储值操作类型列表
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetNowMoneyOperTypeList();
        /// <summary>
        /// 获取可操作的会员积分操作类型列表
        /// </summary>
        /// <returns></returns>
        List<dynamic> GetNowPointOperTypeList();
        /// <summary>
        /// 根据ID查询会员类型
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        t_vip_typeDto QueryMemberTypeByTypeId(string typeid);
        /// <summary>
        /// 保存会员储值流水
        /// </summary>
        /// <param name="member"></param>
        /// <param name="payway"></param>
        /// <param name="type"></param>
        /// <param name="rramt"></param>
        /// <param name="giveamt"></param>
        bool InsertVipMoney(t_vip_infoDto member, t_bi_paywayDto payway, int type, decimal rramt, decimal giveamt = 0);

        /// <summary>
        /// 判断会员卡号是否重复
        /// </summary>
        /// <param name="vipno"></param>
        /// <returns></returns>
        List<t_vip_infoDto> CheckDupMemberByVipNo(string vipno);

        /// <summary>
        /// 根据套餐价格获取可以使用积分数
        /// </summary>
        /// <returns></returns>
        Models.ClientModels.BusinessResult GetMemberPointAmt(t_vip_infoDto member, t_vip_typeDto memberType, ObservableCollection<RoomDetailsDto> detailList);

        /// <summary>
        /// 根据会员类型获取会员可以使用积分的可用积分
        /// </summary>
        /// <returns></returns>
        decimal GetMemberPointLimitAmt(t_vip_typeDto typeModel, ObservableCollection<RoomDetailsDto> list);

        /// <summary>
        /// 根据抵扣金额获得积分使用数
        /// </summary>
        /// <returns></returns>
        Models.ClientModels.BusinessResult GetUsePointByMoney(t_vip_infoDto member, decimal money, ObservableCollection<RoomDetailsDto> detailList);

        /// <summary>
        /// 根据选择积分计算抵扣金额
        /// </summary>
        /// <returns></returns>
        Models.ClientModels.BusinessResult GetUsePointAmtByPoint(t_vip_infoDto member, decimal point, ObservableCollection<RoomDetailsDto> detailList, decimal pointLimitAmt);

        /// <summary>
        /// 判读所选商单区域是否还存在多区域会员类型
        /// </summary>
        /// <param name="viptypeid"></param>
        /// <returns></returns>
        bool ExistsMemberTypeStore(string viptypeid);
        /// <summary>
        /// Returns every t_vip_type_premintDto row of one member type. There may be several.
        /// </summary>
        List<t_vip_type_premintDto> GetVipPremint(string viptypeid);
        /// <summary>
        /// Returns a single t_vip_recharge_scope for a member type.
        /// </summary>
        t_vip_recharge_scope GetVipRechargeScope(string viptypeid);
        /// <summary>
        /// 更新会员图片路径
        /// </summary>
        /// <param name="vipid"></param>
        void UpdateMemberImageURL(string vipid, string url);
    }
}
