/*
 * Stores and fetches appearance settings in t_appearancesetting, mapping between entity and DTO
 * types with DtoMapper and scoping reads to the current CommBusiness.SID. InitCardSkin seeds the
 * table once per SID from a caller-supplied list. After that, GetCardSkin and GetDefaultCardSkin
 * read by type, and the update methods write back single rows or a whole list.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using static SeviceLayer.DbHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public class ICardSkinBusiness : IICardSkinBusiness
    {
        /// <summary>
        /// 如果没有记录就初始化一组卡片
        /// </summary>
        public void InitCardSkin(List<t_appearancesettingDto> model)
        {
            // Any existing row for the current SID counts as initialised, so the seed list is
            // inserted only when the SID has none at all; rows are inserted as mapped, with no SID
            // assigned here.
            if (DbContext.From<t_appearancesetting>().Where(i => i.sid == CommBusiness.SID).Count() > 0)
            {
                return;//有记录 不需要初始化
            }
            else
            {
                var listsetting = DtoMapper.Convert<List<t_appearancesettingDto>, List<t_appearancesetting>>(model);
                if (DbContext.From<t_appearancesetting>().Insert(listsetting) > 0)
                {
                    SeviceLayer.Log4NetService.NotesToFile("初始化卡片成功");
                }
            }
        }

        /// <summary>
        /// 获取卡片样式
        /// </summary>
        public List<t_appearancesettingDto> GetCardSkin(int type)
        {
            return DtoMapper.Convert<List<t_appearancesetting>, List<t_appearancesettingDto>>(DbContext.From<t_appearancesetting>().Where(i => i.appearancesettingtype == type && i.sid == CommBusiness.SID).Select().ToList());
        }

        /// <summary>
        /// 更新卡片样式
        /// </summary>
        public bool UpdateCardSkin(t_appearancesettingDto model)
        {
            var singlemodel = DtoMapper.Convert<t_appearancesettingDto, t_appearancesetting>(model);
            // True when at least one row was updated; which row is matched is left to the Update
            // call on the mapped entity.
            return DbContext.From<t_appearancesetting>().Update(singlemodel) > 0 ? true : false;
        }

        /// <summary>
        /// 获取卡片样式的默认配置
        /// </summary>
        public t_appearancesettingDto GetDefaultCardSkin(string cardskinid, int type)
        {
            // The same fallback, the first row of the requested type for this SID, is used further
            // down when a given id matches nothing.
            if (string.IsNullOrWhiteSpace(cardskinid))//是空就查找该类型的第一个
            {
                var defaultskin = DbContext.From<t_appearancesetting>().Select().FirstOrDefault(i => i.appearancesettingtype == type && i.sid == CommBusiness.SID);
                return DtoMapper.Convert<t_appearancesetting, t_appearancesettingDto>(defaultskin);
            }
            var oldDefaultCardSkin = DbContext.From<t_appearancesetting>().Where(i => i.appearancesettingid == cardskinid && i.appearancesettingtype == type && i.sid == CommBusiness.SID).Select().FirstOrDefault();
            // An id that exists but belongs to another type or SID is also treated as not found,
            // so the caller gets that type's first row instead; if the SID has no row of that
            // type, the mapper is handed null.
            if (oldDefaultCardSkin == null)
            {
                oldDefaultCardSkin =  DbContext.From<t_appearancesetting>().Select().FirstOrDefault(i => i.appearancesettingtype == type && i.sid == CommBusiness.SID);
                return DtoMapper.Convert<t_appearancesetting, t_appearancesettingDto>(oldDefaultCardSkin);
            }
            return DtoMapper.Convert<t_appearancesetting, t_appearancesettingDto>(oldDefaultCardSkin);
            
        }

        /// <summary>
        /// 批量更新
        /// </summary>
        public bool UpdateCardSkinList(List<t_appearancesettingDto> listmodel)
        {
            var listdbmodel = DtoMapper.Convert<List<t_appearancesettingDto>, List<t_appearancesetting>>(listmodel);
            // The whole list goes through one ReplaceData call on the t_appearancesetting table,
            // and its boolean is returned as is.
            return DbContext.From<t_appearancesetting>().ReplaceData<t_appearancesetting>("t_appearancesetting", "", listdbmodel);
        }
    }
}
