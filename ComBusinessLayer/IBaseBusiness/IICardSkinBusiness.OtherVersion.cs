/*
 * Declares card skin settings: initialising them from a list, reading by an int type, updating one
 * or many, and fetching the default skin for an id and type.
 */
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IICardSkinBusiness
    {
        void InitCardSkin(List<t_appearancesettingDto> listmodel);
        List<t_appearancesettingDto> GetCardSkin(int type);
        bool UpdateCardSkin(t_appearancesettingDto model);
        bool UpdateCardSkinList(List<t_appearancesettingDto> model);

        t_appearancesettingDto GetDefaultCardSkin(string cardskinid,int type);
    }
}
