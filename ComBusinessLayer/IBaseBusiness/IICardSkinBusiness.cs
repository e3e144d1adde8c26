using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Card skin settings. For type, 1 means IC card skins and 2 means ID card skins, as
    /// GetCardSkin documents. GetDefaultCardSkin takes the same type values.
    /// </summary>
    public interface IICardSkinBusiness
    {
        /// <summary>
        /// 初始化 皮肤配置
        /// </summary>
        /// <param name="listmodel"></param>
        void InitCardSkin(List<t_appearancesettingDto> listmodel);


        /// <summary>
        /// 获取 不同尺寸的皮肤信息
        /// </summary>
        /// <param name="type">1:表示 IC卡皮肤列表 2:表示 身份证皮肤列表</param>
        /// <returns></returns>
        List<t_appearancesettingDto> GetCardSkin(int type);

        /// <summary>
        /// 更新皮肤
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateCardSkin(t_appearancesettingDto model);

        /// <summary>
        /// 批量更新 皮肤
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        bool UpdateCardSkinList(List<t_appearancesettingDto> model);

        /// <summary>
        /// 获取默认的 皮肤
        /// </summary>
        /// <param name="cardskinid"></param>
        /// <returns></returns>
        t_appearancesettingDto GetDefaultCardSkin(string cardskinid,int type);
    }
}
