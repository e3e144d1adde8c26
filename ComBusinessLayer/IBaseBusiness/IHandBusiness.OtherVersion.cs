/*
 * Declares hand card operations: listing with type, number and status filters or without filters,
 * and changing status either by DTO or by id with an int code. It also covers reading and writing
 * the local state row and pushing statuses to the server.
 */
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace ComBusinessLayer.IBaseBusiness
{
	public interface IHandBusiness
	{
		List<t_handcard_infoDto> GetHandList(string typeid, string handno, string status);

		List<t_bi_handcard_typeDto> GetHandTypeList();

		bool UpdateHandCardStatus(t_handcard_infoDto handcardinfo);
		bool UpdateHandCardStatusById(string handcardid, int status);

		List<t_handcard_infoDto> GetHandList();

		/// <summary>
		/// 更新手牌信息Model本地状态
		/// </summary>
		/// <param name="handcard"></param>
		bool UpdateLocalHandCard(t_handcard_local_info handcard);

		t_handcard_local_info GetHandCardByHandCardId(string handcardid);

		/// <summary>
		/// 更新云服务端
		/// </summary>
		void UpdateServeHandCardStatus();
	}
}
