/*
 * Acts as a process-wide hub of static callback slots plus the payload types they carry. One part
 * of the program assigns a delegate to a property and another invokes it with the matching DTO, so
 * sender and receiver never reference each other. Every property starts out null, so invoking one
 * before it is assigned throws NullReferenceException unless the call is null-conditional.
 * Assigning with = replaces the stored handler, while += chains several handlers into one
 * multicast delegate.
 */
using Models;
using System;
using System.Collections.Generic;

namespace ComBusinessLayer.BaseBusiness
{
    public class MsgBusiness
    {
        public static Action<UpdateProjectStatusDto> UpdateProJectStatusAction { get; set; }
        public static Action<AddClockDto> AddClockAction { get; set; }
        public static Action<AddProductDto> AddProdctAction { get; set; }
        public static Action<AddServiceDto> AddServiceAction { get; set; }
        public static Action<UpdateProjectStatusDto> ReturnClockAction { get; set; }
        public static Action<UpdateProjectDto> UpdateProjectAction { get; set; }

        /// <summary>
        /// 更新房间信息
        /// </summary>
        public static Action<string> UpdateRoomInfoAction { get; set; }

        /// <summary>
        /// 更新员工信息
        /// </summary>
        public static Action<string> UpdateUserInfoAction { get; set; }

        /// <summary>
        /// 通知房间状态
        /// </summary>
        public static Action UpdateRoomAboutStatusAction { get; set; }
        /// <summary>
        /// These are parameterless counterparts of UpdateRoomInfoAction and UpdateUserInfoAction;
        /// being separate properties, a handler set on one is never called through the other.
        /// </summary>
        public static Action UpdateRoomInfo { get; set; }
        public static Action UpdateUserInfo { get; set; }
        public static Action ClearData { get; set; }
        public static Action UpdateMsgCount { get; set; }
        /// <summary>
        /// Both kitchen-print slots carry list DTOs from Models.WebApiDto rather than the types
        /// declared in this file.
        /// </summary>
        public static Action<Models.WebApiDto.SetProductListDto> KitchenPrintTickInfoAction { get; set; }
        public static Action<Models.WebApiDto.SetProjectListDto> KitchenPrintProjectTickInfoAction { get; set; }
        public static Action UpdateUserListAction { get; set; }
    }

    /// <summary>
    /// Payload type of both UpdateProJectStatusAction and ReturnClockAction; createtime and endtime
    /// bound a time span, and otherlist holds DownAddClockDto entries.
    /// </summary>
    public class UpdateProjectStatusDto
    {
        public string billid { get; set; }
        public DateTime createtime { get; set; }
        public DateTime endtime { get; set; }
        public int status { get; set; }
        public int ctype { get; set; }
        public List<Models.DtoModels.DownAddClockDto> otherlist { get; set; }
        public string tname { get; set; }
    }

    public class AddClockDto
    {
        public string billid { get; set; }
        public decimal qty { get; set; }
    }

    public class AddProductDto
    {
        public string billid { get; set; }
        public string bedid { get; set; }
        public string refid { get; set; }
        public string refname { get; set; }
        public string refjobid { get; set; }
        public string reftlid { get; set; }
        public string remark { get; set; }

        /// <summary>
        /// One AddProductDto adds several products against a single bill and bed, and each line
        /// carries its own product id and quantity.
        /// </summary>
        public List<ProductDetails> productlist { get; set; }
    }

    public class ProductDetails
    {
        public string productid { get; set; }

        public decimal qty { get; set; }
    }

    public class AddServiceDto
    {
        public string billid { get; set; }
        public string bedid { get; set; }
        public string roomid { get; set; }
        public string remark { get; set; }

        public List<ServiceDetails> servicelist { get; set; }
    }

    /// <summary>
    /// Unlike the other payloads, it derives from BaseModel, so it also carries whatever members
    /// BaseModel defines.
    /// </summary>
    public class ServiceDetails : BaseModel
    {
        public string serviceid { get; set; }
        public string content { get; set; }
        public decimal qty { get; set; }
        public string handcardid { get; set; }
        public string remark { get; set; }
        public string roomname { get; set; }
        public string bedid { get; set; }
        public string bedname { get; set; }
        public int status { get; set; }
        public string onlyid { get; set; }
        /// <summary>
        /// Nullable, so an unset operation time stays null instead of defaulting to
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? opertime { get; set; }
    }

    public class ReturnClockDto
    {
        public string billid { get; set; }
    }

    public class UpdateProjectDto
    {
        public string billid { get; set; }
        public string projectid { get; set; }
        public string projectname { get; set; }
        /// <summary>
        /// min is held as a string, unlike the decimal amt, price and qty, so any arithmetic on it
        /// needs parsing first.
        /// </summary>
        public string min { get; set; }
        public decimal amt { get; set; }
        public decimal price { get; set; }
        public decimal qty { get; set; }
    }
}
