using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Member lookups, type lookups and balance changes.
    /// </summary>
    public interface IMemberBusiness
    {
        /// <summary>
        /// 查询会员类型
        /// </summary>
        /// <returns></returns>
        List<t_vip_typeDto> QueryMemberTypeList();

        List<object> GetMemberSex();

        List<object> GetMemberWrittenFlagList();

        /// <summary>
        /// Generic result type, so the caller chooses the model to read rows into.
        /// </summary>
        List<T> QueryVIPByCodeAccurately<T>(string code);

        t_vip_infoDto QueryPrnVIPByID(string vipid);

        /// <summary>
        /// Paging values are passed as strings. opertype defaults to an empty string.
        /// </summary>
        BusinessResult GetMemberList(string code, string pageno, string pagesize, bool accurately, bool localExists, string localExistVipNo, string opertype = "");

        /// <summary>
        /// Returns the table model; QueryPrnVIPByID returns a DTO instead.
        /// </summary>
        t_vip_info QueryVIP(string vipid);

        bool UpdateVipInfo(t_vip_infoDto model);

        /// <summary>
        /// 查询会员日期
        /// </summary>
        /// <param name="typeModel">会员类型</param>
        /// <returns></returns>
        System.DateTime GetVipTypeValidDate(t_vip_typeDto typeModel);

        /// <summary>
        /// 查询会员卡
        /// </summary>
        /// <param name="vipno"></param>
        /// <returns></returns>
        t_vip_info QueryVIPByVIPNo(string vipno);

        /// <summary>
        /// Returns the table model; QueryMemberTypeByTypeId returns the DTO for the same typeid.
        /// </summary>
        t_vip_type QueryVipType(string typeid);

        /// <summary>
        /// 根据手机号查询重复的会员
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        List<t_vip_infoDto> CheckDupMemberByMobile(string mobile);

        /// <summary>
        /// 查询会员充值金额变动流水的单号
        /// </summary>
        /// <returns></returns>
        string GetMemberBillNo();

        /// <summary>
        /// 查询会员余额充值类别
        /// </summary>
        /// <returns></returns>
        List<object> GetNowMoneyOperTypeList();
        /// <summary>
        /// 查询会员积分充值类别
        /// </summary>
        /// <returns></returns>
        List<object> GetNowPointOperTypeList();

        /// <summary>
        /// 根据会员类型ID查询会员类型
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        t_vip_typeDto QueryMemberTypeByTypeId(string typeid);

        /// <summary>
        /// 会员余额变更
        /// </summary>
        /// <param name="member">会员</param>
        /// <param name="payway">支付方式</param>
        /// <param name="type">1.增加金额/2.减少金额/3.充值</param>
        /// <param name="rramt">增加金额</param>
        /// <param name="giveamt">赠送金额</param>
        bool InsertVipMoney(t_vip_infoDto member,t_bi_paywayDto payway, int type, decimal rramt, decimal giveamt = 0);

        /// <summary>
        /// 根据会员卡号查询会员卡
        /// </summary>
        /// <param name="vipno"></param>
        /// <returns></returns>
        List<t_vip_infoDto> CheckDupMemberByVipNo(string vipno);






    }

}
