using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ComBusinessLayer.ServiceHelper;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Shortcut keys are grouped by ShortCutKeyType. Reads filter by the enum, but
    /// ReplaceShortCutKey takes its key type as a plain int.
    /// </summary>
    public interface IShortCutKeyBusiness
    {
        /// <summary>
        /// 获取快捷键集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="KeyType">快捷键类别</param>
        /// <returns></returns>
        List<T> GetShortCutKeyList<T>(ShortCutKeyType KeyType, int sid, bool All = false);

        /// <summary>
        /// 更新快捷键
        /// </summary>
        /// <param name="list"></param>
        /// <param name="keyType">1-重设</param>
        /// <returns></returns>
        bool ReplaceShortCutKey(ObservableCollection<t_shortcutkeyDto> list, int keyType);

        /// <summary>
        /// 插入支付的shutkeymodel支付方式
        /// </summary>
        void insertPayShutkeyModel(ObservableCollection<t_bi_paywayDto> paywaylist);

        /// <summary>
        /// 删除快捷键
        /// </summary>
        /// <param name="Type"></param>
        /// <returns></returns>
        bool DelShortCutKey(ShortCutKeyType Type);

        /// <summary>
        /// Takes no arguments, so what it inserts depends only on state the implementation reads
        /// itself.
        /// </summary>
        void insertShortcutKeynothaveinPayway();

        bool RestoreStoreShortCutKey(ShortCutKeyType keyType, List<t_shortcutkeyDto> list);

        /// <summary>
        /// Has the same signature as DelShortCutKey. Only the method name tells the two deletes
        /// apart, so check which one a caller means.
        /// </summary>
        bool DelStoreShortCutKey(ShortCutKeyType Type);

        /// <summary>
        /// 根据门店插入再没有的快捷键
        /// </summary>
        /// <param name="shortcutKeyList"></param>
        /// <param name="sid"></param>
        ObservableCollection<t_shortcutkeyDto> InsertNewZMmainShortCutKeyByStore(ObservableCollection<t_shortcutkeyDto> shortcutKeyList, int sid);

        /// <summary>
        /// Reports success only as a bool; the caller gets no reason for a failure.
        /// </summary>
        bool InitShortcutkey(List<t_shortcutkeyDto> listshortcutkey);

        /// <summary>
        /// Counts without a type or store filter, unlike GetShortCutKeyList, which filters by
        /// ShortCutKeyType and sid.
        /// </summary>
        int GetShortcutkeyCount();

        /// <summary>
        /// 获取快捷键集合
        /// </summary>
        List<t_shortcutkeyDto> GetShortcutkeyList();
    }
}
