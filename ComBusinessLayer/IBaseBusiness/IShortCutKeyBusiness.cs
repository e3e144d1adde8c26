/*
 * Declares the shortcut-key operations of the business layer: reading keys of a ShortCutKeyType
 * for a store id, replacing, deleting, restoring and initializing them, and adding keys for pay
 * ways.
 */
using ComBusinessLayer.ServiceHelper;
using Models.DBModels;
using Models.DtoModels;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
   public interface IShortCutKeyBusiness
    {
        /// <summary>
        /// Generic over the returned item type T, so the caller picks the element type; callers
        /// that omit All pass false.
        /// </summary>
        List<T> GetShortCutKeyList<T>(ShortCutKeyType KeyType, int sid,bool All = false);

        /// <summary>
        /// Takes the key type as a plain Int32, while the other members take ShortCutKeyType.
        /// </summary>
        bool ReplaceShortCutKey(System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_shortcutkeyDto> list, Int32 keyType);
        void insertPayShutkeyModel(System.Collections.ObjectModel.ObservableCollection<Models.DtoModels.t_bi_paywayDto> paywaylist);
        bool DelShortCutKey(ShortCutKeyType Type);

        void insertShortcutKeynothaveinPayway();
        #region 门店终端数据替换
        /// <summary>
        /// 门店还原
        /// </summary>
        /// <param name="keyType"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        bool RestoreStoreShortCutKey(ShortCutKeyType keyType, List<t_shortcutkeyDto> list);

        /// <summary>
        /// 删除门店
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        bool DelStoreShortCutKey(ShortCutKeyType Type);

        /// <summary>
        /// Takes an ObservableCollection of keys and a store id sid, and returns an
        /// ObservableCollection of keys.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<t_shortcutkeyDto> InsertNewZMmainShortCutKeyByStore(System.Collections.ObjectModel.ObservableCollection<t_shortcutkeyDto> shortcutKeyList, Int32 sid);
        #endregion

        /// <summary>
        /// Shortcutkey 默认初始化
        /// </summary>
        /// <param name="listshortcutkey"></param>
        /// <returns></returns>
        bool InitShortcutkey(List<t_shortcutkeyDto> listshortcutkey);

        Int32 GetShortcutkeyCount();
        /// <summary>
        /// 获取 21功能菜单
        /// </summary>
        /// <returns></returns>
        List<t_shortcutkeyDto> GetShortcutkeyList();
    }
}
