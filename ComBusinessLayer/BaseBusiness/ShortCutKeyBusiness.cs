/*
 * Reads and writes the t_shortcutkey table, where rows with sid 0 hold the default key set and
 * rows with a store's sid hold that store's own copy. Rows are split by KeyType: ZMmain rows are
 * matched by code, while payment rows carry a paywaycode that joins them to t_bi_payway.
 * InitDefaultShortcutkey and insertPayShutkeyModel seed the sid 0 rows.
 * insertShortcutKeynothaveinPayway adds rows for new payways, and
 * InsertNewZMmainShortCutKeyByStore copies default ZMmain keys that a store lacks into its set.
 * RestoreStoreShortCutKey deletes a store's rows of one type and writes them again through
 * ReplaceShortCutKey, which inserts or updates depending on whether the current store already has
 * rows of that type.
 */
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.ServiceHelper;
using Models;
using Models.DBModels;
using Models.DtoModels;
using static SeviceLayer.DbHelper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SQLite;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using static System.Net.Mime.MediaTypeNames;

namespace ComBusinessLayer.BaseBusiness
{
	public class ShortCutKeyBusiness : IShortCutKeyBusiness
    {
        #region 根据快捷键类型 获取快捷键列表
        /// <summary>
        /// Builds one query per key type, and only ZMmain and Pay are given one. All only changes
        /// the ZMmain query, which otherwise keeps just the rows with openflag = 1. The two Pay
        /// queries are identical, so All has no effect there.
        /// </summary>
        public List<T> GetShortCutKeyList<T>(ComBusinessLayer.ServiceHelper.ShortCutKeyType KeyType, int sid, bool All = false)
        {
            string sql = string.Empty;
            if (All)
            {
                if (KeyType == ComBusinessLayer.ServiceHelper.ShortCutKeyType.ZMmain)
                {
                    // ifnull keeps rows whose code is null. A plain code != 'KeyXFJPay' would
                    // evaluate to null for them and drop them from the result.
                    sql = $@"select * from t_shortcutkey where sid = {sid} and KeyType={(int)KeyType} and ifnull(code,'') != 'KeyXFJPay'  order by seq ";
                }
                if (KeyType == ComBusinessLayer.ServiceHelper.ShortCutKeyType.Pay)
                {
                    // Pay keys take their display name from the payway. ifnull(b.sid,0) lets a
                    // request for sid 0 also match rows whose sid is null, and only active,
                    // non-stopped payways of the current SPID qualify.
                    sql = $@"select ifnull(a.name,'') as name,b.*, a.payid, a.paytype from t_bi_payway a , t_shortcutkey b where a.code=b.paywaycode and ifnull(b.sid,0) = {sid} and b.KeyType = 1 and a.status=1 and a.stopflag <> 1 and a.spid = {CommBusiness.GetSPID()}";
                    // Codes 01 to 05 sort first in that order. All other codes rank 99 and are
                    // then ordered by paywayisort and then by payway isort, with null read as 100.
                    // Example: codes 07 (paywayisort 2), 03 and 11 (paywayisort null) come out as
                    // 03, 07, 11.
                    sql += " order by (case a.code when '01' then 1 when '02' then 2 when '03' then 3 when '04' then 4 when '05' then 5 else 99 end), ifnull (b.paywayisort, 100), ifnull (a.isort, 100) ";

                }
            }
            else
            {
                if (KeyType == ComBusinessLayer.ServiceHelper.ShortCutKeyType.ZMmain)
                {
                    sql = $@"select * from t_shortcutkey where openflag = 1 and sid = {sid} and KeyType = {(int)KeyType} and ifnull(code,'') != 'KeyXFJPay' order by seq ";
                }
                if (KeyType == ComBusinessLayer.ServiceHelper.ShortCutKeyType.Pay)
                {
                    sql = $@"select ifnull(a.name,'') as name,b.*, a.payid, a.paytype from t_bi_payway a , t_shortcutkey b where a.code=b.paywaycode and ifnull(b.sid,0) = {sid} and b.KeyType = 1 and a.status=1 and a.stopflag <> 1 and a.spid = {CommBusiness.GetSPID()}";
                    sql += " order by (case a.code when '01' then 1 when '02' then 2 when '03' then 3 when '04' then 4 when '05' then 5 else 99 end), ifnull (b.paywayisort, 100), ifnull (a.isort, 100) ";
                } 
            }

            var data = DbContext.Query<T>(sql);
            return data.ToList();
        }

        /// <summary>
        /// Finds active payways of CommBusiness.SPID that have no sid 0 row with their code;
        /// KeyType is not part of that match. Each one gets a default row with seq 1, openflag 1
        /// and KeyType 1, and the same rows are then copied to the current store only if that store
        /// already has KeyType 1 rows.
        /// </summary>
        public void insertShortcutKeynothaveinPayway()
        {
            string sql = "select a.* from t_bi_payway a left join t_shortcutkey b on a.code=b.paywaycode and ifnull(b.sid,0) = 0 where b.paywaycode is null and a.status=1 and a.stopflag <> 1 and a.spid = " + CommBusiness.SPID;
            List<t_bi_paywayDto> paywaylist = DbContext.Query<t_bi_paywayDto>(sql).ToList();
            if (paywaylist.Count() > 0)
            {
                List<SQLiteParameter[]> keylist = new List<SQLiteParameter[]>();
                string storesql = "insert into t_shortcutkey (sid,seq,name,openflag,KeyType,paywayisort,paywaycode) values (@sid,@seq,@name,@openflag,@KeyType,@paywayisort,@paywaycode)";
                foreach (var payway in paywaylist)
                {
                    SQLiteParameter[] keyparameters = {
                        new SQLiteParameter("@sid", "0"),
                        new SQLiteParameter("@seq", 1),
                        new SQLiteParameter("@name", payway.name),
                        new SQLiteParameter("@openflag", 1),
                        new SQLiteParameter("@KeyType", 1),
                        new SQLiteParameter("@paywayisort", (payway.isort == null || payway.isort == 0) ? 100 : payway.isort),
                        new SQLiteParameter("@paywaycode", payway.code)
                    };
                    keylist.Add(keyparameters);
                }
                DbContext.Execute(storesql, keylist);


                // This check runs after the default rows are inserted, so a store with no KeyType
                // 1 rows gets no copies here.
                string judgesql = "select count(*) from t_shortcutkey where KeyType = 1 and sid=" + CommBusiness.SID.ToString();
                // 判断是否存在
                var objectrs = DbContext.ExecuteScalar<object>(judgesql, null, null, null, true);
                // The scalar is checked for null and blank text before Convert.ToInt32, so an
                // empty result counts as no rows.
                if (objectrs != null && !string.IsNullOrWhiteSpace(objectrs.ToString()) && Convert.ToInt32(objectrs) > 0)
                {
                    List<SQLiteParameter[]> mainkeylist = new List<SQLiteParameter[]>();
                    string mainsql = "insert into t_shortcutkey (sid,seq,name,openflag,KeyType,paywayisort,paywaycode) values (@sid,@seq,@name,@openflag,@KeyType,@paywayisort,@paywaycode)";
                    foreach (var payway in paywaylist)
                    {
                        SQLiteParameter[] keyparameters = {
                        new SQLiteParameter("@sid", CommBusiness.SID),
                        new SQLiteParameter("@seq", 1),
                        new SQLiteParameter("@name", payway.name),
                        new SQLiteParameter("@openflag", 1),
                        new SQLiteParameter("@KeyType", 1),
                        new SQLiteParameter("@paywayisort", (payway.isort == null || payway.isort == 0) ? 100 : payway.isort),
                        new SQLiteParameter("@paywaycode", payway.code)
                    };
                        mainkeylist.Add(keyparameters);
                    }
                    DbContext.Execute(mainsql, mainkeylist);

                }
            }
        }

        #endregion

        #region 替换快捷键
        /// <summary>
        /// Saves the list as the current store's keys of keyType. If CommBusiness.SID has no rows
        /// of that type, every item is inserted with its own sid. Otherwise each item updates an
        /// existing row, and an item with no matching row is not added. Returns the result of
        /// ExecuteBool for the whole batch.
        /// </summary>
        public bool ReplaceShortCutKey(ObservableCollection<t_shortcutkeyDto> list, int keyType)
        {
            string sql = string.Empty;
            var dt = new List<SQLiteParameter[]>();
            string judgesql = "select count(*) from t_shortcutkey where keyType=" + keyType + " and sid=" + CommBusiness.SID;
            // 判断是否存在
            var objectrs = DbContext.ExecuteScalar<object>(judgesql, null, null, null, true);
            var count = (objectrs == null) ? 0 : Convert.ToInt32(objectrs);
            if (count == 0)
            {
                sql = "insert into t_shortcutkey (sid,seq,code,name,openflag,key,modifierskey,KeyType,paywayisort,paywaycode,defflag) values (@sid,@seq,@code,@name,@openflag,@key,@modifierskey,@KeyType,@paywayisort,@paywaycode,@defflag)";
                foreach (var model in list)
                {
                    SQLiteParameter[] parameters = {
                    new SQLiteParameter("@sid", model.sid),
                    new SQLiteParameter("@seq", model.seq),
                    new SQLiteParameter("@code", model.code),
                    new SQLiteParameter("@name", model.name),
                    new SQLiteParameter("@openflag", model.openflag),
                    new SQLiteParameter("@key", model.key),
                    new SQLiteParameter("@modifierskey", model.modifierskey),
                    new SQLiteParameter("@KeyType", model.KeyType),
                    new SQLiteParameter("@paywayisort", model.paywayisort),
                    new SQLiteParameter("@paywaycode", model.paywaycode),
                    new SQLiteParameter("@defflag", model.defflag),
                };
                    dt.Add(parameters);
                }
            }
            else
            {
                // keyType 0 rows are located by sid and code, and every column is rewritten. Rows
                // of other types are located by sid and paywaycode, and their sid and paywaycode
                // are left as they are.
                if (keyType == 0)
                {
                    sql = "update t_shortcutkey set sid=@sid,seq=@seq,code=@code,name=@name,openflag=@openflag,key=@key,modifierskey=@modifierskey,KeyType=@KeyType, paywayisort=@paywayisort,paywaycode=@paywaycode,defflag=@defflag "
                         + " where sid=@sid and code=@code";
                }
                else
                {
                    sql = "update t_shortcutkey set seq=@seq,code=@code,name=@name,openflag=@openflag,key=@key,modifierskey=@modifierskey,KeyType=@KeyType, paywayisort=@paywayisort,defflag=@defflag "
                         + " where sid=@sid and paywaycode=@paywaycode";
                }

                foreach (var model in list)
                {
                    SQLiteParameter[] parameters = {
                    new SQLiteParameter("@sid", model.sid),
                    new SQLiteParameter("@seq", model.seq),
                    new SQLiteParameter("@code", model.code),
                    new SQLiteParameter("@name", model.name),
                    new SQLiteParameter("@openflag", model.openflag),
                    new SQLiteParameter("@key", model.key),
                    new SQLiteParameter("@modifierskey", model.modifierskey),
                    new SQLiteParameter("@KeyType", model.KeyType),
                    new SQLiteParameter("@paywayisort", model.paywayisort),
                    new SQLiteParameter("@paywaycode", model.paywaycode),
                    new SQLiteParameter("@defflag", model.defflag),
                };
                    dt.Add(parameters);
                }

            }
            return DbContext.ExecuteBool(sql, dt);
        }
        #endregion

        #region 删除快捷键
        /// <summary>
        /// 删除快捷键
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        public bool DelShortCutKey(ShortCutKeyType Type)
        {
            // Removes rows of this type for every sid, including the sid 0 defaults.
            // DelStoreShortCutKey limits the delete to a single store.
            string sql = $@"delete from t_shortcutkey where KeyType={(int)Type}";
            return DbContext.ExecuteBool(sql);
        }
        #endregion

        #region 插入支付模式快捷键
        /// <summary>
        /// 插入支付模式快捷键
        /// </summary>
        /// <param name="paywaylist"></param>
        public void insertPayShutkeyModel(ObservableCollection<t_bi_paywayDto> paywaylist)
        {
            // Builds default payment keys from the payways (sid 0, KeyType 1, open) and inserts
            // them in one batch. Each payway's isort becomes paywayisort, and seq and modifierskey
            // keep the new DTO's defaults.
            ObservableCollection<t_shortcutkeyDto> shortcutkeys = new ObservableCollection<t_shortcutkeyDto>();
            foreach (var paway in paywaylist)
            {
                t_shortcutkeyDto model = new t_shortcutkeyDto();
                model.sid = 0;
                model.name = paway.name;
                model.openflag = 1;
                model.paywayisort = paway.isort;
                model.paywaycode = paway.code;
                model.payid = paway.payid;
                model.KeyType = 1;
                // Payway codes 01 to 05 map to F1 to F5 and codes 06 to 11 map to F7 to F12, so F6
                // is never assigned; for example, code 08 gets F9. Any other code leaves key and
                // code at the new DTO's defaults.
                if (paway.code == "01")
                {
                    model.key = "F1";
                    model.code = "F1";
                }
                else if (paway.code == "02")
                {
                    model.key = "F2";
                    model.code = "F2";
                }
                else if (paway.code == "03")
                {
                    model.key = "F3";
                    model.code = "F3";
                }
                else if (paway.code == "04")
                {
                    model.key = "F4";
                    model.code = "F4";
                }
                else if (paway.code == "05")
                {
                    model.key = "F5";
                    model.code = "F5";
                }
                else if (paway.code == "06")
                {
                    model.key = "F7";
                    model.code = "F7";
                }
                else if (paway.code == "07")
                {
                    model.key = "F8";
                    model.code = "F8";
                }
                else if (paway.code == "08")
                {
                    model.key = "F9";
                    model.code = "F9";
                }
                else if (paway.code == "09")
                {
                    model.key = "F10";
                    model.code = "F10";
                }
                else if (paway.code == "10")
                {
                    model.key = "F11";
                    model.code = "F11";
                }
                else if (paway.code == "11")
                {
                    model.key = "F12";
                    model.code = "F12";
                }
                shortcutkeys.Add(model);
            }


            var dt = new List<SQLiteParameter[]>();
            string sql = "insert into t_shortcutkey (sid,seq,code,name,openflag,key,modifierskey,KeyType,paywayisort,paywaycode,defflag) values (@sid,@seq,@code,@name,@openflag,@key,@modifierskey,@KeyType,@paywayisort,@paywaycode, @defflag)";
            foreach (var model in shortcutkeys)
            {
                SQLiteParameter[] parameters = {
                    new SQLiteParameter("@sid", model.sid),
                    new SQLiteParameter("@seq", model.seq),
                    new SQLiteParameter("@code", model.code),
                    new SQLiteParameter("@name", model.name),
                    new SQLiteParameter("@openflag", model.openflag),
                    new SQLiteParameter("@key", model.key),
                    new SQLiteParameter("@modifierskey", model.modifierskey),
                    new SQLiteParameter("@KeyType", model.KeyType),
                    new SQLiteParameter("@paywayisort", model.paywayisort),
                    new SQLiteParameter("@paywaycode", model.paywaycode),
                    new SQLiteParameter("@defflag", model.payid==Constants.PAY_CASH?"1":"0"),
                };
                dt.Add(parameters);
            }
            DbContext.Execute(sql, dt);
        }
        #endregion

        /// <summary>
        /// 字母键 
        /// </summary>
        /// <returns></returns>
        public List<string> GetKeybollallKey()
        {
            // Lists 25 letters in keyboard row order: Q to P, A to L, then Z to N. M is not in the
            // list.
            return new List<string>()
            {
                "Q",
                "W",
                "E",
                "R",
                "T",
                "Y",
                "U",
                "I",
                "O",
                "P",
                "A",
                "S",
                "D",
                "F",
                "G",
                "H",
                "J",
                "K",
                "L",
                "Z",
                "X",
                "C",
                "V",
                "B",
                "N"
            };
        }

        #region Store
        /// <summary>
		/// 删除门店快捷键
		/// </summary>
		/// <param name="Type"></param>
		/// <returns></returns>
		public bool DelStoreShortCutKey(ShortCutKeyType Type)
        {
            // Restricted to the store from CommBusiness.GetSID(), so the sid 0 defaults and other
            // stores keep their rows.
            string sql = $@"delete from t_shortcutkey where sid = {CommBusiness.GetSID()} and KeyType= {(int)Type}";
            return DbContext.ExecuteBool(sql);
        }
        /// <summary>
        /// 还原当前门店的快捷键
        /// </summary>
        public bool RestoreStoreShortCutKey(ShortCutKeyType keyType, List<t_shortcutkeyDto> list)
        {
            // The store's rows of this type are deleted first so that ReplaceShortCutKey finds no
            // rows for the current store and takes its insert path. If the delete reports false,
            // nothing is written and false is returned.
            if (DelStoreShortCutKey(keyType))
            {
                if (list != null)
                {
                    foreach (var item in list)
                    {
                        // Each item is stamped with the current store's sid, because the insert
                        // path writes model.sid exactly as given.
                        item.sid = CommBusiness.GetSID();
                    }
                }
                // A null list is replaced by an empty one, because the ObservableCollection
                // constructor throws on a null source.
                return ReplaceShortCutKey(new ObservableCollection<t_shortcutkeyDto>(list ?? new List<t_shortcutkeyDto>()), (int)keyType);
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 为当前门店的 收银 快捷键新增 总部默认快捷键中新增的快捷键
        /// </summary>
        /// <param name="shortcutKeyList"></param>
        /// <param name="sid"></param>
        /// <returns></returns>
        public ObservableCollection<t_shortcutkeyDto> InsertNewZMmainShortCutKeyByStore(ObservableCollection<t_shortcutkeyDto> shortcutKeyList, int sid)
        {
            // A null or empty store list is returned unchanged, so a store with no ZMmain rows
            // gets nothing copied here.
            if (shortcutKeyList == null || shortcutKeyList.Count() <= 0)
            {
                return shortcutKeyList;
            }
            // The defaults are the sid 0 ZMmain rows, and closed rows are included because All is
            // true.
            List<t_shortcutkeyDto> zmmainlist = GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.ZMmain, 0, true);
            if (zmmainlist == null || zmmainlist.Count() <= 0)
            {
                return shortcutKeyList;
            }
            // Copying only runs when the store has fewer rows than the defaults. A store with as
            // many rows but different codes is left unchanged.
            if (shortcutKeyList.Count() < zmmainlist.Count())
            {
                var storelist = new List<SQLiteParameter[]>();
                // New rows are numbered after the store's highest seq. Example: a highest seq of 7
                // with two default codes missing from the store gives the new rows seq 8 and 9,
                // and each also gets that number as its paywayisort.
                var maxseq = shortcutKeyList.Max(c => c.seq);
                foreach (var defKey in zmmainlist)
                {
                    // Codes must match exactly. A store row and a default row that both have a
                    // null code count as a match.
                    var sc = shortcutKeyList.FirstOrDefault(c => string.Equals(c.code, defKey.code));
                    if (sc == null)
                    {
                        maxseq++;
                        SQLiteParameter[] storeparameters = {
                    new SQLiteParameter("@sid", sid.ToString()),
                    new SQLiteParameter("@seq", maxseq),
                    new SQLiteParameter("@code", defKey.code),
                    new SQLiteParameter("@name", defKey.name),
                    new SQLiteParameter("@openflag", defKey.openflag),
                    new SQLiteParameter("@KeyType",defKey.KeyType),
                    new SQLiteParameter("@key", defKey.key),
                    new SQLiteParameter("@modifierskey", defKey.modifierskey),
                    new SQLiteParameter("@paywayisort",maxseq),
                    new SQLiteParameter("@defflag",DbType.AnsiString),
                    };
                        storelist.Add(storeparameters);
                    }
                }

                //门店快捷键 表 再查询是否存在 插入 新增 未存在的快捷键
                if (storelist.Count() > 0)
                {
                    // These ZMmain rows are inserted without a paywaycode.
                    string storesql = "insert into t_shortcutkey (sid,seq,code,name,openflag,key,modifierskey,KeyType,paywayisort,defflag) values (@sid,@seq,@code,@name,@openflag,@key,@modifierskey,@KeyType,@paywayisort,@defflag)";
                    DbContext.Execute(storesql, storelist);
                    // After inserting, the list is read again from the table for sid, with closed
                    // rows included and ordered by seq. The caller therefore gets the stored rows
                    // rather than the collection it passed in.
                    shortcutKeyList = new ObservableCollection<t_shortcutkeyDto>(GetShortCutKeyList<t_shortcutkeyDto>(ShortCutKeyType.ZMmain, sid, true));
                }
            }
            return shortcutKeyList;
        }
        /// <summary>
        /// 初始化门店快捷按键
        /// </summary>
        /// <param name="listshortcutkey"></param>
        /// <returns></returns>
        public bool InitShortcutkey(List<t_shortcutkeyDto> listshortcutkey)
        {
            var shortcutkey = DtoMapper.Convert<List<t_shortcutkeyDto>, List<t_shortcutkey>>(listshortcutkey);
            // The DTOs are mapped to t_shortcutkey entities and inserted in a single call; true
            // means the insert count was above zero.
            return DbContext.From<t_shortcutkey>().Insert(shortcutkey) > 0;
        }
        /// <summary>
        /// 没有收银按键时建总部默认快捷键（sid 0）：程序读的每个功能一行，未开启、无按键，在快捷键设置中分配
        /// </summary>
        public void InitDefaultShortcutkey()
        {
            // The count covers KeyType 0 rows for every sid, so key rows belonging to any store
            // prevent this seeding. The seven rows get seq 1 to 7 in the order listed.
            if (GetShortcutkeyCount() == 0)
            {
                InitShortcutkey(new List<t_shortcutkeyDto>
                {
                    new t_shortcutkeyDto { sid = 0, seq = 1, code = Constants.KeyShiftTurnover, name = "交班" },
                    new t_shortcutkeyDto { sid = 0, seq = 2, code = Constants.KeyLockScreen, name = "锁屏" },
                    new t_shortcutkeyDto { sid = 0, seq = 3, code = Constants.KeyOpenCashBox, name = "开钱箱" },
                    new t_shortcutkeyDto { sid = 0, seq = 4, code = Constants.KeyRoomOpen, name = "房间开牌" },
                    new t_shortcutkeyDto { sid = 0, seq = 5, code = Constants.KeyHandCardOpen, name = "手牌开牌" },
                    new t_shortcutkeyDto { sid = 0, seq = 6, code = Constants.KeyMemberOpen, name = "会员开单" },
                    new t_shortcutkeyDto { sid = 0, seq = 7, code = Constants.KeyMemberRecharge, name = "会员充值" },
                });
            }
        }
        /// <summary>
        /// 门店收银按键
        /// </summary>
        /// <returns></returns>
        public int GetShortcutkeyCount()
        {
            // No sid filter is applied, so the count includes all stores and the sid 0 defaults.
            return DbContext.From<t_shortcutkey>().Where(i => i.KeyType == 0).Count();
        }
        /// <summary>
        /// 门店收银按键
        /// </summary>
        /// <returns></returns>
        public List<t_shortcutkeyDto> GetShortcutkeyList()
        {
            // Returns the current store's rows together with the sid 0 default rows, for every key
            // type and in no particular order.
            var dblist = DbContext.From<t_shortcutkey>().Where(i => i.sid == CommBusiness.SID|| i.sid==0).Select().ToList();
            return DtoMapper.Convert<t_shortcutkey, t_shortcutkeyDto>(dblist);
        }
    }
}
