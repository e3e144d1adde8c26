/*
 * Declares a payment contract: pay, precreate, query, cancel and refund calls keyed by sn and
 * client_sn strings, each returning a PaymentResult. Helpers report the active
 * EnumPaymentPlatForm, map pay way strings and produce a new client serial number. Amounts are
 * passed as strings throughout.
 */
using ComBusinessLayer.Model;
using Models.DtoModels;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IWebApiBusiness
{
    public interface IPaymentBusiness
    {
        /// <summary>
        /// detailList defaults to null, so callers without room details can omit it.
        /// </summary>
        PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, string subject, string payway, ObservableCollection<RoomDetailsDto> detailList = null);

        PaymentResult Query(string sn, string client_sn);


        /// <summary>
        /// 微慧康：同 Query，前面多一个 CheckType（通知单类型）
        /// </summary>
        PaymentResult VHKQuery(int CheckType, string sn, string client_sn);

        /// <summary>
        /// 微慧康：同 Cancel，前面多一个 CheckType
        /// </summary>
        PaymentResult VHKCancel(int CheckType, string sn, string client_sn);


        PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway);

        //退款
        PaymentResult Refund(string sn, string client_sn, string refund_amount, string paycode, string original_total_fee);

        //退款结果查询
        PaymentResult RefundQuery(string sn, string client_sn, PaymentResult queryResult);

        /// <summary>
        /// Uses the same sn and client_sn pair as Query, so a queried payment can be cancelled with
        /// those values.
        /// </summary>
        PaymentResult Cancel(string sn, string client_sn);

        EnumPaymentPlatForm GetEnumPaymentPlatForm();

        string CheckPayWay(string PayNum);

        string ConvertPayWay(string payway);

        PaymentResult PrecreateByCode(string client_sn, string total_amount, string subject, string PayCode);

        string GetClientSNNew();
    }
}
