using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    /// <summary>
    /// Product lookups. The single-item lookups return one t_bi_productDto, so callers must be
    /// ready for a barcode or id that matches no product.
    /// </summary>
    public interface IProductBusiness
    {
        /// <summary>
        /// Filters by type id and product name together. Lookups by id or barcode are separate
        /// members below.
        /// </summary>
        List<t_bi_productDto> ProductSearchList(string typeId, string productName);
        /// <summary>
        /// 获取产品类型
        /// </summary>
        /// <returns></returns>
        List<t_bi_typeDto> GetProductTypeList();
        /// <summary>
        /// 获取产品列表
        /// </summary>
        /// <param name="productIdList"></param>
        /// <returns></returns>
        List<t_bi_productDto> GetProductListByProductId(IEnumerable<string> productIdList);
        /// <summary>
        /// 通过条码查询产品
        /// </summary>
        /// <param name="barcode"></param>
        /// <returns></returns>
        t_bi_productDto GetProductByBarcode(string barcode);
        /// <summary>
        /// 根据产品ID查询产品信息
        /// </summary>
        /// <param name="productId"></param>
        /// <returns></returns>
        t_bi_productDto GetProductByProductId(string productId);
        /// <summary>
        /// 获取柜台信息
        /// </summary>
        /// <returns></returns>
        List<t_bi_counterDto> GetCounterList();
        /// <summary>
        /// 获取产品备注
        /// </summary>
        /// <param name="productid"></param>
        /// <returns></returns>
        List<t_bi_memodataDto> GetProductMemodata(string productid);
        /// <summary>
        /// 根据类型ID获取产品会员积分使用规则	
        /// </summary>
        /// <returns></returns>
        t_bi_typeDto QueryTypesMemberPointAmt(string typeid);
    }
}
