using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Member card, balance, point, coupon and credit operations, all returning BusinessResult.
    /// Money is decimal except in MmberReturn. Pay and WrittenPay identify the member by vipid and
    /// vipno strings instead of a t_vip_infoDto.
    /// </summary>
    public interface IApiMemberBusiness
    {
        /// <summary>
        /// 精确获取会员信息
        /// </summary>
        /// <param name="code">手机，卡号，刷卡</param>
        /// <param name="searchType">查询方式</param>
        /// <returns></returns>
        BusinessResult GetMemberInfoAccurately(string code, int searchType, string vipid = "", string opertype = "");


        /// <summary>
        /// Takes only the member model, with no payway or amount, so it carries no payment.
        /// </summary>
        BusinessResult Update(t_vip_infoDto model);

        /// <summary>
        /// Opening a card carries its payment in the same call: card type, payway, operator and
        /// payamt travel with the new member. billno identifies the document.
        /// </summary>
        BusinessResult Add(t_vip_infoDto model, t_vip_typeDto memberType, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string billno);
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="sendamt"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult Recharge(t_vip_infoDto model, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, decimal sendamt, string billno, string remark);
        /// <summary>
        /// 补卡、冻结、换卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="operType"></param>
        /// <returns></returns>
        BusinessResult UpdateCardStatus(t_vip_infoDto model, int operType);

        /// <summary>
        /// Takes both the current and the replacement member models. Card status changes without a
        /// new card go through UpdateCardStatus with an operType instead.
        /// </summary>
        BusinessResult ChangeCard(t_vip_infoDto model, t_vip_infoDto newMember);

        #region 密码
        /// <summary>
        /// Sets a caller-supplied password. InitPwd below takes none.
        /// </summary>
        BusinessResult ChangePwd(t_vip_infoDto model, string password);
        BusinessResult InitPwd(t_vip_infoDto model);

        #endregion

        #region 积分

        /// <summary>
        /// point is a decimal, so fractional values pass through this contract unchanged.
        /// </summary>
        BusinessResult AddPoint(t_vip_infoDto model, decimal point, string remark, string billno);

        #endregion

        #region 续期

        /// <summary>
        /// newdate is the target expiry date, not a length of extension.
        /// </summary>
        BusinessResult ReNewDate(t_vip_infoDto model, t_bi_paywayDto payway, DateTime newdate, t_technician_infoDto user, decimal payamt, string billno);

        #endregion

        /// <summary>
        /// payamt and givemoney are separated by billno and remark. This order differs from
        /// Recharge, where payamt and sendamt are adjacent. Check positional arguments when
        /// switching between the two.
        /// </summary>
        BusinessResult UpdateNowMoney(t_vip_infoDto model, t_bi_paywayDto payway, decimal payamt, string billno, string remark, decimal givemoney);

        #region 挂账

        /// <summary>
        /// 获取未还款挂账列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        BusinessResult GetWrittenList(t_vip_infoDto model);

        /// <summary>
        /// 挂账还款
        /// </summary>
        /// <param name="model"></param>
        /// <param name="writtenInfo"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        BusinessResult WrittenRePayment(t_vip_infoDto model, MemberWrittenDto writtenInfo, t_bi_paywayDto payway, decimal payamt, string billno, string remark);

        #endregion
        /// <summary>
        /// 结账余额支付。
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        BusinessResult Pay(string vipid, string vipno, string payid, string payname, decimal payamt, string billno, string memo);

        /// <summary>
        /// Unlike Pay, it takes no payid or payname. It takes both billid and billno, plus the
        /// rooms as one string.
        /// </summary>
        BusinessResult WrittenPay(string vipid, string vipno, decimal payamt, string billid, string billno, string rooms, string memo);


        /// <summary>
        /// 会员转账
        /// </summary>
        /// <param name="member"></param>
        /// <param name="inMember"></param>
        /// <param name="capitalmoney"></param>
        /// <param name="givemoney"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        BusinessResult Transfer(t_vip_infoDto member, t_vip_infoDto inMember, decimal capitalmoney, decimal givemoney, string password, string remark);

        /// <summary>
        /// 查询会员本金明细
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        BusinessResult QueryNowMoneyList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize);

        /// <summary>
        /// 查询会员积分明细
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        BusinessResult QueryNowPointList(t_vip_infoDto member, queryConditionDto queryCond, int currentPage, int pageSize);

        /// <summary>
        /// 获取可兑换礼品
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        BusinessResult GetExchangeGiftList(t_vip_infoDto member);

        /// <summary>
        /// 积分兑换
        /// </summary>
        /// <param name="member"></param>
        /// <param name="giftModel"></param>
        /// <param name="qty"></param>
        /// <param name="point"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult PointExchange(t_vip_infoDto member, MemberExchangeGiftDto giftModel, int qty, decimal point, string billno);


        /// <summary>
        /// 查询会员卡券列表
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        BusinessResult GetCardNumList(t_vip_infoDto member);


        /// <summary>
        /// 查询卡券设置列表
        /// </summary>
        /// <returns></returns>
        BusinessResult GetCardNumSetList();


        /// <summary>
        /// 卡券发行
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="cardNumModelList"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult CardNumAdd(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> cardNumModelList,
                                       t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno, int qty);
        /// <summary>
        /// 卡券续期
        /// </summary>
        /// <param name="member"></param>
        /// <param name="delaysList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult CardNumDelay(t_vip_infoDto member, List<Dictionary<string, string>> delaysList, string remark, string billno);

        /// <summary>
        /// 获取可退款卡券
        /// </summary>
        /// <returns></returns>
        BusinessResult GetCardNumRefundList(t_vip_infoDto member, string validetaflag = "");

        /// <summary>
        /// 卡券退款
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="returnList"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        Models.ClientModels.BusinessResult CardNumReturn(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> returnList,
                                     t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno);

        /// <summary>
        /// 卡券销售
        /// </summary>
        /// <param name="member"></param>
        /// <param name="salesList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <param name="saletype"></param>
        /// <returns></returns>
        BusinessResult CardNumSales(t_vip_infoDto member, List<Dictionary<object, object>> salesList, string remark, string billno, string saletype = "1");

        /// <summary>
        /// 获取充值赠送方案
        /// </summary>
        /// <param name="member"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        BusinessResult GetRechargeRule(t_vip_infoDto member, decimal amt);



        /// <summary>
        /// 生成会员卡号
        /// </summary>
        /// <returns></returns>
        BusinessResult GenerateVipCode();

        /// <summary>
        /// 短信验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <returns></returns>
        BusinessResult GetCode(string phone, int smstype = 7);

        /// <summary>
        /// smstype defaults to 7, the same default as GetCode.
        /// </summary>
        BusinessResult AuthMsmCode(string phone, string code, int smstype = 7);

        /// <summary>
        /// 查询会员优惠券列表
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="useflag">1已使用 0未使用</param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        BusinessResult GetMemberCouponsList(string vipid, string useflag, string usageflag, int pageindex, int pagesize);

        /// <summary>
        /// 查询会员可用优惠券列表
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="master"></param>
        /// <param name="projectlist"></param>
        /// <returns></returns>
        BusinessResult GetMemeberAvailableCouponsList(string vipid, t_sale_masterDto master, List<t_sale_projectDto> projectlist);

        /// <summary>
        /// amt is a string here, while every other member money parameter is decimal. Format the
        /// amount before calling.
        /// </summary>
        BusinessResult MmberReturn(string vipid, string vipno, string saleid, string salename, string payid, string payname, string amt, string remark);

    }
}
