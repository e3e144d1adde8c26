using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
	/// <summary>
	/// (t_discount_detail_product)门店商品折扣明细
	/// </summary>
	public class t_discount_detail_product:BaseModel
	{
		#region   Properties 
		
		/// <summary>
		/// 额外索引
		/// </summary>
		public  int spid { get; set; }
		
		/// <summary>
		/// 组织机构id
		/// </summary>
		public  int sid { get; set; }
		
		/// <summary>
		/// 折扣ID
		/// </summary>
		[MaxLength(20)] 
		public  string mbillid { get; set; }
		
		/// <summary>
		/// 商品编号
		/// </summary>
		[MaxLength(20)] 
		public  string productid { get; set; }
		
		/// <summary>
		/// 折扣率
		/// </summary>
		public  decimal discount { get; set; }
		
		/// <summary>
		/// 价格
		/// </summary>
		public  decimal price { get; set; }
		
		/// <summary>
		/// 排序号
		/// </summary>
		public  int isort { get; set; }
		#endregion
	}
}
