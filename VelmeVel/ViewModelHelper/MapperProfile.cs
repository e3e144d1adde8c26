/*
 * Sets up AutoMapper's global static mapping configuration in a single call. Most entries pair a
 * database entity with its Dto in both directions and copy properties by matching names. The web
 * API section instead maps payloads one way into the row and list models the views bind to. Those
 * rules rename fields, compute price and discount columns, and build room and hand-card switch
 * lists using WPF Visibility values. InitMapperConfig has to run before any static Mapper.Map call
 * that relies on these maps, because the static Mapper only knows the maps registered here.
 */
#region using

using AutoMapper;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using System;
using System.Linq;
using System.Windows;
using VelmeVel.ViewModel.TechnicianManageFolder;
using ComBusinessLayer.BaseBusiness;

#endregion

namespace VelmeVel.ViewModelHelper
{
    /// <summary>
    /// 自动映射模型
    /// </summary>
    public class MapperProfile : Profile
    {
        /// <summary>
        /// 初始化对象映射
        /// </summary>
        public static void InitMapperConfig()
        {

            // Every map is registered inside this one Initialize lambda, so a new map must be
            // added here rather than in a separate Initialize call.
            Mapper.Initialize(cfg =>
            {
                // Each plain CreateMap pair copies only properties whose names match on both
                // sides, and a pair is needed for each direction that code maps.
                cfg.CreateMap<t_room_info, t_room_infoDto>();
                cfg.CreateMap<t_room_infoDto, t_room_info>();

                cfg.CreateMap<t_bi_product, t_bi_productDto>();
                cfg.CreateMap<t_bi_productDto, t_bi_product>();

                cfg.CreateMap<t_bi_type, t_bi_typeDto>();
                cfg.CreateMap<t_bi_typeDto, t_bi_type>();

                cfg.CreateMap<t_service_info, t_service_infoDto>();
                cfg.CreateMap<t_service_infoDto, t_service_info>();

                cfg.CreateMap<t_bi_leavetype, t_bi_leavetypeDto>();
                cfg.CreateMap<t_bi_leavetypeDto, t_bi_leavetype>();

                cfg.CreateMap<t_shift, t_shiftDto>();
                cfg.CreateMap<t_shiftDto, t_shift>();

                cfg.CreateMap<t_user_scheduling, t_user_schedulingDto>();
                cfg.CreateMap<t_user_schedulingDto, t_user_scheduling>();

                cfg.CreateMap<sys_job, sys_jobDto>();
                cfg.CreateMap<sys_jobDto, sys_job>();

                cfg.CreateMap<t_bi_project_type, t_bi_project_typeDto>();
                cfg.CreateMap<t_bi_project_typeDto, t_bi_project_type>();

                // The entity's lprice and lmin feed the Dto's Price and Min. The reverse map just
                // below has no matching rule, so on the way back only same-named properties are
                // copied.
                cfg.CreateMap<t_project_info, t_project_infoDto>()
                    .ForMember(dest => dest.Price, opt => opt.MapFrom(src => src.lprice))
                    .ForMember(dest => dest.Min, opt => opt.MapFrom(src => src.lmin));
                cfg.CreateMap<t_project_infoDto, t_project_info>();

                cfg.CreateMap<t_technician_info, t_technician_infoDto>();
                cfg.CreateMap<t_technician_infoDto, t_technician_info>();

                cfg.CreateMap<t_technician_level, t_technician_levelDto>();
                cfg.CreateMap<t_technician_levelDto, t_technician_level>();

                cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
                cfg.CreateMap<t_bi_paywayDto, t_bi_payway>();

                cfg.CreateMap<t_sale_handcard, t_sale_handcardDto>();
                cfg.CreateMap<t_sale_handcardDto, t_sale_handcard>();

                cfg.CreateMap<t_sale_master, t_sale_masterDto>();
                cfg.CreateMap<t_sale_masterDto, t_sale_master>();

                cfg.CreateMap<t_sale_payway, t_sale_paywayDto>();
                cfg.CreateMap<t_sale_paywayDto, t_sale_payway>();

                cfg.CreateMap<t_sale_product, t_sale_productDto>();
                cfg.CreateMap<t_sale_productDto, t_sale_product>();

                cfg.CreateMap<t_sale_project, t_sale_projectDto>();
                cfg.CreateMap<t_sale_projectDto, t_sale_project>();

                cfg.CreateMap<t_sale_room, t_sale_roomDto>();
                cfg.CreateMap<t_sale_roomDto, t_sale_room>();

                cfg.CreateMap<t_room_bed, t_room_bedDto>();
                cfg.CreateMap<t_room_bedDto, t_room_bed>();

                cfg.CreateMap<t_discount_master, t_discount_masterDto>();
                cfg.CreateMap<t_discount_masterDto, t_discount_master>();

                cfg.CreateMap<t_discount_detail_product, t_discount_detail_productDto>();
                cfg.CreateMap<t_discount_detail_productDto, t_discount_detail_product>();

                cfg.CreateMap<t_discount_detail_project, t_discount_detail_projectDto>();
                cfg.CreateMap<t_discount_detail_projectDto, t_discount_detail_project>();

                // A user record is mapped into the technician Dto shape by name matching alone, so
                // only properties both types share are filled.
                cfg.CreateMap<sys_user, t_technician_infoDto>();
                cfg.CreateMap<t_technician_infoDto, sys_user>();

                cfg.CreateMap<t_sale_service, t_sale_serviceDto>();
                cfg.CreateMap<t_sale_serviceDto, t_sale_service>();

                // Only the Dto-to-entity direction is registered for VIP info, so mapping a
                // t_vip_info into its Dto has no map here.
                cfg.CreateMap<t_vip_infoDto, t_vip_info>();

                // The room row's tid becomes the order's userid. The reverse map below has no such
                // rule.
                cfg.CreateMap<RoomDetailsDto, t_technician_orderDto>()
                    .ForMember(dest => dest.userid, opt => opt.MapFrom(src => src.tid));
                cfg.CreateMap<t_technician_orderDto, RoomDetailsDto>();

                // Same tid-to-userid rename as above, but this one targets the order entity
                // directly rather than its Dto.
                cfg.CreateMap<RoomDetailsDto, t_technician_order>()
                    .ForMember(dest => dest.userid, opt => opt.MapFrom(src => src.tid));
                cfg.CreateMap<t_technician_order, RoomDetailsDto>();

                cfg.CreateMap<t_technician_order, t_technician_orderDto>();
                cfg.CreateMap<t_technician_orderDto, t_technician_order>();

                cfg.CreateMap<t_sort_technician, t_sort_technicianDto>();
                cfg.CreateMap<t_sort_technicianDto, t_sort_technician>();

                // The service detail's qty becomes purchaseqty on the Dto. The reverse map has no
                // rename, so qty is not filled back from purchaseqty.
                cfg.CreateMap<ServiceDetails, t_service_infoDto>()
                    .ForMember(dest => dest.purchaseqty, opt => opt.MapFrom(src => src.qty));

                cfg.CreateMap<t_service_infoDto, ServiceDetails>();

                // Only the entity-to-Dto direction is registered for room order services.
                cfg.CreateMap<t_room_order_service, t_room_order_serviceDto>();

                cfg.CreateMap<t_sale_obvinor, t_sale_obvinorDto>();
                cfg.CreateMap<t_sale_obvinorDto, t_sale_obvinor>();

                cfg.CreateMap<t_sale_obvinor_detail, t_sale_obvinor_detailDto>();
                cfg.CreateMap<t_sale_obvinor_detailDto, t_sale_obvinor_detail>();

                // Only the entity-to-Dto direction is registered for sale logins.
                cfg.CreateMap<t_sale_login, t_sale_loginDto>();

                cfg.CreateMap<t_bi_handcard_typeDto, t_bi_handcard_type>();
                cfg.CreateMap<t_bi_handcard_type, t_bi_handcard_typeDto>();

                cfg.CreateMap<t_handcard_info, t_handcard_infoDto>();
                cfg.CreateMap<t_handcard_infoDto, t_handcard_info>();

                cfg.CreateMap<t_project_product, t_project_productDto>();
                cfg.CreateMap<t_project_productDto, t_project_product>();

                #region 网络API转换数据交换模型


                // A product line from the API becomes a room detail row. For example, with
                // sellprice 50, qty 2 and memoaddprice 10, OriginalPrice is 50*2+10 = 110. When
                // paytype is 1 the row counts as given, and DiscountPrice is price*qty. Otherwise,
                // with discount 80 and amt 80, DiscountPrice is 50*2-80 = 20. With discount 100 it
                // is 0. PsText takes one text when status is 0 and the other for any other status.
                cfg.CreateMap<RoomProductDto, RoomDetailsDto>()
                    .ForMember(dest => dest.IsGiving, opt => opt.MapFrom(src => src.paytype == 1 ? true : false))
                    .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.qty))
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.productname))
                    .ForMember(dest => dest.OrderDateTime, opt => opt.MapFrom(src => src.createtime))
                    .ForMember(dest => dest.OriginalPrice, opt => opt.MapFrom(src => src.sellprice * src.qty + src.memoaddprice))
                    .ForMember(dest => dest.SellPrice, opt => opt.MapFrom(src => src.sellprice))
                    .ForMember(dest => dest.Price, opt => opt.MapFrom(src => src.price))
                    .ForMember(dest => dest.Discount, opt => opt.MapFrom(src => src.discount))
                    .ForMember(dest => dest.DiscountPrice, opt => opt.MapFrom(src => src.paytype == 1 ? src.price * src.qty : src.discount != 100 ? src.sellprice * src.qty - src.amt : 0))
                    .ForMember(dest => dest.PsText, opt => opt.MapFrom(src => src.status == 0 ? "配送" : "取消配送"))
                    .ForMember(dest => dest.State, opt => opt.MapFrom(src => src.status))
                    .ForMember(dest => dest.ActualPrice, opt => opt.MapFrom(src => src.amt))
                    .ForMember(dest => dest.producttypeid, opt => opt.MapFrom(src => src.typeid));
                // Reverse product map by name matching only, so none of the computed columns above
                // are turned back into API fields.
                cfg.CreateMap<RoomDetailsDto, RoomProductDto>();

                // A project line from the API becomes a room detail row, pricing from rprice. When
                // paytype is 1, DiscountPrice is rprice*qty. Otherwise, for example rprice 100,
                // qty 1, discount 90 and amt 90 give 100-90 = 10, and discount 100 gives 0.
                // OriginalPrice has no memo surcharge. POSpcusercodeShow is read from CommBusiness
                // when each row is mapped, so every row gets the current value of that static
                // rather than anything from the payload.
                cfg.CreateMap<RoomProjectDto, RoomDetailsDto>()
                    .ForMember(dest => dest.POSpcusercodeShow, opt => opt.MapFrom(src => CommBusiness.POSpcusercodeShow))
                    .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.qty))
                    .ForMember(dest => dest.OrderDateTime, opt => opt.MapFrom(src => src.createtime))
                    .ForMember(dest => dest.Technician, opt => opt.MapFrom(src => src.tname))
                    .ForMember(dest => dest.SellPrice, opt => opt.MapFrom(src => src.rprice))
                    .ForMember(dest => dest.Discount, opt => opt.MapFrom(src => src.discount))
                    .ForMember(dest => dest.Min, opt => opt.MapFrom(src => src.min))
                    .ForMember(dest => dest.Price, opt => opt.MapFrom(src => src.price))
                    .ForMember(dest => dest.giftids, opt => opt.MapFrom(src => src.productonlyid))
                    .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.projectname))
                    .ForMember(dest => dest.StartDateTime, opt => opt.MapFrom(src => src.starttime))
                    .ForMember(dest => dest.State, opt => opt.MapFrom(src => src.status))
                    .ForMember(dest => dest.EndDateTime, opt => opt.MapFrom(src => src.endtime))
                    .ForMember(dest => dest.IsGiving, opt => opt.MapFrom(src => src.paytype == 1 ? true : false))
                    .ForMember(dest => dest.PsText, opt => opt.MapFrom(src => src.status == 0 ? "配送" : "取消配送"))
                    .ForMember(dest => dest.DiscountPrice, opt => opt.MapFrom(src => src.paytype == 1 ? src.rprice * src.qty : src.discount != 100 ? src.rprice * src.qty - src.amt : 0))
                    .ForMember(dest => dest.OriginalPrice, opt => opt.MapFrom(src => src.rprice * src.qty))
                    .ForMember(dest => dest.ActualPrice, opt => opt.MapFrom(src => src.amt));
                // Reverse project map by name matching only.
                cfg.CreateMap<RoomDetailsDto, RoomProjectDto>();

                // A null roomlist gives a null roomidlist. Otherwise each listed room becomes an
                // AlRoomDto, Collapsed if it is the source's own room and Visible if not. For
                // example, roomid 3 with list [3, 5] hides 3 and shows 5. qty becomes guestqty and
                // opentime becomes OpenRoomDateTime.
                cfg.CreateMap<GetRoomListDto, t_room_infoDto>()
                    .ForMember(dest => dest.OpenRoomDateTime, opt => opt.MapFrom(src => src.opentime))
                                .ForMember(dest => dest.roomidlist, opt => opt.MapFrom(src => src.roomlist == null ? null : src.roomlist.Select(i => new AlRoomDto { roomid = i.roomid, roomname = i.roomname, visibility = src.roomid == i.roomid ? Visibility.Collapsed : Visibility.Visible })))
                    .ForMember(dest => dest.guestqty, opt => opt.MapFrom(src => src.qty));
                // Reverse room map by name matching only, so roomidlist and the renamed fields are
                // not carried back.
                cfg.CreateMap<t_room_infoDto, GetRoomListDto>();

                // Same pattern for hand cards. A null handcardlist gives a null handCardList,
                // otherwise the card whose handcardid equals the source's own is Collapsed and the
                // rest are Visible. handcardtypename becomes typename.
                cfg.CreateMap<GetHandCardListDto, t_handcard_infoDto>()
                    .ForMember(dest => dest.OpenRoomDateTime, opt => opt.MapFrom(src => src.opentime))
                    .ForMember(dest => dest.handcardList, opt => opt.MapFrom(src => src.handcardlist == null ? null : src.handcardlist.Select(i => new AlHandCardDto { handcardid = i.handcardid, handcardno = i.handcardno, visibility = src.handcardid == i.handcardid ? Visibility.Collapsed : Visibility.Visible })))
                    .ForMember(dest => dest.typename, opt => opt.MapFrom(src => src.handcardtypename));
                // Reverse hand-card map by name matching only.
                cfg.CreateMap<t_handcard_infoDto, GetHandCardListDto>();

                // servicetype and ctype are renamed explicitly in both directions, so the pair
                // round-trips that field.
                cfg.CreateMap<TechnicianListDetailDto, UserInfoDto>()
                    .ForMember(dest => dest.ctype, opt => opt.MapFrom(src => src.servicetype));
                cfg.CreateMap<UserInfoDto, TechnicianListDetailDto>()
                    .ForMember(dest => dest.servicetype, opt => opt.MapFrom(src => src.ctype));

                // A job group from the API becomes a technician panel. upwork and downwork feed
                // InWorkMans and NotInWorkMans, jobid and jobname feed typeid and TypeName, and
                // list is mapped into ActTechnicianList.
                cfg.CreateMap<UserJobDto, TShowTechnician>()
                    .ForMember(dest => dest.InWorkMans, opt => opt.MapFrom(src => src.upwork))
                    .ForMember(dest => dest.NotInWorkMans, opt => opt.MapFrom(src => src.downwork))
                    .ForMember(dest => dest.typeid, opt => opt.MapFrom(src=>src.jobid))
                    .ForMember(dest => dest.TypeName, opt => opt.MapFrom(src => src.jobname))
                    .ForMember(dest => dest.ActTechnicianList,
                        opt => opt.MapFrom(src => src.list)
                      );
                // The reverse panel map has no renames, so only same-named properties flow back.
                cfg.CreateMap<TShowTechnician, UserJobDto>();

                cfg.CreateMap<t_appearancesettingDto, t_appearancesetting>();
                cfg.CreateMap<t_appearancesetting, t_appearancesettingDto>();

                cfg.CreateMap<t_bi_print_info, t_bi_print_infoDto>();
                cfg.CreateMap<t_bi_print_infoDto, t_bi_print_info>();

                cfg.CreateMap<t_bi_memodata, t_bi_memodataDto>();
                cfg.CreateMap<t_bi_memodataDto, t_bi_memodata>();

                cfg.CreateMap<t_bi_product_memodata, t_bi_product_memodataDto>();
                cfg.CreateMap<t_bi_product_memodataDto, t_bi_product_memodata>();

                cfg.CreateMap<t_room_timingreminder, t_room_timingreminderDto>();
                cfg.CreateMap<t_room_timingreminderDto, t_room_timingreminder>();

                cfg.CreateMap<t_vip_type_premint, t_vip_type_premintDto>();
                cfg.CreateMap<t_vip_type_premintDto, t_vip_type_premint>();

                // Product settings and room product lines map both ways by name matching.
                cfg.CreateMap<SetProductInfoDto, RoomProductDto>();
                cfg.CreateMap<RoomProductDto, SetProductInfoDto>();

                // Project settings and room project lines map both ways by name matching.
                cfg.CreateMap<SetProjectInfo, RoomProjectDto>();
                cfg.CreateMap<RoomProjectDto, SetProjectInfo>();

                #endregion
            });
        }
    }
}
