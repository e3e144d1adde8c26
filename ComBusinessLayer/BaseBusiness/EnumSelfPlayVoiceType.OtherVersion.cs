/*
 * Declares the enum EnumSelfPlayVoiceType, where None is 0 and the other two members carry 101 and
 * 102.
 */
using Microsoft.Win32;
using System.Windows;
using Models.ClientModels;
using Models.DtoModels;
using Models.DBModels;
using ComBusinessLayer.IBaseBusiness;
using SeviceLayer;
namespace ComBusinessLayer.BaseBusiness
{
	#region 枚举

	/// <summary>
	/// 自助点餐声音
	/// </summary>
	public enum EnumSelfPlayVoiceType
	{
		None = 0,
		ScannBarcode = 101,
		SelectPayay = 102,

	}

	#endregion
}
