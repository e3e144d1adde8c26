/*
 * Handles the service, technician dispatch and pre-payment actions of the room list screen, plus
 * the lookups and detail filtering they share. Each action first checks a permission and otherwise
 * asks for authorization in a dialog. It then opens a modal dialog in either room mode or hand
 * card mode, as chosen by HandCardIsChecked, and reads the user's choices from that dialog's view
 * model once it closes. Those choices go to the room or promotion business layer, and the result
 * is written back into SelectRoom, SelectHandCard, the detail and service lists and the totals.
 * PayOrderCheck returns true only when payment should go ahead, and it may run promotion and combo
 * prompts first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.UI;
using VelmeVel.View;
using VelmeVel.View.PayFolder;
using VelmeVel.View.RoomManageFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.ViewModelHelper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json;
using SeviceLayer;
using Constants = ComBusinessLayer.BaseBusiness.Constants;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
	/// <summary>
	/// 主界面房间列表显示viewmodel
	/// </summary>
    public partial class RoomListUserControlViewModel : BaseViewModel
	{
		/// <summary>
		/// 服务操作
		/// </summary>
		private void ActionCallServiceCommand()
		{
			// Without the Order_Service permission, an authorization dialog is shown, and only an
			// explicit false result cancels the action.
			if (!BaseHelper.OnlyCheckPermission(EnumPermission.Order_Service))
			{
				UserAuth auth = new UserAuth(EnumPermission.Order_Service);
				bool? result = auth.ShowDialog();
				if (result == false) return;
			}

			RoomCallServiceView view = null;
			// In hand card mode the dialog gets the selected hand card and picks the room itself;
			// in room mode it gets only the selected room.
			if (HandCardIsChecked)
			{
                view = new RoomCallServiceView(SelectRoom, SelectHandCard,true);
			}
			else
			{
                view = new RoomCallServiceView(SelectRoom, null, false);
			}
			BaseHelper.WindowTopmoust(view);
			view.Owner = OwnerWindow;
			bool? result1 = view.ShowDialog();
			if (result1 == false) return;
			//refresh
			TabSelectIndex = 1;
			// The dialog's view model holds the chosen services, and only items with purchaseqty
			// above zero are sent; for quantities 2, 0 and 1, two ServiceInfoDto entries are
			// built.
			var vm = view.DataContext as RoomCallServiceViewModel;
			var serviceList = vm.ServiceList.Where(i => i.purchaseqty > 0);
            Log4NetService.NotesToFile("服务选择开始");
            if (HandCardIsChecked)
            {
                // The room chosen inside the dialog replaces SelectRoom, looked up in RoomList by
                // id; it is null when no room matches.
                SelectRoom = RoomList.FirstOrDefault(i =>i.roomid == vm.SelectRoomId);
			}
			if (serviceList != null && serviceList.Count() > 0)
			{
				var selectparam = new SetServiceListDto();
				// Bed id and name are read by reflection from the properties "bedid" and "name" of
				// the selected bed object; with no bed selected, both stay null.
				selectparam.bedid = vm?.Selectbed?.GetType().GetProperty("bedid").GetValue(vm.Selectbed).ToString();
				selectparam.bedname = vm?.Selectbed?.GetType().GetProperty("name").GetValue(vm.Selectbed).ToString();
				selectparam.handcardid = vm?.SelectHandCard?.handcardid;
				selectparam.handcardno = vm?.SelectHandCard?.handcardno;
				selectparam.roomid = SelectRoom?.roomid;
				selectparam.roomname = SelectRoom?.name;
				selectparam.remark = vm.Remark;
				selectparam.servicelist = serviceList.Select(i => new ServiceInfoDto
				{
					serviceid = i.serviceid,
					qty = i.purchaseqty,
					servicename = i.content
                }).ToList();
				BusinessResult businessResult = apiRoomBusiness.SetServiceList(selectparam);
				if (businessResult.Success)
				{
					// The returned service list replaces both the room's source list and its
					// observable list, and the view model's own lists are pointed at the same
					// instances.
					if (businessResult.Data != null)
					{
						var list = businessResult.Data as List<t_sale_serviceDto>;
						SelectRoom.SourceRoomServiceList = list;
						SelectRoom.ServiceList = list.ToObservableCollection();
						SourceRoomServiceList = SelectRoom.SourceRoomServiceList;
						ServiceList = SelectRoom.ServiceList;
					}

                    // Re-selecting the hand card refreshes its displayed details after the new
                    // services were added.
                    if (HandCardIsChecked && SelectHandCard != null)
                    {
                        SelectHandCardAction(SelectHandCard);
					}

					//service list panel display
					ServiceButtomVisibility = Visibility.Visible;
				}
				else
				{
					// On a failed request the message is shown and the method returns before the
					// closing log lines.
					CMessageBox.Show(businessResult.Message, 0, "");
					return;
				}
			}
			// These log lines also run when no service had a quantity.
			Log4NetService.NotesToFile("选择的服务" + JsonConvert.SerializeObject(serviceList));
			Log4NetService.NotesToFile("服务选择结束");
		}
		/// <summary>
		/// 派遣服务
		/// </summary>
		private void ActionDeployTechniciansCommand()
		{
			// Same permission-or-authorization gate as the service action, for Order_Deploy.
			if (!BaseHelper.OnlyCheckPermission(EnumPermission.Order_Deploy))
			{
				UserAuth auth = new UserAuth(EnumPermission.Order_Deploy);
				bool? result = auth.ShowDialog();
				if (result == false) return;
			}
			ObservableCollection<ProjectRelatedTechnicianDto> ProjectRelatedTechnicianList = null;
			// AssignmentStyle "1" uses the card-mode dispatch dialog; any other value, including
			// empty, uses RoomSendTechnicianView.
			if (!string.IsNullOrWhiteSpace(CommBusiness.systemParam.AssignmentStyle) && CommBusiness.systemParam.AssignmentStyle.Equals("1"))
			{
				RoomSendTechnicianByCardModeView view = null;
				if (HandCardIsChecked)
				{
                    // In hand card mode no room is passed, because the dialog reports the chosen
                    // room through SelectRoomId.
                    view = new RoomSendTechnicianByCardModeView(null, SelectHandCard, true);
				}
				else
				{
                    view = new RoomSendTechnicianByCardModeView(SelectRoom, null, false);
				}

				BaseHelper.WindowTopmoust(view);
				bool? result = view.ShowDialog();
				if (result == false) return;
				RoomSendTechnicianByCardModeViewModel vm = view.DataContext as RoomSendTechnicianByCardModeViewModel;
				ProjectRelatedTechnicianList = vm.ProjectRelatedTechnicianList;
				// An empty technician selection ends the action without changing anything.
				if (ProjectRelatedTechnicianList == null || !ProjectRelatedTechnicianList.Any()) return;
				Log4NetService.NotesToFile("服务选择开始");
				if (HandCardIsChecked)
				{
                    SelectRoom = RoomList.FirstOrDefault(i => i.roomid == vm.SelectRoomId);
                    // The room's local status becomes 4 only after the server update of that
                    // status succeeds.
                    if (SelectRoom != null && apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 4).Success)
					{
						SelectRoom.roomstatus = 4;
                    }
                }
			}
			else
			{
                RoomSendTechnicianView view = null;
				if (HandCardIsChecked)
				{
                    view = new RoomSendTechnicianView(null, SelectHandCard, true);
				}
				else
				{
                    view = new RoomSendTechnicianView(SelectRoom, null, false);
				}
				
				BaseHelper.WindowTopmoust(view);
				view.Owner = OwnerWindow;
				bool? result = view.ShowDialog();
				if (result == false) return;
				RoomSendTechnicianViewModel viewModel = view.DataContext as RoomSendTechnicianViewModel;
				ProjectRelatedTechnicianList = viewModel.ProjectRelatedTechnicianList;
				if (ProjectRelatedTechnicianList == null || !ProjectRelatedTechnicianList.Any()) return;
				Log4NetService.NotesToFile("服务选择开始");
				if (HandCardIsChecked)
				{
                    SelectRoom = RoomList.FirstOrDefault(i => i.roomid == viewModel.SelectRoomId);
                    if (SelectRoom!=null && apiRoomBusiness.UpdateRooomStatus(SelectRoom.roomid, 4).Success)
					{
						SelectRoom.roomstatus = 4;
                    }
                }
            }


			TabSelectIndex = 0;
            // Adds the chosen technicians' projects to the selected room, or to the hand card list
            // when hand card mode is on.
            RoomOperationHelper.AddProject(ProjectRelatedTechnicianList, SelectRoom, SelectbedId, false, HandCardList, HandCardIsChecked);
			if (!HandCardIsChecked)
			{
                //解决派车后没挂接自动切换至下一个消费者
                SetCount();
                // A room with more than one entry in roomidlist triggers a full data refresh
                // before the room is selected again.
                if (SelectRoom.roomidlist != null && SelectRoom.roomidlist.Count > 1)
                {
                    RefreshData(false);
                }
                SelectRoomCommand(SelectRoom, false);
                RefreshRoomInfo(SelectRoom, false);
                // The total is the sum of ActualPrice over every detail of every room, formatted
                // to two decimals; for example, 120 and 35.5 give "155.50".
                TotalAmount = RoomList?.Sum(i=>i.RoomDetailsList.Sum(j=>j.ActualPrice)).ToString("#0.00");
            }
            else
            {
                // A hand card that has more than one entry in handcardList switches the view to
                // hand mode before the card is selected again.
                if (SelectHandCard.handcardList != null && SelectHandCard.handcardList.Count > 1)
                {
                    ActionSwitchModeCommand("hand");
                }
                SelectHandCardAction(SelectHandCard);
            }
            RefreshTechnicianData();
            Log4NetService.NotesToFile("选择的服务" + JsonConvert.SerializeObject(ProjectRelatedTechnicianList));
			Log4NetService.NotesToFile("服务选择结束");
		}

		private void RefreshTechnicianData()
		{
			// Technician data is reloaded only when the page display type is 1.
			if(appearancesettingDto.PageDisplayType == 1)
			{
                tvm.RefreshData();
			}
		}

        private void UpdateRoomDetail()
		{
			if (SelectRoom == null) return;
			// A bed id of "0" shows all beds of the room; any other id filters details and
			// services to that bed. In both cases details are ordered newest first by
			// currenttimemillis.
			if (SelectbedId == "0")
			{
				SelectDetailsList = SelectRoom.SourceRoomDetailsList?.OrderByDescending(i => i.currenttimemillis).ToObservableCollection<RoomDetailsDto>();
                SelectRoom.ServiceList = SelectRoom.SourceRoomServiceList?.ToObservableCollection<t_sale_serviceDto>();
            }
			else
			{
                SelectDetailsList = SelectRoom.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis)
					?.Where(i => i.bedid == SelectbedId).ToObservableCollection<RoomDetailsDto>();
				ServiceList = SelectRoom.SourceRoomServiceList
					?.Where(i => i.bedid == SelectbedId)?.ToObservableCollection<t_sale_serviceDto>();
			}
		}

        /// <summary>
        /// 按ID、房间名称、或是手牌查询得到的选中的房间数据
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type">0为房间，1为手牌</param>
        /// <returns></returns>
        private t_room_infoDto GetRoomInfoAction(string value, int type)
        {
            // Type 0 matches by exact room name; any other type searches by hand card number.
            if (type == 0)
            {
                var firstroom = RoomList.Where(i => i.name == value).FirstOrDefault();
                if (firstroom == null)
                {
                    CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg5, string.Empty), 0, "");
                    return firstroom;
                }
                else
                {
                    // A room whose details are all paid (none has PayStatus 0) is rejected with a
                    // message, and null is returned.
                    if (!firstroom.SourceRoomDetailsList.Any(i => i.PayStatus == 0))
                    {
                        CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg6, string.Empty), 0, "");
                        return null;
                    }
                    return firstroom;
                }
            }
            // Returns the first room that has an unpaid detail carrying this hand card number, or
            // null without any message.
            var firsthandcard = RoomList.FirstOrDefault(i => i.RoomDetailsList != null && i.SourceRoomDetailsList.Any(j => j.handcardno == value && j.PayStatus == 0));
            return firsthandcard;
        }

		/// <summary>
		/// 根据房间ID查找房间
		/// </summary>
		/// <param name="roomid"></param>
		/// <returns></returns>
		private t_room_infoDto GetRoomInfoByRoomIdAction(string roomid)
		{
			var room = RoomList.FirstOrDefault(i => i.roomid == roomid);
			return room;
		}

		/// <summary>
		/// 结账前弹窗，将选中的做关联联动
		/// </summary>
		/// <returns></returns>
		private bool PayOrderCheck()
		{
			// In operation mode "0", payment needs a selected room.
			if (SelectRoom == null && CommBusiness.OperationMode == "0")
			{
				CMessageBox.Show(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg7, string.Empty), 0, "");
				return false;
			}
			#region 检查
			if (!BaseHelper.OnlyCheckPermission(EnumPermission.Pay_Bill))
			{
				UserAuth auth = new UserAuth(EnumPermission.Pay_Bill);
				bool? result = auth.ShowDialog();
				if (result == false) return false;
			}
			#endregion

			if (!CheckOrder())
			{
				return false;
			}
			//管理模式、下单方式
			if (HandCardIsChecked)
			{
				// When every detail of the hand card has PayStatus 1 and the card status is 1, the
				// user is offered to return the card. Answering no lets the checks continue toward
				// payment.
				if (SelectHandCard.RoomDetailsList.Count == SelectHandCard.RoomDetailsList.Where(i => i.PayStatus == 1).Count() &&
					SelectHandCard.handcardstatus == 1)
				{
					if (CMessageBox.Show("当前没有项目需要结账" + Environment.NewLine + "是否退手牌", "提示", CMessageBoxButton.YesNO) ==
						CMessageBoxResult.Yes)
					{
						// ClockBill with type 2 is called with an empty room id and the hand card
						// id; room mode uses type 1 with the room id instead.
						var result = apiRoomBusiness.ClockBill(2, "", SelectHandCard.handcardid);
                        if (!result.Success)
                        {
                            CMessageBox.Show(result.Message, 0, "");
                            return false;
                        }
						//返回的数据与项目变动
						for (int i = SelectHandCard.RoomDetailsList.Count() - 1; i >= 0; i--)
						{
							if (SelectHandCard.RoomDetailsList[i].type == 0 && SelectHandCard.RoomDetailsList[i].PayStatus == 1)
							{
								orderBusiness.UpdateOrder(SelectHandCard.RoomDetailsList[i]);
							}
						}
						ActionSwitchModeCommand("hand");
						SelectHandCardAction(SelectHandCard);
						return false;
					}
				}
			}
			if (!HandCardIsChecked && SelectDetailsList != null)
			{
				// In room mode, when every displayed detail is paid and the room has no pricing
				// entries, payment is replaced by an offer to close the room. The method returns
				// false whether or not the user confirms.
				if (SelectDetailsList.Count == SelectDetailsList.Where(i => i.PayStatus == 1).Count())
				{

					if (SelectRoom.pricinglist == null || SelectRoom.pricinglist.Count == 0) 
					{
						//计时为0的时候

						if (CMessageBox.Show("当前没有项目需要结账" + Environment.NewLine + LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg16, string.Empty), "提示", CMessageBoxButton.YesNO) ==
												CMessageBoxResult.Yes)
						{
							var result = apiRoomBusiness.ClockBill(1, SelectRoom.roomid, "");
							if (!result.Success)
							{
								CMessageBox.Show(result.Message, 0, "");
								return false;
							}
							//返回的数据与项目变动
							for (int i = SelectDetailsList.Count() - 1; i >= 0; i--)
							{
								if (SelectDetailsList[i].type == 0 && SelectDetailsList[i].PayStatus == 1)
								{
									orderBusiness.UpdateOrder(SelectDetailsList[i]);
								}
							}
							if (HandCardIsChecked)
							{
								SelectHandCardAction(SelectHandCard);
							}
							else
							{
								UpdateSelectRoomInfo();
							}

							//执行计时为0关灯操作

							if (SelectRoom != null)
							{
								// After a successful close, the room light is switched off by its
								// lamp port and number.
								Log4NetService.NotesToFile("房间：" + SelectRoom.name + ",灯控编号：" + SelectRoom.lampnum + ",PayOrderCheck执行无项目关灯流程");
								CommBusiness.OpenCloseLight(SelectRoom.lampport, SelectRoom.lampnum, (int)EnumOpenCloseLight.Close, SelectRoom.roomid);
							}

							CMessageBox.ShowSuccess(LangHelper.GetXmlLocalizedString(Constants.Main_RoomMsg15, string.Empty), 1);
							SetCount();
						}
						return false;
					}			
				}
			}

			#region 推荐助手
			// Promotion and combo prompts run before payment, and each is shown only when the
			// discount business reports one is available.
			if (discountBusiness.CheckPromotion())
			{
				this.Promotion();
			}
			#endregion
			#region 合作优惠

			if (discountBusiness.CheckCombo())
			{
				HXCombo();
			}
			#endregion

			// With a hand key configured and auto card reading on ("1"), the auto read timer is
			// stopped before payment proceeds.
			if (CommBusiness.HandKey > 0)
			{
				if (CommBusiness.systemParam?.bAutoReadCard == "1")
				{
					AutoReadCardTimer.Stop();
				}
			}
			return true;
		}

		private void HXCombo()
		{
			// Looks up combos for either the hand card or the room, leaving the other id empty.
			IsStaysOpen = false;
			BusinessResult result = null;
			string roomid = string.Empty;
			string handcardid = string.Empty;
			if (HandCardIsChecked)
			{
				handcardid = SelectHandCard.handcardid;
			}
			else
			{
				roomid = SelectRoom.roomid;
			}
			result = apiPromotionBusiness.GetComboFindList(roomid, handcardid);
			if (result.Success)
			{
				var datalist = result.Data as List<HXComboDto>;
				// When no combo is returned, the method ends without opening a dialog.
				if (datalist == null || datalist.Count == 0)
				{
					return;
				}
				PayComboView view = new PayComboView(datalist);
				if (view.ShowDialog() == true)
				{
					// Only the first combo marked as selected is applied, using its billid.
					var resultdata = (view.DataContext as PayComboViewModel).HXComboList.Where(i => i.IsSelected).FirstOrDefault();
					if(resultdata != null)
					{
						var checkresult = apiPromotionBusiness.UpdateBillSetmeal(roomid, handcardid, resultdata.billid);
						if (checkresult.Success)
						{
							// A successful update's result is written into the selected room's
							// data for the current bed, or into the hand card list in hand card
							// mode.
							RoomOperationHelper.SetDataSource(SelectRoom, SelectbedId, checkresult, HandCardList, HandCardIsChecked);
						}
					}
				}
			}
		}
	}
}
