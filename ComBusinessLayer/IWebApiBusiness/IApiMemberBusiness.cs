using Models.ClientModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// 会员接口类
    /// </summary>
    public interface IApiMemberBusiness
    {
        /// <summary>
        /// 根据关键字精确查询会员
        /// </summary>
        /// <param name="code"></param>
        /// <param name="searchType"></param>
        /// <returns></returns>
        BusinessResult GetMemberInfoAccurately(string code, Int32 searchType, string vipid = "", string operType = "", bool showLoading = true);

        /// <summary>
        /// 更新会员资料
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        BusinessResult Update(t_vip_infoDto model);

        /// <summary>
        /// 会员办卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        BusinessResult Add(t_vip_infoDto model, t_vip_typeDto memberType, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string billno, List<object> rdata, string addMoneyFlag, object addMoney);

        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="sendamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        BusinessResult Recharge(t_vip_infoDto model, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, decimal sendamt, string billno, string remark, List<object> rdata);

        /// <summary>
        /// 升级/挂失/解挂/补卡/销卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="operType"></param>
        /// <returns></returns>
        BusinessResult UpdateCardStatus(t_vip_infoDto model, int operType);

        /// <summary>
        /// 换卡
        /// </summary>
        /// <param name="model"></param>
        /// <param name="newMember"></param>
        /// <returns></returns>
        BusinessResult ChangeCard(t_vip_infoDto model, t_vip_infoDto newMember);

        /// <summary>
        /// 修改密码
        /// </summary>
        /// <param name="model"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        BusinessResult ChangePwd(t_vip_infoDto model, string password);

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        BusinessResult InitPwd(t_vip_infoDto model);

        /// <summary>
        /// 积分修改
        /// </summary>
        /// <param name="model"></param>
        /// <param name="point"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult AddPoint(t_vip_infoDto model, decimal point, string remark, string billno);

        /// <summary>
        /// 续期
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="newdate"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="rdata"></param>
        /// <returns></returns>
        BusinessResult ReNewDate(t_vip_infoDto model, t_bi_paywayDto payway, DateTime newdate, t_technician_infoDto user, decimal payamt, string billno, List<object> rdata);

        /// <summary>
        /// 修改余额
        /// </summary>
        /// <param name="model"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <param name="givemoney"></param>
        /// <returns></returns>
        BusinessResult UpdateNowMoney(t_vip_infoDto model, t_bi_paywayDto payway, decimal payamt, string billno, string remark, decimal givemoney);

        /// <summary>
        /// 获取会员挂账单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        BusinessResult GetWrittenList(t_vip_infoDto model);

        /// <summary>
        /// 会员挂账还款
        /// </summary>
        /// <param name="model"></param>
        /// <param name="writtenList"></param>
        /// <param name="payway"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        BusinessResult WrittenRePayment(t_vip_infoDto model, List<MemberWrittenDto> writtenList, t_bi_paywayDto payway, decimal payamt, string billno, string remark);

        /// <summary>
        /// 会员扣款
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payid"></param>
        /// <param name="payname"></param>
        /// <param name="payamt"></param>
        /// <param name="billno"></param>
        /// <param name="memo"></param>
        /// <param name="temp">0 pos 1 PC</param>
        /// <returns></returns>
        BusinessResult Pay(string vipid, string vipno,string payid,string payname, decimal payamt,string billno,string memo,int temp = 0, decimal amt=0, decimal giveamt = 0, decimal pccapitalmoney  = 0, decimal pcgivemoney = 0);

        /// <summary>
        /// 挂账单支付
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="payamt"></param>
        /// <param name="billid"></param>
        /// <param name="billno"></param>
        /// <param name="rooms"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        BusinessResult WrittenPay(string vipid, string vipno, decimal payamt, string billid, string billno, string rooms, string memo);


        /// <summary>
        /// 会员转账
        /// </summary>
        /// <param name="member"></param>
        /// <param name="inMember"></param>
        /// <param name="capitalmoney"></param>
        /// <param name="givemoney"></param>
        /// <returns></returns>
        BusinessResult Transfer(t_vip_infoDto member, t_vip_infoDto inMember,decimal capitalmoney,decimal givemoney,string password,string remark);


        /// <summary>
        /// 获取会员余额记录
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        BusinessResult QueryNowMoneyList(t_vip_infoDto member, queryConditionDto queryCond, Int32 currentPage, Int32 pageSize);

        /// <summary>
        /// 会员积分记录
        /// </summary>
        /// <param name="member"></param>
        /// <param name="queryCond"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        BusinessResult QueryNowPointList(t_vip_infoDto member, queryConditionDto queryCond, Int32 currentPage, Int32 pageSize);

        /// <summary>
        /// 获取积分兑换礼品记录
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        BusinessResult GetExchangeGiftList(t_vip_infoDto member);

        /// <summary>
        /// 会员积分兑换
        /// </summary>
        /// <param name="giftModel"></param>
        /// <returns></returns>
        BusinessResult PointExchange(t_vip_infoDto member, MemberExchangeGiftDto giftModel, Int32 qty, decimal point, string billno);

        /// <summary>
        /// 查询会员卡次余额
        /// </summary>
        /// <param name="member"></param>
        /// <returns></returns>
        BusinessResult GetCardNumList(t_vip_infoDto member);

        /// <summary>
        /// 获取卡次模型
        /// </summary>
        /// <returns></returns>
        BusinessResult GetCardNumSetList();

        /// <summary>
        /// 卡次指定新增
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="cardNumModelList"></param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <param name="qty"></param>
        /// <returns></returns>
        BusinessResult CardNumAdd(t_vip_infoDto member, MemberCardNumDto typeModel,List<Dictionary<object, object>> cardNumModelList, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno, Int32 qty);

        /// <summary>
        /// 卡次延期
        /// </summary>
        /// <param name="member"></param>
        /// <param name="delaysList"> cardno月份   cardnumid</param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult CardNumDelay(t_vip_infoDto member, List<Dictionary<string, string>> delaysList,string remark,string billno);

        /// <summary>
        /// 获取可退次卡列表
        /// </summary>
        /// <param name="member"></param>
        /// <param name="validetaflag"></param>
        /// <returns></returns>
        BusinessResult GetCardNumRefundList(t_vip_infoDto member,string validetaflag = "");

        /// <summary>
        /// 卡次退款
        /// </summary>
        /// <param name="member"></param>
        /// <param name="typeModel"></param>
        /// <param name="returnList"> cardno月份   cardnumid 数量(QTY)</param>
        /// <param name="payway"></param>
        /// <param name="user"></param>
        /// <param name="payamt"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        BusinessResult CardNumReturn(t_vip_infoDto member, MemberCardNumDto typeModel, List<Dictionary<object, object>> returnList, t_bi_paywayDto payway, t_technician_infoDto user, decimal payamt, string remark, string billno);

        /// <summary>
        /// 卡次销售
        /// </summary>
        /// <param name="member"></param>
        /// <param name="salesList"></param>
        /// <param name="remark"></param>
        /// <param name="billno"></param>
        /// <param name="saletype"></param>
        /// <returns></returns>
        BusinessResult CardNumSales(t_vip_infoDto member, List<Dictionary<object, object>> salesList, string remark, string billno,string saletype = "1");

        /// <summary>
        /// 获取充值规则
        /// </summary>
        /// <param name="member"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        BusinessResult GetRechargeRule(t_vip_infoDto member, decimal amt);


        /// <summary>
        /// 生成会员号
        /// </summary>
        /// <returns></returns>
        BusinessResult GenerateVipCode();

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="smstype">2：短信续期 4：开屏代金券 7：开卡</param>
        /// <returns></returns>
        BusinessResult GetCode(string phone,int smstype = 7);

        /// <summary>
        /// 验证验证码
        /// </summary>
        /// <param name="phone"></param>
        /// <param name="code"></param>
        /// <param name="smstype"></param>
        /// <returns></returns>
        BusinessResult AuthMsmCode(string phone, string code, int smstype = 7);

        /// <summary>
        /// 查询会员代金券
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="useflag"></param>
        /// <param name="usageflag"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        BusinessResult GetMemberCouponsList(string vipid, string useflag, string usageflag, Int32 pageindex, Int32 pagesize);


        /// <summary>
        /// 获取会员当前可用代金券
        /// </summary>
        /// <param name="vipid"></param>
        /// <returns></returns>
        BusinessResult GetMemeberAvailableCouponsList(string vipid, t_sale_masterDto master, List<t_sale_projectDto> projectlist);

        /// <summary>
        /// 会员退款
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="saleid"></param>
        /// <param name="salename"></param>
        /// <param name="payway"></param>
        /// <param name="amt"></param>
        /// <param name="remark"></param>
        /// <returns></returns>
        BusinessResult MmberReturn(string vipid, string vipno, string saleid, string salename, t_bi_paywayDto payway, decimal amt, string remark);

        /// <summary>
        /// 抵扣积分
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="voucherPoint"></param>
        /// <returns></returns>
        BusinessResult VipReducePoint(string vipid, string vipno, decimal voucherPoint);
        /// <summary>
        /// 获取会员礼品卷
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="projectlist"></param>
        /// <param name="productlist"></param>
        /// <returns></returns>
        BusinessResult GetVipGiftCertificate(string vipid, List<t_sale_projectDto> projectlist, List<t_sale_productDto> productlist);

        /// <summary>
        /// 礼品券核销
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="giftlist"></param>
        /// <returns></returns>
        BusinessResult GiftWriteOff(string vipid, List<GiftWriteOffParmDto> giftlist);

        /// <summary>
        /// 获取会员赠送物品
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="opertype"></param>
        /// <param name="sendflag"></param>
        /// <param name="pageindex"></param>
        /// <param name="pagesize"></param>
        /// <returns></returns>
        BusinessResult GetMemberGiftList(string vipid, string opertype, string sendflag, Int32 pageindex, Int32 pagesize);


        /// <summary>
        /// 修改会员照片
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="vipno"></param>
        /// <param name="imageurl"></param>
        /// <returns></returns>
        BusinessResult UpdateImageURl(string vipid, string vipno, string imageurl);

    }
}
