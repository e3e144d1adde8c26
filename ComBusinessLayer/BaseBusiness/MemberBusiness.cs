/*
 * Finds members and member types in the local database, writes member records and money-movement
 * rows, and works out how store points can pay for order lines. Every SQL lookup is limited to the
 * current SPID and to the clause from GetShareVIPSql, which compares the sid column with either
 * the SPID or the current SID, depending on the store's vipflag. GetMemberList tries the accurate
 * lookup first, then the fuzzy one, and when the client runs online it passes the final query to
 * the remote member service. GetMemberPointAmt writes usepointratio and the limit fields onto each
 * order line. The other points methods only consider lines whose usepointratio is nonzero or
 * positive, so if they are called before it they work on whatever ratios the lines already held.
 */
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// Each instance creates its own remote member, product-type and project-type service objects
    /// when it is constructed. These three fields are the only state it keeps. Every other setting
    /// is read from CommBusiness at call time.
    /// </summary>
    public class MemberBusiness : IMemberBusiness
    {
        /// <summary>
        /// Used only by GetMemberList, and only when the system parameter marks the client as
        /// online.
        /// </summary>
        private IApiMemberBusiness apiMemberBusiness = new ApiMemberBusiness();
        /// <summary>
        /// Supplies the per-product-type point settings that GetMemberPointAmt and
        /// GetMemberPointLimitAmt read for lines of type 1.
        /// </summary>
        private IProductBusiness productBusiness = new ProductBusiness();
        /// <summary>
        /// Supplies the per-project-type point settings for every line whose type is not 1 in
        /// GetMemberPointAmt, and for type 0 groups in GetMemberPointLimitAmt.
        /// </summary>
        private IProjectBusiness projectBusiness = new ProjectBusiness();

        /// <summary>
        /// 查询会员卡类型
        /// </summary>
        /// <returns></returns>
        public List<t_vip_typeDto> QueryMemberTypeList()
        {
            List<t_vip_typeDto> list = new List<t_vip_typeDto>();

            // The SPID and the sharing clause are written straight into the SQL text, and only
            // types with status 1 are returned. No table prefix is passed because the query reads
            // a single table.
            string sql = string.Format(@"select * from t_vip_type where spid = {0} and status = 1  and {1} ", CommBusiness.GetSPID(), GetShareVIPSql());

            // Returns an empty list when the store has no active types.
            return DbHelper.DbContext.Query<t_vip_typeDto>(sql).ToList();
        }

        public List<object> GetMemberSex()
        {
            // Returns anonymous id and name pairs for a picker: id 0 is female and id 1 is male.
            List<object> list = new List<object>();
            list.Add(new { id = 0, name = "女" });
            list.Add(new { id = 1, name = "男" });
            return list;
        }

        public List<object> GetMemberWrittenFlagList()
        {
            // Id 0 is labelled not allowed and id 1 allowed.
            List<object> list = new List<object>();
            list.Add(new { id = 0, name = "不允许" });
            list.Add(new { id = 1, name = "允许" });
            return list;
        }

        /// <summary>
        /// 准确查询会员卡信息
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public List<T> QueryVIPByCodeAccurately<T>(string code)
        {
            string rfcode = "";
            List<T> list = new List<T>();  
            // The base query keeps active members whose cardstatus is not 3 and left-joins the
            // type. A member whose type is missing or inactive still matches, with typename set to
            // an empty string. Each later step appends one equality test to this text and runs
            // only when every earlier step found nothing.
            string sql = string.Format(@"select a.*,ifnull(b.name,'') as typename From t_vip_info a left join t_vip_type b on a.typeid = b.typeid and b.status = 1 and a.spid=b.spid where a.status = 1 and a.cardstatus!=3 and a.spid ={0} and {1} ", CommBusiness.GetSPID(), GetShareVIPSql("a"));

            // The chip-code lookup only runs when both reader port and baud are set to something
            // other than NONE. Both settings must be non-null, since ToUpper is called on them.
            if (CommBusiness.systemParam.ICReaderPort.ToUpper() != "NONE" && CommBusiness.systemParam.ICReaderBaud.ToUpper() != "NONE")
            {
                rfcode = string.Format("{0} AND a.rfcode = @code", sql);
                // Query results pass through ToList, so a miss gives an empty list rather than
                // null, and the next test falls through to the card-number step.
                list = DbHelper.DbContext.Query<T>(rfcode, new { code }).ToList();
            }

            if (list == null || list.Count() <= 0)
            {
                // Second step: an exact card number. It also runs whenever the reader is not
                // configured, because list is then still the empty list created above.
                rfcode = string.Format("{0} and a.vipno = @code", sql);
                list = DbHelper.DbContext.Query<T>(rfcode, new { code }).ToList();

                //会员手机号后4位登录
                if (code.Length == 4)
                {
                    // A 4-character code that matched no card number is tried against the last
                    // four digits of the mobile before the full-mobile and name steps.
                    if (list == null || list.Count() <= 0)
                    {
                        // SQLite substr is 1-based, so starting at length − 3 gives the last four
                        // characters. For example, an 11-digit mobile starts at position 8 and
                        // returns digits 8 to 11.
                        rfcode = string.Format("{0} and substr(a.mobile, length(a.mobile) - 3) = @code", sql);
                        list = DbHelper.DbContext.Query<T>(rfcode, new { code }).ToList();
                    }
                }

                // Reached for a code of any length when nothing has matched yet. A 4-character
                // code gets here only if the last-four test also missed.
                if (list == null || list.Count() <= 0)
                {
                    rfcode = string.Format("{0} and a.mobile = @code", sql);
                    list = DbHelper.DbContext.Query<T>(rfcode, new { code }).ToList();
                    if (list == null || list.Count() <= 0)
                    {
                        // Last resort: an exact member name. Several members sharing one name all
                        // come back.
                        rfcode = string.Format("{0} and a.name = @code", sql);
                        list = DbHelper.DbContext.Query<T>(rfcode, new { code }).ToList();
                    }
                }
            }
            // An empty list means every step missed. The caller decides what to do with that.
            return list;
        }

        /// <summary>
        /// 查询会员卡信息
        /// </summary>
        /// <param name="code">编码</param>
        /// <param name="pageno">分页页号</param>
        /// <param name="pagesize">分页大小</param>       
        /// <returns></returns>
        public BusinessResult GetMemberList(string code, string pageno, string pagesize, bool accurately = false, bool localExists = false, string localExistVipNo = "", string opertype = "")
        {
            // errmsg is never filled, so every result built here carries an empty message.
            string errmsg = "";          
            List<t_vip_infoDto> rightList = new List<t_vip_infoDto>();

            //读卡可能会带&
            if (code.IndexOf("&") > 0)
            {
                // Keeps only the text before the first &. For example, "12345&7" becomes "12345".
                // An & at index 0 is left in place, because the test is greater than 0, not
                // greater or equal.
                code = code.Substring(0,code.IndexOf("&"));
            }

            // In accurate mode offline, the local accurate lookup is returned as a success even
            // when it is empty. Online, the local database is not read at all.
            if (accurately)
            {                
                if (!CommBusiness.systemParam.IsOnline)
                {
                    rightList = QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                    return new BusinessResult(true, errmsg, rightList);
                }
                else
                {                    
                    // localExists decides whether the code goes as the first or the third argument
                    // of the remote call.
                    if (localExists)
                    {
                        return apiMemberBusiness.GetMemberInfoAccurately("", 2, code, operType: opertype);
                    }
                    else
                    {
                        return apiMemberBusiness.GetMemberInfoAccurately(code, 2, "", operType: opertype);
                    }
                }
            }
            else
            {
                //优先精确匹配
                rightList = QueryVIPByCodeAccurately<t_vip_infoDto>(code);
                // Fuzzy mode falls back to the unpaged QueryVIPByCode overload only when the
                // accurate lookup found nothing, so an exact hit hides any partial matches.
                if (rightList == null || rightList.Count <= 0)
                {
                    rightList = QueryVIPByCode<t_vip_infoDto>(code);
                }

                // Offline, the local list, possibly empty, is the result.
                if (!CommBusiness.systemParam.IsOnline)
                {
                    return new BusinessResult(true, errmsg, rightList);
                }
                else
                {
                    // 如果搜索只有一个那么精确查询 
                    if (rightList != null && rightList.Count() == 1)
                    {
                        // A single local match is looked up remotely by its vipid, with the value
                        // 2 that accurate mode also passes.
                        return apiMemberBusiness.GetMemberInfoAccurately("", 2, rightList[0].vipid, operType: opertype);
                    }
                    else
                    {
                        // With zero or several local matches, the raw code is sent with the value
                        // 1 instead.
                        return apiMemberBusiness.GetMemberInfoAccurately(code, 1, "", operType: opertype);
                    }
                }
            }       
        }

        /// <summary>
		/// 会员列表
		/// </summary>
		/// <returns></returns>
		public List<T> QueryVIPByCode<T>(string typeid, string code, int page, int pagesize)
        {
            // Only members with cardstatus 1 qualify, and the code is matched as a substring of
            // chip code, mobile, card number or name. Because the code is bound inside a LIKE
            // pattern, any % or _ it contains also acts as a wildcard.
            string sql = string.Format(@"select a.*,ifnull(b.name,'') as typename From t_vip_info a left join t_vip_type b on a.typeid = b.typeid and b.status = 1 and a.spid=b.spid where a.status = 1 and a.spid ={0} and {1} and (a.rfcode like '%' || @code || '%' or a.mobile like '%' || @code || '%' or a.vipno like '%' || @code || '%' or a.name like '%' || @code || '%') and a.cardstatus = 1 ", CommBusiness.GetSPID(), GetShareVIPSql("a"));
            // An empty typeid or "-1" means no type filter. typeid is bound on every call, and
            // when the clause is absent that parameter simply goes unused.
            if (!string.IsNullOrWhiteSpace(typeid) && typeid != "-1")
            {
                sql += " and a.typeid = @typeid";
            }

            // A zero or negative pagesize returns every match without paging.
            if (pagesize > 0)
            {
                // page is 1-based. For example, page 3 with size 20 gives offset 40.
                sql = sql + " limit " + pagesize + " offset " + ((page - 1) * pagesize);
            }

            return DbHelper.DbContext.Query<T>(sql, new { code, typeid }).ToList();

        }

        /// <summary>
        /// Unlike the paged overload, this one matches rfcode exactly and applies no cardstatus
        /// filter.
        /// </summary>
        public List<T> QueryVIPByCode<T>(string code)
        {
            // Results are neither ordered nor paged, so the caller gets every row that matches any
            // of the four tests.
            string sql = string.Format(@"select a.*,ifnull(b.name,'') as typename From t_vip_info a left join t_vip_type b on a.spid = b.spid and a.typeid = b.typeid and b.status = 1 where a.spid ={0} and {1} and (a.rfcode = @code or a.mobile like '%' || @code || '%' or a.vipno like '%' || @code || '%' or a.name like '%' || @code || '%') and a.status = 1 ", CommBusiness.GetSPID(), GetShareVIPSql("a"));

            return DbHelper.DbContext.Query<T>(sql, new { code }).ToList();
        }

        /// <summary>
        /// 查询会员
        /// </summary>
        /// <param name="vipid"></param>
        /// <returns></returns>
        public t_vip_info QueryVIP(string vipid)
        {
            // Unlike the SQL lookups, this filters only by SPID and vipid, with no status test and
            // no sharing clause.
            return DbHelper.DbContext.From<t_vip_info>().Where(i => i.spid == CommBusiness.SPID && i.vipid == vipid).Single();
        }

        /// <summary>
        /// 更新会员信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public bool UpdateVipInfo(t_vip_infoDto model)
        {
            // Null input returns false without touching the database.
            if (model == null)
                return false;

            // A failed conversion also returns false before any write.
            t_vip_info dbmodel = model.Convert<t_vip_infoDto, t_vip_info>();
            if (dbmodel == null)
                return false;

            // The SPID is logged before every write, and the whole record is then logged as JSON
            // in whichever branch runs.
            Log4NetService.NotesToFile("spid:" + CommBusiness.SPID.ToString());

            // Upsert keyed on SPID and vipid: an existing row is updated, otherwise the converted
            // record is inserted. Either way the method returns true only when at least one row
            // was affected.
            if (DbHelper.DbContext.From<t_vip_info>().Exists(i => i.spid == CommBusiness.SPID && i.vipid == dbmodel.vipid))
            {
                Log4NetService.NotesToFile("更新会员信息" + Newtonsoft.Json.JsonConvert.SerializeObject(dbmodel));
                return DbHelper.DbContext.From<t_vip_info>().Update(dbmodel) > 0;
            }
            else
            {
                Log4NetService.NotesToFile("新增会员信息:" + Newtonsoft.Json.JsonConvert.SerializeObject(dbmodel));
                return DbHelper.DbContext.From<t_vip_info>().Insert(dbmodel) > 0;
            }
        }



        /// <summary>
        /// 获取共享会员的sql语句
        /// </summary>
        /// <returns></returns>
        public string GetShareVIPSql(string prefix = "")
        {
            // Without a prefix the bare column name is used, which suits queries on a single
            // table.
            string sidflag = "sid";
            if (!string.IsNullOrWhiteSpace(prefix))
            {
                // The prefix qualifies the column inside joins. For example, "a" gives "a.sid =
                // …".
                sidflag = prefix + ".sid";
            }

            // With vipflag 1, the sid column is compared with the SPID value. Any other vipflag
            // compares it with the current SID. For example, vipflag 0 and prefix "a" give "a.sid
            // = " followed by the SID.
            if (CommBusiness.systemParam.StoreInfo.vipflag == 1)
            {
                return sidflag + " = " + CommBusiness.GetSPID();
            }
            else
            {
                // The fragment has no leading AND, and every caller places it after an explicit
                // and in its own SQL text.
                return sidflag + " = " + CommBusiness.GetSID();
            }
        }

        /// <summary>
        /// 获取会员类型到期时间
        /// </summary>
        /// <param name="typeModel"></param>
        /// <returns></returns>
        public DateTime GetVipTypeValidDate(t_vip_typeDto typeModel)
        {
            // validityflag 1 to 9 add 10, 30, 90, 180, 365, 730, 1095, 1825 or 3650 days to today.
            // Any other value, including 0, gives today. Formatting to yyyy-MM-dd and parsing back
            // drops the time of day, so the result is at midnight. For example, flag 2 called in
            // the afternoon gives the date 30 days ahead at 00:00.
            switch (typeModel.validityflag)
            {
                case 1:
                    return DateTime.Parse(DateTime.Now.AddDays(10).ToString("yyyy-MM-dd"));
                case 2:
                    return DateTime.Parse(DateTime.Now.AddDays(30).ToString("yyyy-MM-dd"));
                case 3:
                    return DateTime.Parse(DateTime.Now.AddDays(90).ToString("yyyy-MM-dd"));
                case 4:
                    return DateTime.Parse(DateTime.Now.AddDays(180).ToString("yyyy-MM-dd"));
                case 5:
                    return DateTime.Parse(DateTime.Now.AddDays(365).ToString("yyyy-MM-dd"));
                case 6:
                    return DateTime.Parse(DateTime.Now.AddDays(730).ToString("yyyy-MM-dd"));
                case 7:
                    return DateTime.Parse(DateTime.Now.AddDays(1095).ToString("yyyy-MM-dd"));
                case 8:
                    return DateTime.Parse(DateTime.Now.AddDays(1825).ToString("yyyy-MM-dd"));
                case 9:
                    return DateTime.Parse(DateTime.Now.AddDays(3650).ToString("yyyy-MM-dd"));
                default:
                    return DateTime.Parse(DateTime.Now.AddDays(0).ToString("yyyy-MM-dd"));
            }
        }

        /// <summary>
        /// 查询会员卡信息
        /// </summary>
        /// <param name="vipno">编码</param>
        /// <returns></returns>
        public t_vip_info QueryVIPByVIPNo(string vipno)
        {
            // Matches status 1 with no cardstatus test, and returns the first row or null when
            // none match. It reads the SPID property, where the list queries call GetSPID.
            string sql = string.Format(@"select * From t_vip_info where status = 1 and spid ={0} and vipno = @vipno and {1}", CommBusiness.SPID, GetShareVIPSql());

            return DbHelper.DbContext.Query<t_vip_info>(sql, new { vipno }).FirstOrDefault();
        }

        public t_vip_infoDto QueryPrnVIPByID(string vipid)
        {
            // Same filters as QueryVIPByVIPNo but keyed on vipid and mapped to the DTO type.
            // Returns null when nothing matches.
            string sql = string.Format(@"select * From t_vip_info where status = 1 and spid ={0} and vipid = @vipid and {1}", CommBusiness.SPID, GetShareVIPSql());

            return DbHelper.DbContext.Query<t_vip_infoDto>(sql, new { vipid }).FirstOrDefault();
        }

        /// <summary>
        /// 查询会员卡类型信息
        /// </summary>
        /// <param name="typeid">编码</param>
        /// <returns></returns>
        public t_vip_type QueryVipType(string typeid)
        {
            // The sharing clause is applied to the type table too, so a type stored under another
            // sid is not found and null comes back.
            string sql = string.Format(@"select * From t_vip_type where status = 1 and spid ={0} and typeid = @typeid and {1}", CommBusiness.SPID, GetShareVIPSql());

            return DbHelper.DbContext.Query<t_vip_type>(sql, new { typeid }).FirstOrDefault();
        }

        /// <summary>
        /// 检查同名会员机手机号
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        public List<t_vip_infoDto> CheckDupMemberByMobile(string mobile)
        {
            // Returns every active member with exactly this mobile within the sharing scope. An
            // empty list means no other active member uses it.
            string sql = string.Format(@"select * From t_vip_info where spid ={0} and {1} and mobile = @mobile and status = 1 ", CommBusiness.SPID, GetShareVIPSql());

            return DbHelper.DbContext.Query<t_vip_infoDto>(sql, new { mobile }).ToList();
        }

        /// <summary>
        /// 生成会员流水号
        /// </summary>
        /// <returns></returns>
        public string GetMemberBillNo()
        {
            // The number is "MR", then the machine number, then the time down to milliseconds. Two
            // calls on one machine in the same millisecond give the same number.
            return "MR" + CommBusiness.GetMachNo() + DateTime.Now.ToString("yyMMddHHmmssfff");
        }

        /// <summary>
        /// 获取金额类型
        /// </summary>
        /// <returns></returns>
        public List<object> GetNowMoneyOperTypeList()
        {
            // The ids match the itype values written by InsertVipMoney, and 0 is only a filter
            // choice for all types.
            List<object> list = new List<object>();

            list.Add(new { id = 0, name = "全部操作类型" });
            list.Add(new { id = 1, name = "充值" });
            list.Add(new { id = 2, name = "消费" });
            list.Add(new { id = 3, name = "签单" });
            list.Add(new { id = 4, name = "还款" });
            list.Add(new { id = 5, name = "会员转出" });
            list.Add(new { id = 6, name = "会员转入" });
            list.Add(new { id = 7, name = "兑换余额" });
            list.Add(new { id = 8, name = "余额调整" });

            return list;
        }

        /// <summary>
        /// 获取积分类型
        /// </summary>
        /// <returns></returns>
        public List<object> GetNowPointOperTypeList()
        {
            // Ids are listed in display order, and 9 is added after the optional 7.
            List<object> list = new List<object>();
            list.Add(new { id = 0, name = "全部操作类型" });
            list.Add(new { id = 1, name = "消费积累" });
            list.Add(new { id = 2, name = "积分冲减" });
            list.Add(new { id = 4, name = "兑换项目" });
            list.Add(new { id = 5, name = "兑换商品" });
            list.Add(new { id = 6, name = "兑换余额" });
            // Id 7 is offered only when chescardflag is 0. Ids 3 and 8 are never listed.
            if (CommBusiness.systemParam.StoreInfo.chescardflag == 0)
            {

                list.Add(new { id = 7, name = "兑换次卡" });
            }
            list.Add(new { id = 9, name = "积分抵现" });

            return list;
        }

        /// <summary>
        /// 根据typeid查询会员类型
        /// </summary>
        /// <param name="typeid"></param>
        /// <returns></returns>
        public t_vip_typeDto QueryMemberTypeByTypeId(string typeid)
        {
            // Looks the type up by typeid alone, with no SPID, status or sharing filter, then
            // converts the row to the DTO.
            return DbHelper.DbContext.From<t_vip_type>().Where(i => i.typeid == typeid).Single().Convert<t_vip_type, t_vip_typeDto>();
        }

        /// <summary>
        /// 会员金额记录
        /// </summary>
        /// <param name="member"></param>
        /// <param name="payway"></param>
        /// <param name="type"></param>
        /// <param name="rramt"></param>
        /// <returns></returns>
        public bool InsertVipMoney(t_vip_infoDto member, t_bi_paywayDto payway, int type, decimal rramt, decimal giveamt = 0)
        {
            // A null payway returns false before any other check.
            if (payway == null)
                return false;
            // When rramt and giveamt add up to zero, true is returned and no row is written,
            // except for type 8, which is recorded even at zero. For example, type 1 with 0 and 0
            // writes nothing.
            if (rramt + giveamt == 0 && type != 8)
                return true;
            // The row takes the current SPID, SID, time and signed-in operator from CommBusiness,
            // and copies the member's id, card number and name.
            t_vip_money_detail_pc vipMoney = new t_vip_money_detail_pc();
            vipMoney.spid = CommBusiness.GetSPID();
            vipMoney.sid = CommBusiness.GetSID();
            vipMoney.vipid = member.vipid;
            vipMoney.vipno = member.vipno;
            vipMoney.name = member.name;
            vipMoney.rramt = rramt;
            vipMoney.itype = type;
            vipMoney.payid = payway.payid;
            vipMoney.payname = payway.name;
            vipMoney.createtime = CommBusiness.GetNow();
            vipMoney.operid = CommBusiness.systemParam.SysUserModel.userid;
            vipMoney.opername = CommBusiness.systemParam.SysUserModel.name;
            vipMoney.giveamt = giveamt;
            // Types 3 and 5 are stored as negative amounts. giveamt keeps its sign.
            if (type == 3 || type == 5)
                vipMoney.rramt = vipMoney.rramt * -1;
            // Returns true only when the insert affects a row.
            return DbHelper.DbContext.From<t_vip_money_detail_pc>().Insert(vipMoney) > 0;
        }

        /// <summary>
        /// 检查同名会员编号
        /// </summary>
        /// <param name="vipno"></param>
        /// <returns></returns>
        public List<t_vip_infoDto> CheckDupMemberByVipNo(string vipno)
        {
            // Same check on the card number: duplicates are found only among status 1 rows inside
            // the sharing scope.
            string sql = string.Format(@"select * From t_vip_info where spid ={0} and {1} and vipno = @vipno and status = 1 ", CommBusiness.SPID, GetShareVIPSql());

            return DbHelper.DbContext.Query<t_vip_infoDto>(sql, new { vipno }).ToList();
        }

        /// <summary>
        /// 积分抵现
        /// </summary>
        /// <param name="member"></param>
        /// <param name="memberType">会员类型</param>
        /// <param name="detailList">可参与积分抵现的商品</param>
        /// <returns>true For 积分数量, false For 可抵现积分的商品金额</returns>
        public BusinessResult GetMemberPointAmt(t_vip_infoDto member, t_vip_typeDto memberType, ObservableCollection<RoomDetailsDto> detailList)
        {
            // commitpoint and commitamt add up the points used and the money they cover. Both are
            // returned in an array, points first.
            string errmsg = "";
            decimal commitamt = 0;
            decimal commitpoint = 0;
            // The member type's points and money set the default rate for every line that has no
            // usable type override.
            decimal __usepoint = memberType.usepoints;
            decimal __usepointtomoney = memberType.usepointtomoney;
            decimal __usepointratio = 0;
            if (__usepointtomoney != 0)
            {
                // The ratio is points per unit of money, kept to 6 places. For example, usepoints
                // 100 and usepointtomoney 1 give 100, so a line priced 25.00 needs 2500 points. It
                // stays 0 when usepointtomoney is 0, which leaves lines without an override unable
                // to use points.
                __usepointratio = Math.Round(__usepoint / __usepointtomoney, 6);
            }
            //计算商品具体信息，计算每个商品的使用比例
            foreach (var detail in detailList)
            {
                // The member-type values are the default for every line and are restored at the
                // top of each pass, so an override from one line never carries into the next.
                decimal beforUsepointratio = __usepointratio;
                decimal beforepoint = __usepoint;
                decimal beforetomoney = __usepointtomoney;
                // Reset first so that gift lines, zero-price lines and types with usepointflag 0,
                // which all skip via continue, keep ratio 0 and drop out of the usepointratio > 0
                // filter below.
                detail.usepointratio = 0;
                // Lines with presentflag 2 or a zero actual price take no part.
                if (detail.presentflag == 2 || detail.ActualPrice == 0) continue;
                //获取每个商品的部分具体信息
                if (detail.type == 1)
                {
                    // ActualTypePrice is the total of every line of the same product type, not of
                    // this line alone. The type thresholds below compare against that total.
                    detail.ActualTypePrice = detailList.Where(i => i.producttypeid == detail.producttypeid).Sum(j => j.ActualPrice);
                    // Product type settings are looked up once per line, so several lines of one
                    // type repeat the lookup. When no type is found, the line keeps the
                    // member-type ratio and its limit fields are not written here.
                    var productType = this.productBusiness.QueryTypesMemberPointAmt(detail.producttypeid);
                    if (productType != null)
                    {
                        if (productType.usepointflag == 0)
                        {
                            continue;
                        }
                        // A type's own points and money only replace the member-type ratio when
                        // both are positive. Otherwise the default stays.
                        if (productType.usepoints > 0 && productType.usepointtomoney > 0)
                        {
                            beforUsepointratio = Math.Round(productType.usepoints / productType.usepointtomoney, 6);
                            beforepoint = productType.usepoints;
                            beforetomoney = productType.usepointtomoney;
                        }
                        detail.usepointlimitset = productType.usepointlimitset;
                        detail.usepointlimitamt = productType.usepointlimitamt;
                        // Limit type 0 has no threshold, so only the type is copied, and the set
                        // and amount copied above stay as they are.
                        if (productType.usepointlimittype == 0)
                        {
                            detail.usepointlimittype = productType.usepointlimittype;
                        }
                        else
                        {
                            // When the type total is below the type's threshold, the member type's
                            // limit rule, cap and threshold are used for this line instead.
                            if (detail.ActualTypePrice >= productType.usepointlimitamt)
                            {
                                detail.usepointlimittype = productType.usepointlimittype;
                            }
                            else
                            {
                                detail.usepointlimittype = memberType.usepointlimittype;
                                detail.usepointlimitset = memberType.usepointlimitset;
                                detail.usepointlimitamt = memberType.usepointlimitamt;
                            }
                        }

                    }
                    // Also reached when no product type was found, so the default ratio is applied
                    // in that case too.
                    detail.usepointratio = beforUsepointratio;
                    detail.usepoints = beforepoint;
                    detail.usepointtomoney = beforetomoney;
                }
                else
                {
                    // Any line whose type is not 1 is handled as a project line, and its type
                    // total is summed by projecttypeid.
                    detail.ActualTypePrice = detailList.Where(i => i.projecttypeid == detail.projecttypeid).Sum(j => j.ActualPrice);
                    // When no project type is found, the member-type ratio stays and no limit
                    // fields are written.
                    var model = projectBusiness.QueryTypesMemberPointAmt(detail.projecttypeid);
                    if (model != null)
                    {
                        if (model.usepointflag == 0)
                        {
                            continue;
                        }
                        // Both branches apply the same override test, so usepointlimittype does
                        // not change how a project line's ratio is chosen.
                        if (model.usepointlimittype == 2)    //按面值抽取
                        {
                            //计算项目的时候使用的参数如果项目工时表积分参数配置0,那么用默认的
                            if (model.usepoints > 0 && model.usepointtomoney > 0)
                            {
                                beforUsepointratio = Math.Round(model.usepoints / model.usepointtomoney, 6);
                                beforepoint = model.usepoints;
                                beforetomoney = model.usepointtomoney;
                            }
                        }
                        else
                        {
                            if (model.usepoints > 0 && model.usepointtomoney > 0)
                            {
                                beforUsepointratio = Math.Round(model.usepoints / model.usepointtomoney, 6);
                                beforepoint = model.usepoints;
                                beforetomoney = model.usepointtomoney;
                            }
                        }
                        // Project lines never write usepointlimittype, so the spending loop below
                        // uses whatever limit type the line already carried.
                        detail.usepointlimitset = model.usepointlimitset;
                        detail.usepointlimitamt = model.usepointlimitamt;
                    }
                    // Not reached for project types with usepointflag 0, which keep the ratio of 0
                    // set at the top of the pass.
                    detail.usepointratio = beforUsepointratio;
                    detail.usepoints = beforepoint;
                    detail.usepointtomoney = beforetomoney;
                }
            }
            if (detailList.Where(c => c.usepointratio > 0).Count() <= 0)
            {
                // With no eligible line, the result is a failure carrying zero points and zero
                // money.
                return new BusinessResult(false, "当前订单无参与积分抵现的商品", new object[] { commitpoint, commitamt });
            }
            else
            {
                // Lines are used from the lowest ratio up, so the points are spent first where
                // each point covers the most money.
                List<RoomDetailsDto> nowlist = detailList.Where(c => c.usepointratio > 0).OrderBy(c => c.usepointratio).ToList();
                // The member's current points are the budget, and the loop stops as soon as they
                // run out.
                decimal __point = member.nowpoint;
                foreach (var item in nowlist)
                {
                    // A line whose limit type is not 0, 1 or 2 adds nothing.
                    if (item.usepointlimittype == 0)
                    {
                        decimal itemamt = 0;
                        // Limit type 0 lets the whole line price be paid with points.
                        decimal needpoint = Math.Round(item.ActualPrice * item.usepointratio, 2);
                        // Equal points also take this branch. For example, 2500 points against a
                        // need of 2500 at ratio 100 give 25.00 and end the loop.
                        if (__point <= needpoint)
                        {
                            // When the points run out, the rest buys money at this line's ratio.
                            // For example, 1200 points at ratio 100 cover 12.00, then the loop
                            // stops.
                            itemamt = Math.Round(__point / item.usepointratio, 2);
                            commitamt += itemamt;
                            commitpoint += __point;
                            break;
                        }
                        else
                        {
                            // The full line price is covered, and its points are taken off before
                            // the next line.
                            itemamt = item.ActualPrice;
                            commitamt += itemamt;
                            commitpoint += needpoint;
                            __point -= needpoint;
                        }
                    }
                    else if (item.usepointlimittype == 1)
                    {
                        // A type-1 or type-2 line whose type total meets neither the line
                        // threshold nor the member-type threshold adds nothing.
                        if (item.ActualTypePrice >= item.usepointlimitamt)
                        {
                            decimal itemamt = 0;
                            // Limit type 1 treats usepointlimitset as a money cap per line. For
                            // example, a cap of 10 at ratio 100 needs 1000 points.
                            decimal needpoint = Math.Round(item.usepointlimitset * item.usepointratio, 2);
                            if (__point <= needpoint)
                            {
                                itemamt = Math.Round(__point / item.usepointratio, 2);
                                commitamt += itemamt;
                                commitpoint += __point;
                                break;
                            }
                            else
                            {
                                // The covered amount is the cap itself, and the line price is not
                                // compared here.
                                itemamt = item.usepointlimitset;
                                commitamt += itemamt;
                                commitpoint += needpoint;
                                __point -= needpoint;
                            }
                        }
                        else if (item.ActualTypePrice >= memberType.usepointlimitamt)
                        {
                            // In the member-type fallback, the line ratio switches to the member
                            // type's ratio only when both of its values are positive.
                            if (memberType.usepoints > 0 && memberType.usepointtomoney > 0)
                            {
                                decimal vipratio = Math.Round(memberType.usepoints / memberType.usepointtomoney, 6);
                                item.usepointratio = vipratio;
                                item.usepoints = memberType.usepoints;
                                item.usepointtomoney = memberType.usepointtomoney;
                            }
                            decimal itemamt = 0;
                            // The member type's set acts as the money cap here. It is multiplied
                            // by whichever ratio the line now holds.
                            decimal needpoint = Math.Round(memberType.usepointlimitset * item.usepointratio, 2);
                            if (__point <= needpoint)
                            {
                                itemamt = Math.Round(__point / item.usepointratio, 2);
                                commitamt += itemamt;
                                commitpoint += __point;
                                break;
                            }
                            else
                            {
                                itemamt = memberType.usepointlimitset;
                                commitamt += itemamt;
                                commitpoint += needpoint;
                                __point -= needpoint;
                            }
                        }
                    }
                    else if (item.usepointlimittype == 2)
                    {
                        if (item.ActualTypePrice >= item.usepointlimitamt)
                        {
                            decimal itemamt = 0;
                            // Limit type 2 treats usepointlimitset as a percent of the line price.
                            // For example, price 80, 50 percent and ratio 100 give 40.00 for 4000
                            // points.
                            decimal needpoint = Math.Round(item.ActualPrice * item.usepointlimitset / 100 * item.usepointratio, 2);
                            if (__point <= needpoint)
                            {
                                itemamt = Math.Round(__point / item.usepointratio, 2);
                                commitamt += itemamt;
                                commitpoint += __point;
                                break;
                            }
                            else
                            {
                                // This amount is not rounded, while needpoint is rounded to 2
                                // places.
                                itemamt = item.ActualPrice * item.usepointlimitset / 100;
                                commitamt += itemamt;
                                commitpoint += needpoint;
                                __point -= needpoint;
                            }
                        }
                        else if (item.ActualTypePrice >= memberType.usepointlimitamt)
                        {
                            if (memberType.usepoints > 0 && memberType.usepointtomoney > 0)
                            {
                                decimal vipratio = Math.Round(memberType.usepoints / memberType.usepointtomoney, 6);
                                item.usepointratio = vipratio;
                                item.usepoints = memberType.usepoints;
                                item.usepointtomoney = memberType.usepointtomoney;
                            }
                            decimal itemamt = 0;
                            // Same percent rule, using the member type's percent and whichever
                            // ratio the line now holds.
                            decimal needpoint = Math.Round(item.ActualPrice * memberType.usepointlimitset / 100 * item.usepointratio, 2);
                            if (__point <= needpoint)
                            {
                                itemamt = Math.Round(__point / item.usepointratio, 2);
                                commitamt += itemamt;
                                commitpoint += __point;
                                break;
                            }
                            else
                            {
                                itemamt = item.ActualPrice * memberType.usepointlimitset / 100;
                                commitamt += itemamt;
                                commitpoint += needpoint;
                                __point -= needpoint;
                            }
                        }
                    }
                }

            }
            // A true result can still carry zero points and zero money. For example, a member with
            // no points breaks out on the first line with both totals at 0.
            return new BusinessResult(true, errmsg, new object[] { commitpoint, commitamt });
        }
        /// <summary>
        /// 获取可以积分抵现的最大金额
        /// </summary>
        /// <param name="typeModel">会员类型</param>
        /// <param name="list">商品详情列表</param>
        /// <returns></returns>
        public decimal GetMemberPointLimitAmt(t_vip_typeDto typeModel, ObservableCollection<RoomDetailsDto> list)
        {
            decimal returnmoney = 0;
            // With no line carrying a nonzero ratio, the cap is 0.
            if (!list.Any(c => c.usepointratio != 0))
            {
                return returnmoney;
            }
            List<RoomDetailsDto> nowlist = list.Where(c => c.usepointratio != 0).ToList();
            // Product lines are merged per product type, summing the prices and keeping the
            // highest ratio. The group keeps type 1, so the loop below routes it to the product
            // settings.
            List<RoomDetailsDto> timeList = nowlist.Where(i => i.type == 1).GroupBy(c => c.producttypeid).Select(c => new RoomDetailsDto
            {
                type = 1,
                producttypeid = c.Key,
                ActualPrice = c.Sum(t => t.ActualPrice),
                usepointratio = c.Max(t => t.usepointratio),
            }).ToList();
            // Project groups come only from lines of type 0. Lines of any type other than 0 and 1
            // are left out of the cap.
            List<RoomDetailsDto> itemList = nowlist.Where(i => i.type == 0).GroupBy(c => c.projecttypeid).Select(c => new RoomDetailsDto
            {
                projecttypeid = c.Key,
                ActualPrice = c.Sum(t => t.ActualPrice),
                usepointratio = c.Max(t => t.usepointratio),
            }).ToList();
            if (timeList == null) { timeList = new List<RoomDetailsDto>(); }
            timeList.AddRange(itemList);
            // Sorting does not change the result, since every group only adds to a sum.
            timeList = timeList.OrderBy(c => c.usepointratio).ToList();
            // totalamt pools the prices of groups that fall back to the member type, and returnamt
            // holds the cap from groups with their own rule.
            decimal totalamt = 0;
            decimal returnamt = 0;
            foreach (var item in timeList)
            {
                if (item.type == 1)
                {
                    var model = productBusiness.QueryTypesMemberPointAmt(item.producttypeid);
                    if (model != null)
                    {
                        //当前工时的积分抵现比例扣除金额为0，或者使用会员的积分比例
                        if (model.usepointlimittype == 0 || model.usepointlimitamt <= 0 || model.usepointlimitset <= 0)
                        {
                            // A type with limit type 0, or with a threshold or set that is not
                            // positive, hands its price to the member-type pool.
                            totalamt += item.ActualPrice;
                            continue;
                        }
                        else
                        {
                            if (item.ActualPrice >= model.usepointlimitamt)
                            {
                                //按比例抵现
                                if (model.usepointlimittype == 1)
                                {
                                    // Limit type 1 allows usepointlimitset for every whole
                                    // multiple of usepointlimitamt. For example, price 250,
                                    // threshold 100 and set 20 allow 2 × 20 = 40.
                                    returnamt += Math.Round(((int)(item.ActualPrice / model.usepointlimitamt) * model.usepointlimitset), 2);
                                }
                                else if (model.usepointlimittype == 2)
                                {
                                    // Limit type 2 allows a percent of the price. For example, 250
                                    // at 10 percent allows 25. The other branch does the same sum
                                    // rounded to 2 places.
                                    returnamt += item.ActualPrice * model.usepointlimitset / 100;
                                }
                                else
                                {
                                    //按元抵现
                                    returnamt += Math.Round(item.ActualPrice * model.usepointlimitset / 100, 2);
                                }
                            }
                            else
                            {
                                // A group whose total is below its type's threshold also joins the
                                // member-type pool.
                                totalamt += item.ActualPrice;
                                continue;
                            }
                        }
                    }
                    else
                    {
                        // With no product type found, the price joins the member-type pool.
                        totalamt += item.ActualPrice;
                        continue;
                    }
                }
                else
                {
                    // Project groups follow the same rules against the project type's settings.
                    // For example, price 250, threshold 100, limit type 2 and set 10 add 25.
                    var model = projectBusiness.QueryTypesMemberPointAmt(item.projecttypeid);
                    if (model != null)
                    {
                        //当前工时的积分抵现比例扣除金额为0，或者使用会员的积分比例
                        if (model.usepointlimittype == 0 || model.usepointlimitamt <= 0 || model.usepointlimitset <= 0)
                        {
                            totalamt += item.ActualPrice;
                            continue;
                        }
                        else
                        {
                            if (item.ActualPrice >= model.usepointlimitamt)
                            {
                                //按比例抵现
                                if (model.usepointlimittype == 1)
                                {
                                    returnamt += Math.Round(((int)(item.ActualPrice / model.usepointlimitamt) * model.usepointlimitset), 2);
                                }
                                else if (model.usepointlimittype == 2)
                                {
                                    returnamt += item.ActualPrice * model.usepointlimitset / 100;
                                }
                                else
                                {
                                    //按元抵现
                                    returnamt += Math.Round(item.ActualPrice * model.usepointlimitset / 100, 2);
                                }
                            }
                            else
                            {
                                totalamt += item.ActualPrice;
                                continue;
                            }
                        }
                    }
                    else
                    {
                        totalamt += item.ActualPrice;
                        continue;
                    }
                }
            }
            //如果出现未参与积分比例抵现的商品，按照会员类型积分抵现比例走
            if (typeModel.usepointlimittype != 0 && typeModel.usepointlimitamt > 0 && typeModel.usepointlimitset > 0)
            {
                // The pool has to reach the member type's threshold. For example, pool 300,
                // threshold 100, set 20 and limit type 1 add 3 × 20 = 60.
                if (totalamt > 0 && totalamt >= typeModel.usepointlimitamt)
                {
                    if (typeModel.usepointlimittype == 1)
                    {
                        //按比例抵现
                        returnamt += Math.Round(((int)(totalamt / typeModel.usepointlimitamt) * typeModel.usepointlimitset), 2);
                    }
                    else if (typeModel.usepointlimittype == 2)
                    {
                        returnamt += totalamt * typeModel.usepointlimitset / 100;
                    }
                    else
                    {

                        //按元抵现
                        returnamt += Math.Round(totalamt * typeModel.usepointlimitset / 100, 2);
                    }
                }
            }
            // The cap is an amount of money: the sum of every per-type part and the member-type
            // part.
            return returnamt;
        }
        /// <summary>
        /// 积分抵现
        /// </summary>
        /// <param name="member">会员</param>
        /// <param name="money">抵现金额</param>
        /// <param name="detailList">可参与积分抵现的商品</param>
        /// <returns>true For 积分数量, false For 可抵现积分的商品金额</returns>
        public BusinessResult GetUsePointByMoney(t_vip_infoDto member, decimal money, ObservableCollection<RoomDetailsDto> detailList)
        {
            // needpoint adds up the points required while lines are taken from the lowest ratio
            // up, as in GetMemberPointAmt.
            decimal needpoint = 0;
            if (detailList.Where(c => c.usepointratio > 0).Count() <= 0)
            {
                // On failure the array is { 0, money }, with the input money unchanged.
                return new BusinessResult(false, "当前订单无参与积分抵现的商品", new object[] { 0, money });
            }
            foreach (var detail in detailList.Where(c => c.usepointratio > 0).OrderBy(c => c.usepointratio).ToList())
            {
                if (detail.usepointratio <= 0)
                {
                    continue;
                }
                if (money <= detail.ActualPrice)
                {
                    // For example, money 30 over a 20.00 line and a 50.00 line, both at ratio 100,
                    // needs 2000 + 1000 = 3000 points.
                    needpoint += Math.Round(money * detail.usepointratio, 2);
                    break;
                }
                else
                {
                    needpoint += Math.Round(detail.ActualPrice * detail.usepointratio, 2);
                    // Each whole line's price is taken off what is still left to cover.
                    money -= detail.ActualPrice;
                }
            }
            // Returns { needpoint, money }. After a break, money is the part charged to the last
            // line, which is 10 in the example above. When the lines run out first, it is the
            // money no line could cover.
            return new BusinessResult(true, "", new object[] { needpoint, money });
        }
        /// <summary>
        /// 积分抵金额入口
        /// </summary>
        /// <param name="member"></param>
        /// <param name="point"></param>
        /// <param name="detailList"></param>
        /// <param name="pointLimitAmt"></param>
        /// <returns></returns>
        public BusinessResult GetUsePointAmtByPoint(t_vip_infoDto member, decimal point, ObservableCollection<RoomDetailsDto> detailList, decimal pointLimitAmt)
        {
            decimal money = 0;
            // The input is kept so that the points spent can be returned as the difference at the
            // end.
            decimal _point = point;//总积分值
            if (detailList.Where(c => c.usepointratio > 0).Count() <= 0)
            {
                // On failure the array is { 0, point }, with the input points as the second value.
                return new BusinessResult(false, "当前订单无参与积分抵现的商品", new object[] { 0, point });
            }
            foreach (var detail in detailList.Where(c => c.usepointratio > 0).OrderBy(c => c.usepointratio).ToList())//按比例排序
            {
                if (detail.usepointratio <= 0)//积分抵现比例无效时跳过
                {
                    continue;
                }
                // Each line starts with its full price as the amount to cover.
                decimal itemamt = detail.ActualPrice;//抵现单品金额
                //存在积分上限时，需根据该上限计算抵扣的单品金额
                if (pointLimitAmt > 0 && (money + itemamt) > pointLimitAmt)
                {
                    // The last line is trimmed so money lands exactly on the cap. For example,
                    // with 3000 points, a cap of 25 and two lines of 20.00 and 50.00 at ratio 100,
                    // the second line gives 5.00. The result is { 25, 2500 }.
                    itemamt = pointLimitAmt - money;
                }
                decimal needpoint = Math.Round(itemamt * detail.usepointratio, 2);
                // The cap trim above runs before this test, so a trimmed line is charged points
                // only for its trimmed amount.
                if (point >= needpoint)
                {
                    money += itemamt;
                    point -= needpoint;
                }
                else
                {
                    // Leftover points are all spent at this line's ratio, so the points used equal
                    // the whole input.
                    itemamt = Math.Round(point / detail.usepointratio, 2);
                    // For example, 1500 points on a 20.00 line at ratio 100 give 15.00 and the
                    // result { 15, 1500 }.
                    point = 0;
                    money += itemamt;
                    break;
                }
                //存在积分上限时，跳出循环
                if (pointLimitAmt > 0 && money >= pointLimitAmt)
                {
                    // money is clamped to the cap before leaving the loop.
                    money = pointLimitAmt;
                    break;
                }
            }
            // The array is { money, points used }, the reverse of the order GetUsePointByMoney
            // returns.
            return new BusinessResult(true, "", new object[] { money, _point - point });
        }
        /// <summary>
        /// 查询会员类型是否存在充值活动
        /// </summary>
        /// <param name="viptypeid"></param>
        /// <returns></returns>
        public bool ExistsMemberTypeStore(string viptypeid)
        {
            // Rows with sid 0 count for every store, as well as rows for the current SID.
            return DbHelper.DbContext.From<t_mp_store>()
                .Exists(i => i.sbillid == viptypeid && i.spid == CommBusiness.SPID && (i.sid == CommBusiness.SID || i.sid == 0) && i.billflag == "VIPARGE");
        }

        /// <summary>
        /// 获取会员优惠
        /// </summary>
        /// <param name="viptypeid"></param>
        /// <returns></returns>
        public List<t_vip_type_premintDto> GetVipPremint(string viptypeid)
        {
            // Returns every premint row for the type, with no SPID, SID or status filter,
            // converted to DTOs.
            return DbHelper.DbContext.From<t_vip_type_premint>()
                .Where(i => i.typeid == viptypeid).Select().ToList().Convert<t_vip_type_premint, t_vip_type_premintDto>();
        }

        /// <summary>
        /// 获取会员类型充值推荐
        /// </summary>
        /// <param name="viptypeid"></param>
        /// <returns></returns>
        public t_vip_recharge_scope GetVipRechargeScope(string viptypeid)
        {
            // Only the first matching row is returned, and null when none match.
            return DbHelper.DbContext.From<t_vip_recharge_scope>()
                .Where(i => i.status == 1 && i.stopflag == 1 && CommBusiness.SID == i.sid && i.typeid == viptypeid)
                .Select().ToList().FirstOrDefault();
        }
        /// <summary>
        /// 更新会员用户图片
        /// </summary>
        /// <param name="vipid"></param>
        /// <param name="url"></param>
        public void UpdateMemberImageURL(string vipid, string url)
        {
            // Matches on vipid alone, with no SPID filter.
            string sql = "update t_vip_info set imageurl= @url where vipid = @vipid";
            // The affected-row count is discarded, so the caller cannot tell whether any member
            // was updated.
            DbHelper.DbContext.Execute(sql, new { url, vipid });
        }
    }
}
