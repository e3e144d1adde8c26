/*
 * Pushes room data to the server and maps the JSON reply into a BusinessResult. Both methods post
 * form fields through ClientSynBusiness.ZMHttpRequest to a path under Constants.SERVER_URL, and
 * treat a retcode of "0" as success. Otherwise they return retmsg, or a default BusinessResult
 * when no message is available. UpdateServerRoomStatus logs and swallows exceptions; ReturnClock
 * lets them propagate and, on success, also returns the refreshed room list.
 */
using API.Request;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using CommonBll;
using Models;
using Models.ClientModels;
using Models.RequestApiDto;
using Models.SeviceModel;
using Models.WebApiDto;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SeviceLayer;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ComBusinessLayer.WebApiBusiness
{
	public partial class ApiRoomBusiness : IApiRoomBusiness
	{
		/// <summary>
		/// 房态同步服务器
		/// </summary>
		/// <returns></returns>
		public BusinessResult UpdateServerRoomStatus<T>(IEnumerable<T> list)
		{
			try
			{
				var returnFlag = false;

				var resUrl = Constants.SERVER_URL + "/roominfo/updateRoomStatus";

				// The whole list is serialized into one JSON string and sent under the single form
				// key "data".
				var listArOrderSyncStat = JsonConvert.SerializeObject(list);
				Dictionary<string, string> dic = new Dictionary<string, string>();
				dic.Add("data", listArOrderSyncStat);

				var result = ClientSynBusiness.ZMHttpRequest(resUrl, dic, 0);
				dynamic resu = JsonConvert.DeserializeObject(result);
				if (resu != null && resu.retcode == "0")
				{
					returnFlag = true;
					return new BusinessResult(returnFlag, "");
				}
				Log4NetService.NotesToFile("请求接口UpdateServerRoomStatus返回:" + resu);
				if (resu.retmsg != null)
				{
					return new BusinessResult(returnFlag, resu.retmsg);
				}

			}
			catch (Exception ex)
			{
				Log4NetService.NotesToFile("请求接口UpdateServerRoomStatus异常:" + ex.ToString());
			}
			// Reached when the reply carried no retmsg or an exception was logged.
			return new BusinessResult();
		}

		public BusinessResult ReturnClock(string billid, string remark, string roomid, int jobeditflag = 0)
		{
			var returnFlag = false;


			var resUrl = Constants.SERVER_URL + "/salebill/returnClock";

			Dictionary<string, string> dic = new Dictionary<string, string>();
			dic.Add("billid", billid);
			dic.Add("remark", remark);
			dic.Add("jobeditflag", jobeditflag.ToString());
			dic.Add("roomid", roomid);

			var result = ClientSynBusiness.ZMHttpRequest(resUrl, dic, 0);
			// The cast requires the reply's top level to be a JSON object.
			JObject resu = (JObject)JsonConvert.DeserializeObject(result, ClientSynBusiness.JsonSeriSetting);
			if (resu != null && resu["retcode"].ToString() == "0")
			{
				returnFlag = true;
				// The "data" node is turned back into text and then read as a GetRoomListDto.
				var roomsState = JsonConvert.DeserializeObject<GetRoomListDto>(resu["data"].ToString());
				return new BusinessResult(returnFlag, "", roomsState);
			}
			else if ((resu != null && resu["retmsg"] != null))
			{
				string retmsg = resu["retmsg"].ToString();
				return new BusinessResult(returnFlag, retmsg);
			}



			// Reached when the reply is null or has no retmsg.
			return new BusinessResult();
		}
	}
}
