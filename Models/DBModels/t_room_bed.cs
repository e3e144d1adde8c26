using Model.Attributes;
using Models.Attributes;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace Models.DBModels
{
	/// <summary>
	/// (t_room_bed)房间床位
	/// </summary>
	public class t_room_bed:BaseModel
	{
		 #region   Properties 
		/// <summary>
		/// 额外索引
		/// </summary>
		public  int sid { get; set; }
		/// <summary>
		/// 组织机构id
		/// </summary>
		public  int spid { get; set; }
		/// <summary>
		/// 床位编号
		/// </summary>
		[PrimaryKey]
		[MaxLength(20)] 
		[Unique()]
		public  string bedid { get; set; }
		/// <summary>
		/// 房间号
		/// </summary>
		[MaxLength(20)] 
		public  string roomid { get; set; }
		/// <summary>
		/// 床位名称
		/// </summary>
		public  string name { get; set; }
		/// <summary>
		/// 状态(1=使用2=停用)
		/// </summary>
		[Default]
		[DefaultValue("1")]
		public  int? status { get; set; }
		/// <summary>
		/// 床位类型（1=单人床 2=双人床）
		/// </summary>
		public  int bedstatus { get; set; }
	    #endregion
	}
}
