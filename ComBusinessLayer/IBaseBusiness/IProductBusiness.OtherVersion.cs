/*
 * Declares product lookups: a search by type and name, the type list, a batch fetch by product
 * ids, a single fetch by barcode, the counter list and a product's memo data.
 */
using Models.DBModels;
using Models.DtoModels;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
    public interface IProductBusiness
    {
        /// <summary>
        /// 查询商品
        /// </summary>
        /// <param name="typeId"></param>
        /// <param name="productName"></param>
        /// <returns></returns>
        List<t_bi_productDto> ProductSearchList(string typeId, string productName);

        /// <summary>
        /// 查询商品类别
        /// </summary>
        /// <returns></returns>
        List<t_bi_typeDto> GetProductTypeList();


        /// <summary>
        /// Takes any IEnumerable of ids, so a LINQ projection can be passed without first building
        /// a list.
        /// </summary>
        List<t_bi_productDto> GetProductListByProductId(IEnumerable<string> productIdList);

        t_bi_productDto GetProductByBarcode(string barcode);

        List<t_bi_counterDto> GetCounterList();

        /// <summary>
        /// 商品备注信息
        /// </summary>
        /// <param name="productid"></param>
        /// <returns></returns>
        List<t_bi_memodataDto> GetProductMemodata(string productid);

    }
}
