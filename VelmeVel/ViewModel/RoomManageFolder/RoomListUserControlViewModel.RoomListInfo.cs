/*
 * Refreshes the room-status list. It fetches rooms from the web API using the current filters and
 * turns each one into a client display model. It then fills in keep-time warnings, lamp data,
 * countdown visibility and reminder voices, and builds each card's detail rows and fee totals. The
 * finished list is published on the UI dispatcher. GetRoomListInfo drives the loop: ConvertRoom
 * builds the model and its bed-filtered consumption details, SetDisplayRoominfo fills the card
 * rows and amounts and calls UpdateCharging, and UpdateCharging may call CheckPlayReminderVoice.
 * SharedRoomSum runs last because it reads the newly assigned RoomList.
 */
using AutoMapper;
using VelmeVel.CommControls.CMessageBox;
using VelmeVel.ViewModelHelper;
using DralaLio;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using ComBusinessLayer.IWebApiBusiness;
using Models.ClientModels;
using Models.DtoModels;
using Models.WebApiDto;
using SeviceLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace VelmeVel.ViewModel.RoomManageFolder
{
    public partial class RoomListUserControlViewModel : BaseViewModel
    {
        /// <summary>
        /// RoomListUserControl页面使用，刷新房间数据
        /// </summary>
        private void GetRoomListInfo(int timeout = 0)
        {
            // Any exception in the refresh is logged and IsRefresh is cleared, so the caller never
            // sees it.
            try
            {
                // A null RoomName stays null; otherwise surrounding whitespace is removed before
                // it is used as a filter.
                BusinessResult result = apiRoomBusiness.GetRoomList(RoomName?.Trim(), FloorId, RoomTypeId, RoomStatus, SortId, timeout);
                //请求服务器时间，不需要传入代理
                DateTime systemTime = CommBusiness.GetSystemDateTime();
                // On failure only the server message is shown and RoomList keeps its previous
                // contents.
                if (result.Success)
                {
                    if (result.Data2 != null)
                    {
                        // If Data2 is some other type, the as-cast leaves RoomSumdata null.
                        this.RoomSumdata = result.Data2 as RoomListSumdata;
                    }
                    if (result.Data != null)
                    {
                        // If Data is not a List<GetRoomListDto>, getroomlist is null and the
                        // foreach below throws, which ends in the catch block.
                        List<GetRoomListDto> getroomlist = result.Data as List<GetRoomListDto>;

                        // The new collection is built off to the side and only assigned to
                        // RoomList at the end, so bindings never see a half-filled list.
                        ObservableCollection<t_room_infoDto> roomlist = new ObservableCollection<t_room_infoDto>();

                        foreach (var item in getroomlist)
                        {

                            // Only rooms with pricing records get the server time. It is fetched
                            // once before the loop, so every room in one refresh shares the same
                            // value.
                            if (item.pricinglist != null && item.pricinglist.Count > 0)
                            {
                                item.SystemDateTime = systemTime;
                            }

                            t_room_infoDto roomItem = ConvertRoom(item);

                            // pricingflag 1 marks a room that is currently timing, as the "非计时中"
                            // check further down shows.
                            if (roomItem.pricingflag == 1)
                            {
                                // Runs one keep-time query per timing room. When nothing is
                                // stored, the mapped values are kept.
                                var keeptime = roomBusines.GetRoomKeepTimeWarn(roomItem.roomid);
                                if (keeptime != null)
                                {
                                    roomItem.LeadTime = keeptime.LeadTime;
                                    roomItem.Duration = keeptime.Duration;
                                    roomItem.TimingReminderFlag = keeptime.TimingReminderFlag;
                                    roomItem.TimingAutoCloseLightFlag = keeptime.TimingAutoCloseLightFlag;

                                    // Runs after the four settings are copied, so the expiry state
                                    // is worked out from them.
                                    roomItem.RefreshTimerExpired();

                                }

                                // When PricingInfo is null the comparison is false and the room
                                // takes the else branch.
                                if (roomItem.PricingInfo?.modetype == 4)//倒计时-计费方式
                                {
                                    roomItem.WxopenpricingVisibility = Visibility.Visible;
                                    //倒计时
                                    roomItem.RealTimeCountDownVisibility = Visibility.Visible;
                                    roomItem.ChargePauseCommandVisibility = Visibility.Visible;
                                    // Remaining seconds are the mmin budget in seconds minus
                                    // pricingminss. For example, mmin 30 and pricingminss 1500
                                    // give 1800 - 1500 = 300. The result goes negative once the
                                    // budget is used up.
                                    roomItem.ChargingTime = (int)roomItem.mmin * 60 - roomItem.pricingminss;


                                    //不足一分钟按一分钟计，向上取整
                                    int chargingminute = (int)Math.Ceiling(roomItem.ChargingTime * 1.0 / 60);


                                    // The countdown sound plays on every refresh while the
                                    // condition holds, including after the time has run out,
                                    // because 0 or negative minutes are still below
                                    // MinutesAdvance.
                                    if ((CommBusiness.systemParam.TimeoutReminder == "1" && chargingminute < CommBusiness.systemParam.MinutesAdvance))
                                    {
                                        PlayVoice.PlayWavFile(PlayVoice.WeiZhiFuBillStatus.倒计时语音);
                                    }
                                }
                                else
                                {
                                    // Timing rooms in other modes hide both countdown elements;
                                    // ChargePauseCommandVisibility is left unchanged.
                                    roomItem.WxopenpricingVisibility = Visibility.Collapsed;
                                    roomItem.RealTimeCountDownVisibility = Visibility.Collapsed;

                                }
                            }


                            //获取房间锁灯信息
                            var roominfo = roomBusines.GetRoomInfoByRoomId(roomItem.roomid);
                            // When no local record exists, lampnum and lampport keep whatever the
                            // mapping produced.
                            if (roominfo != null)
                            {
                                //这个是数据库里的字段
                                roomItem.lampnum = roominfo.lampnum;
                                roomItem.lampport = roominfo.lampport;
                            }

                            // Clearing before subscribing leaves exactly one RoomKeepTime handler
                            // and one RoomCloseLight handler on each room.
                            roomItem.ActionRoomKeepTime = null;
                            roomItem.ActionRoomKeepTime += RoomKeepTime;//房间计时时长委托
                            roomItem.ActionRoomCloseLight = null;
                            roomItem.ActionRoomCloseLight += RoomCloseLight;//房间关闭灯光委托

                            // The room is added before the remaining-time adjustments below. Those
                            // still apply because the collection holds the same object.
                            roomlist.Add(roomItem);

                            //添加后剩余时间
                            if (roomItem.wxopenpricingtime != null)
                            {
                                DateTime dateTime = (DateTime)(roomItem.wxopenpricingtime);
                                // Remaining time is the start plus the planned minutes minus now.
                                // For example, a 10:00 start with 90 minutes, checked at 10:45,
                                // leaves 45 minutes.
                                TimeSpan time = dateTime.AddMinutes((double)roomItem.wxopenpricingmin) - DateTime.Now;
                                // The cast truncates toward zero and negatives are clamped, so 0.7
                                // min shows as 0 and -3 min shows as 0.
                                int s = (int)time.TotalMinutes > 0 ? (int)time.TotalMinutes : 0;
                                roomItem.WxopenpricingMinText = s;

                                // Expiry uses the untruncated TotalMinutes, so a room with 0.5 min
                                // left shows 0 but is not yet treated as expired.
                                if (time.TotalMinutes <= 0)
                                {
                                    // Only mode "3" with pricingmodeflag 1 drops the estimate;
                                    // other modes keep wxopenpricingtime even after it passes.
                                    if (!string.IsNullOrWhiteSpace(roomItem.modetype) && roomItem.modetype.Equals("3") && roomItem.pricingmodeflag == 1)
                                    {
                                        //如果预计使用时长为0 那么就取消预计使用时长
                                        roomItem.wxopenpricingtime = null;
                                        roomItem.WxopenpricingVisibility = Visibility.Collapsed;
                                        if (roomItem.pricingflag != 1)//非计时中才显示开始开单按钮
                                        {
                                            roomItem.ChargeStartVisibility = Visibility.Visible;
                                            roomItem.FixedDurationVisibility = Visibility.Visible;
                                        }

                                        // IsTimerExpired is set only in this branch; it is never
                                        // reset to false here.
                                        roomItem.IsTimerExpired = true;
                                    }

                                }

                            }


                            // This runs after the expiry block, so it can hide a start button that
                            // block just showed. For example, 2 or 4 pricing entries hide it,
                            // while 1 or 3 leave it unchanged.
                            if (roomItem.pricingmodeflag == 1 && roomItem.pricingflag == 0 && (roomItem.pricinglist != null) && roomItem.pricinglist.Count > 0 && (roomItem.pricinglist.Count % 2 == 0))
                            {
                                roomItem.ChargeStartVisibility = Visibility.Collapsed;
                            }


                            // The defaults pass an empty hoursminutes and isRefreshVoice false, so
                            // UpdateCharging plays no voice from this path.
                            SetDisplayRoominfo(roomItem);


                        }

                        // Sums ActualPrice over each room's bed-filtered RoomDetailsList, gifted
                        // items included. For example, 12.5 plus 30 gives "42.50", and an empty
                        // list gives "0.00".
                        this.TotalAmount = roomlist?.Sum(i => i.RoomDetailsList.Sum(j => j.ActualPrice)).ToString("#0.00");

                        //赋值放在主线程处理
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            // Dispatcher.Invoke is synchronous, so this method waits for the
                            // Background-priority work to finish before it clears IsRefresh.
                            this.RoomList = roomlist;

                            if (SelectRoomid != null)
                            {
                                // If the previously selected room is no longer in the filtered
                                // list, SelectRoom becomes null and that null is passed to
                                // SelectRoomCommand.
                                this.SelectRoom = RoomList.FirstOrDefault(i => i.roomid == SelectRoomid);
                                SelectRoomCommand(SelectRoom);//选择房间
                            }

                            // Runs after RoomList is assigned because it iterates RoomList. It
                            // overwrites the DActualPrice that SetDisplayRoominfo set for linked
                            // rooms.
                            SharedRoomSum();
                        }), System.Windows.Threading.DispatcherPriority.Background);
                    }

                }
                else
                {
                    CMessageBox.Show(result.Message);
                }

                // Cleared on both the success and failure paths so another refresh can start.
                IsRefresh = false;

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Log4NetService.NotesToFile("刷新房间数据异常" + ex.Message);
                IsRefresh = false;
            }


        }

        /// <summary>
        /// 统计联房金额
        /// </summary>
        private void SharedRoomSum()
        {
            //如果房间房间类型是3(联房)，金额统计为被联的房间收入
            foreach (var item in RoomList)
            {
                //如果是联房根据设置显示金额
                if (item.roomidlist != null && item.roomidlist.Count > 0 && CommBusiness.TwinroomsShowAmt == 1)
                {
                    // Sums non-gifted ActualPrice over the rooms in RoomList whose roomid appears
                    // in roomidlist. For example, if A lists B (50) and C (30), A shows 80. A
                    // linked room outside the current filter contributes nothing.
                    item.DActualPrice = RoomList.Where(j => item.roomidlist.Any(k => k.roomid == j.roomid)).Sum(i => i.RoomDetailsList.Where(j => j.IsGiving == false).Sum(j => j.ActualPrice));
                }
            }
        }

        /// <summary>
        /// 从接口转换成客户端的显示模型t_room_infoDto
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        private t_room_infoDto ConvertRoom(GetRoomListDto item)
        {


            // Fields with matching names are copied first; the steps below add or override the
            // rest.
            t_room_infoDto roomItem = DtoMapper.Convert<GetRoomListDto, t_room_infoDto>(item);
            roomItem.POSpcusercodeShow = CommBusiness.POSpcusercodeShow;

            // Starts empty, so a room with neither projects nor products gets empty detail lists
            // rather than null ones.
            List<RoomDetailsDto> roomdetailsList = new List<RoomDetailsDto>();

            //如果项目不为空
            if (item.projectlist != null)
            {
                //项目消费
                roomdetailsList = DtoMapper.Convert<List<RoomProjectDto>, List<RoomDetailsDto>>(item.projectlist);
            }
            //如果商品不为空就转换商品，并且添加到消费明细中，和项目消费一起进行排序显示
            if (item.productlist != null)
            {
                //商品消费
                List<RoomDetailsDto> list = DtoMapper.Convert<List<RoomProductDto>, List<RoomDetailsDto>>(item.productlist);
                // Products are appended after projects; display order comes from the sort by
                // currenttimemillis below.
                roomdetailsList.AddRange(list);
            }

            if (item.servicelist != null)
            {
                // The unfiltered services are kept so the bed filter below can be reapplied. The
                // ServiceList set on the next line is always replaced at 243 or 248.
                roomItem.SourceRoomServiceList = item.servicelist;   //接口返回的原始服务数据
                roomItem.ServiceList = item.servicelist.ToObservableCollection();
            }

            // SourceRoomDetailsList holds every bed's entries, and RoomDetailsList is the
            // filtered, newest-first view of it.
            roomItem.SourceRoomDetailsList = roomdetailsList.ToObservableCollection();

            // A SelectbedId of "0" or blank means all beds.
            if (this.SelectbedId == "0" || string.IsNullOrWhiteSpace(this.SelectbedId))
            {
                roomItem.RoomDetailsList = roomItem.SourceRoomDetailsList.OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                roomItem.ServiceList = roomItem.SourceRoomServiceList?.ToObservableCollection();
            }
            else
            {
                // Entries whose bedid differs from SelectbedId are dropped. A null service list
                // stays null because of the ?. operator.
                roomItem.RoomDetailsList = roomItem.SourceRoomDetailsList.Where(i => i.bedid == SelectbedId).OrderByDescending(i => i.currenttimemillis).ToObservableCollection();
                roomItem.ServiceList = roomItem.SourceRoomServiceList?.Where(i => i.bedid == SelectbedId).ToObservableCollection();
            }

            //如果只有一个柜台，消费明细中的商品，柜台名称和柜台ID取消费单上的柜台信息
            var counterlist = productBusiness.GetCounterList();
            // The counter list is fetched once per room. The override applies only with exactly
            // one counter and ProductPs "1", and it covers project entries as well as products.
            if (counterlist != null && counterlist.Count == 1 && CommBusiness.ProductPs == "1")
            {
                foreach (var item1 in roomItem.SourceRoomDetailsList)
                {
                    // FirstOrDefault cannot return null here because the count was checked to be
                    // 1.
                    item1.counterid = counterlist.FirstOrDefault().counterid;
                    item1.countername = counterlist.FirstOrDefault().countername;
                }
            }
            if (item.PricingInfo != null)
            {
                // modetype is stored as a string, which is why other code compares it with "3" and
                // "4". Without PricingInfo the mapped values stay.
                roomItem.mmin = item.PricingInfo.mmin;
                roomItem.modetype = item.PricingInfo.modetype.ToString();
            }
            roomItem.SelectRoomCardSkin = appearancesettingDto;

            return roomItem;
        }

        /// <summary>
        /// 房态卡显示房间信息
        /// </summary>
        /// <param name="room"></param>
        private void SetDisplayRoominfo(t_room_infoDto room, string hoursminutes = "", bool isRefreshVoice = false)
        {
                // When tinfo is true, the card rows come from the consumption entries instead of
                // the timing row built in the else branch.
                if (appearancesettingDto.tinfo) //台号显示方式（0：房间内正常显示，1：台号独立显示）
                {
                    if (room.SourceRoomDetailsList != null)
                    {
                        // Keeps only type 0 entries, excluding the two fixed projectId values.
                        // Each kept entry becomes a row that carries the room's status.
                        room.RoomInfoDetailsDtoList = room.SourceRoomDetailsList.Where(i => i.type == 0 && i.projectId != "00000000000000000001" && i.projectId != "00000000000000000002").Select(i => new RoomInfoDetailsDto()
                        {
                            addclockoutflag = i.addclockoutflag,
                            refbillid = i.refbillid,
                            ctype = i.ctype,
                            roomstatus = room.roomstatus,
                            startDateTime = i.StartDateTime,
                            tcode = i.tcode,
                            State = i.State,
                            orderDateTime = i.OrderDateTime,
                            Min = i.Min,
                            tsflag = i.tsflag,
                            SelectRoomCardSkin = appearancesettingDto
                        }).ToObservableCollection();

                        // In this branch UpdateCharging runs for every mode, while the else branch
                        // runs it only for modes "3" and "4".
                        UpdateCharging(room, isRefreshVoice);
                    }
                }
                else
                {
                    if (!string.IsNullOrWhiteSpace(room.modetype) && (room.modetype.Equals("3") || room.modetype.Equals("4")))
                    {
                        UpdateCharging(room, isRefreshVoice);
                    }


                    // Requires pricing records and the roominfo setting. It replaces any earlier
                    // rows with a single timing row.
                    if (room.pricinglist != null && room.pricinglist.Count > 0 && appearancesettingDto.roominfo)
                    {
                        room.RoomInfoDetailsDtoList = new ObservableCollection<RoomInfoDetailsDto>();
                        RoomInfoDetailsDto roomItem = new RoomInfoDetailsDto()
                        {
                            wxopenpricingmin = room.ChargingTime / 60,
                            gdscVisibility = Visibility.Collapsed,
                            ptjfVisibility = Visibility.Visible,
                            SelectRoomCardSkin = appearancesettingDto,
                            roomname = room.name
                        };
                            // Splits seconds into hours and minutes. For example, 3725 s gives 1 h
                            // and 125 / 60 = 2 min, so the text is "1时2分".
                            int ChargingTime = room.ChargingTime;
                            int hours = ChargingTime / 3600;
                            int minutes = ChargingTime % 3600 / 60;

                            // A caller-supplied hoursminutes text replaces the computed one.
                            if (string.IsNullOrWhiteSpace(hoursminutes))
                            {
                                roomItem.roomkeeptimetime = string.Format("{0}时{1}分", hours, minutes);
                            }
                            else
                            {
                                roomItem.roomkeeptimetime = hoursminutes;
                            }

                        //如果是倒计时，显示倒计时
                        if (!string.IsNullOrWhiteSpace(room.modetype))
                        {
                            // "倒计时" is shown for mode "4" or when modetype4 is 1; otherwise
                            // pricingflag 0 shows paused and any other value shows timing.
                            if (room.modetype.Equals("4") || room.modetype4 == 1)
                            {
                                roomItem.KeeptimeText = "倒计时：";
                            }
                            else
                            {
                                roomItem.KeeptimeText = room.pricingflag == 0 ? "暂停中：" : "计时中：";
                            }
                        }
                        else
                        {
                            roomItem.KeeptimeText = room.pricingflag == 0 ? "暂停中：" : "计时中：";
                        }



                        room.RoomInfoDetailsDtoList.Add(roomItem);

                    }
                    else
                    {
                        // A positive remaining estimate produces a fixed-duration row. For
                        // example, 135 minutes shows as "2时15分".
                        if (room.WxopenpricingMinText > 0)//预估使用时长
                        {


                            room.RoomInfoDetailsDtoList = new ObservableCollection<RoomInfoDetailsDto>();
                            room.RoomInfoDetailsDtoList.Add(new RoomInfoDetailsDto()
                            {
                                WxopenpricingMinText = room.WxopenpricingMinText,
                                gdscVisibility = Visibility.Visible,
                                ptjfVisibility = Visibility.Collapsed,
                                SelectRoomCardSkin = appearancesettingDto,
                                roomkeeptimetime = string.Format("{0}时{1}分", room.WxopenpricingMinText / 60, room.WxopenpricingMinText % 60)
                            });

                        }
                        else
                        {
                            // Without pricing records or a remaining estimate, the card shows no
                            // time row.
                            room.RoomInfoDetailsDtoList.Clear();
                        }
                    }
                }


                //动态计费方式
                if (room.PricingInfo != null && room.pricinglist != null && room.pricinglist.Count > 0)
                {
                    // A failure in the fee calculation is only logged, and the room keeps its
                    // earlier RoomFeeamt and DActualPrice.
                    try
                    {
                        //获取计费费用
                        decimal chargingFees = HourlyChargeHelper.HourlyCharge(room);
                        // The fee from HourlyChargeHelper.HourlyCharge is inserted at index 0 so
                        // it appears above any rows built earlier.
                        room.RoomInfoDetailsDtoList.Insert(0, new RoomInfoDetailsDto()
                        {
                            SelectRoomCardSkin = appearancesettingDto,
                            RoomFeeamt = "计时费用：" + chargingFees.ToString("#0.00"),
                            JFVisibitity = Visibility.Visible,
                            JSVisibitity = Visibility.Collapsed
                        });
                        //房间计时费用
                        room.RoomFeeamt = chargingFees;
                        //房间消费
                        room.DActualPrice = room.RoomDetailsList.Sum(i => i.ActualPrice);
                    }
                    catch (Exception ex)
                    {
                        Log4NetService.NotesToFile("获取计时费用异常" + ex.Message);
                    }

                }
                //历史计费方式
                else
                {
                    // Without dynamic pricing there is no timing fee. A consumption sum that is
                    // zero or negative is shown as 0; for example, -5 becomes 0.
                    room.RoomFeeamt = 0;

                    //当前房间已经有商品消费，显示商品消费
                    if (room.RoomDetailsList.Sum(i => i.ActualPrice) > 0)
                    {
                        room.DActualPrice = room.RoomDetailsList.Sum(i => i.ActualPrice);
                    }
                    else
                    {
                        room.DActualPrice = 0;
                    }

                }

        }

        /// <summary>
        /// Recomputes the remaining estimate in the same way as the refresh loop, then decides
        /// whether a reminder voice should play.
        /// </summary>
        private void UpdateCharging(t_room_infoDto room, bool isRefreshVoice = false)
        {

            //计时时长
            if (room.wxopenpricingtime != null && room.wxopenpricingmin != null)
            {
                DateTime dateTime = (DateTime)(room.wxopenpricingtime);
                TimeSpan time = dateTime.AddMinutes((double)room.wxopenpricingmin) - DateTime.Now;
                int s = (int)time.TotalMinutes > 0 ? (int)time.TotalMinutes : 0;
                room.WxopenpricingMinText = s;

                // Clears the estimate under the same conditions as the refresh loop.
                if (time.TotalMinutes <= 0 &&
                    !string.IsNullOrWhiteSpace(room.modetype) &&
                    room.modetype.Equals("3") &&
                    room.pricingmodeflag == 1)
                {
                    //如果预计使用时长为0 那么就取消预计使用时长
                    room.wxopenpricingtime = null;
                    room.WxopenpricingVisibility = Visibility.Collapsed;
                    if (room.pricingflag != 1)//非计时中才显示开始开单按钮
                    {
                        room.ChargeStartVisibility = Visibility.Visible;
                        room.FixedDurationVisibility = Visibility.Visible;
                    }

                    room.IsTimerExpired = true;
                }



            }



            // ChargingTime above 0 means countdown seconds remain. Voices play only when the
            // caller sets isRefreshVoice.
            if (room.ChargingTime > 0 && isRefreshVoice)
            {

                // Unlike the refresh loop's ceiling rounding, fractions are kept: 90 s gives 1.5
                // minutes.
                decimal min = (decimal)(room.ChargingTime) / 60;

                //只有按照倒计时扣费的才播放
                if (room.PricingInfo?.modetype == 4)
                {
                    if (CommBusiness.systemParam.TimeoutReminder == "1" && min < CommBusiness.systemParam.MinutesAdvance)
                    {
                        int count;
                        // A PlayVoiceCount that is missing or unparsable falls back to playing
                        // once.
                        count = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out count) ? count : 1;

                        PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.超时语音, room.name, "", "", "", count);
                    }

                }
            }
            else if (room.modetype4 == 1 && room.wxopenpricingtime != null && isRefreshVoice)
            {
                // Reached only when isRefreshVoice is true and ChargingTime is 0 or less, or when
                // the countdown branch did not apply.
                CheckPlayReminderVoice(room);
            }
        }

        /// <summary>
        /// The caller ensures wxopenpricingtime is set; wxopenpricingmin is cast without a check.
        /// </summary>
        private static void CheckPlayReminderVoice(t_room_infoDto room)
        {
            TimeSpan time = ((DateTime)room.wxopenpricingtime).AddMinutes((double)room.wxopenpricingmin) - DateTime.Now;
            if (CommBusiness.systemParam.TimeoutReminder == "1" && time.TotalMinutes <= CommBusiness.systemParam.MinutesAdvance)
            {
                int count;
                count = int.TryParse(CommBusiness.systemParam.PlayVoiceCount, out count) ? count : 1;
                // time.Minutes is the minutes component, not the total: 1 h 5 min left gives 5. It
                // becomes negative after the end, so no voice plays then.
                if (time.Minutes >= 0)
                {
                    PlayVoice.PlayReminderVoice(PlayVoice.VoiceWavFileEnum.超时语音, room.name, "", "", "", count, time.Minutes.ToString());
                }
            }

            // Once the planned time has passed, the countdown display is hidden without touching
            // the stored times.
            if (time.TotalMinutes <= 0)
            {
                room.WxopenpricingVisibility = Visibility.Collapsed;
                room.RealTimeCountDownVisibility = Visibility.Collapsed;
            }
        }
    }
}
