using Model.Attributes;
using Models.Attributes;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
	/// <summary>
	/// (t_room_order)房间排序表
	/// </summary>
	public class t_room_order:BaseModel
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
		/// 房间编号
		/// </summary>
		[PrimaryKey]
		[MaxLength(20)] 
		[Unique()]
		public  string roomid { get; set; }
		 
		/// <summary>
		/// 排序存储的字符串
		/// </summary>
		[Text]
		public  string content { get; set; }
		#endregion
	}
}
