/*
 * Saves, deletes and lists kitchen print settings in t_bi_print_info, converting to and from
 * t_bi_print_infoDto with DtoMapper. Reads are filtered to the current CommBusiness.SID, and
 * OperationKitchen chooses between update and insert from the DTO's ID.
 */
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace ComBusinessLayer.BaseBusiness
{
    public class KitchenBusiness : IKitchenBusiness
    {
        /// <summary>
        /// 保存厨打设置
        /// </summary>

        public bool OperationKitchen(t_bi_print_infoDto printinfo)
        {
            var newprintinfo = DtoMapper.Convert<t_bi_print_infoDto, t_bi_print_info>(printinfo);

            // A nonzero ID updates that row; ID 0 means a new record, which has the current SID
            // stamped on before insert.
            if (printinfo.ID != 0)
            {
                return DbHelper.DbContext.From<t_bi_print_info>().Where(i => i.id == printinfo.ID).Update(newprintinfo) > 0 ? true : false;
            }
            newprintinfo.SID = CommBusiness.SID;
            return DbHelper.DbContext.From<t_bi_print_info>().Insert(newprintinfo) > 0 ? true : false;
        }
        /// <summary>
        /// 删除厨打
        /// </summary>

        public bool DeleteKitchen(List<int> kitchenid)
        {
            // Each id is deleted in its own call, and true is returned however many rows went,
            // including for an empty list.
            foreach (var item in kitchenid)
            {
                DbHelper.DbContext.From<t_bi_print_info>().Delete(i => item == i.id);
            }
            return true;
        }
        /// <summary>
        /// 获取厨打列表
        /// </summary>

        public List<t_bi_print_infoDto> GetKitchenList()
        {
            return DtoMapper.Convert<t_bi_print_info, t_bi_print_infoDto>(DbHelper.DbContext.From<t_bi_print_info>().Where(i => i.SID == CommBusiness.SID).Select().ToList());
        }
        /// <summary>
        /// 根据id获取厨打设置
        /// </summary>

        public t_bi_print_infoDto GetKitchen(int kitchenid)
        {
            return DtoMapper.Convert<t_bi_print_info, t_bi_print_infoDto>(DbHelper.DbContext.From<t_bi_print_info>().Where(i => i.SID == CommBusiness.SID && i.id == kitchenid).Single());
        }

        /// <summary>
        /// 获取厨打列表
        /// </summary>

        public List<t_bi_print_infoDto> GetKitchenListByProduct(int type = 0)
        {
            // Only entries with Status above 0 and StopFlag 0 whose CDPrintType equals type are
            // returned; type defaults to 0.
            return DtoMapper.Convert<t_bi_print_info, t_bi_print_infoDto>(DbHelper.DbContext.From<t_bi_print_info>().Where(i => i.SID == CommBusiness.SID && i.Status > 0 && i.StopFlag == 0 && i.CDPrintType == type).Select().ToList());
        }
    }
}
