using ComBusinessLayer.Model;
using Models.DtoModels;
using System.Collections.ObjectModel;

namespace ComBusinessLayer.IWebApiBusiness
{
    /// <summary>
    /// Card and QR payment calls. Amounts are strings throughout, and results come back as
    /// PaymentResult.
    /// </summary>
    public interface IPaymentBusiness
    {
        PaymentResult Pay(string client_sn, string total_amount, string dynamic_id, string subject, string payway, ObservableCollection<RoomDetailsDto> detailList = null);

        PaymentResult Query(string sn, string client_sn);


        /// <summary>
        /// 微慧康
        /// </summary>
        /// <param name="CheckType">通知单类型</param>
        /// <param name="client_sn"></param>
        /// <param name="total_amount"></param>
        /// <param name="dynamic_id"></param>
        /// <param name="subject"></param>
        /// <param name="payway"></param>
        /// <returns></returns>
        PaymentResult VHKPay(int CheckType, string client_sn, string total_amount, string dynamic_id, string subject, string payway);

        /// <summary>
        /// Same as Query but prefixed with CheckType, as in VHKPay.
        /// </summary>
        PaymentResult VHKQuery(int CheckType, string sn, string client_sn);

        /// <summary>
        /// Takes the CheckType used by the other VHK calls.
        /// </summary>
        PaymentResult VHKCancel(int CheckType, string sn, string client_sn);


        /// <summary>
        /// Unlike Pay, it takes no dynamic_id. PrecreateByCode takes a PayCode in place of payway.
        /// </summary>
        PaymentResult Precreate(string client_sn, string total_amount, string subject, string payway);

        //退款
        PaymentResult Refund(string sn, string client_sn, string refund_amount, string paycode, string original_total_fee);

        //退款结果查询
        PaymentResult RefundQuery(string sn, string client_sn, PaymentResult queryResult);

        PaymentResult Cancel(string sn, string client_sn);

        /// <summary>
        /// EnumPaymentPlatForm.Nothing is 0, which is also the enum's default value.
        /// </summary>
        EnumPaymentPlatForm GetEnumPaymentPlatForm();

        string CheckPayWay(string PayNum);

        string ConvertPayWay(string payway);

        PaymentResult PrecreateByCode(string client_sn, string total_amount, string subject, string PayCode);

        /// <summary>
        /// Takes no input; the generated value comes from the implementation.
        /// </summary>
        string GetClientSNNew();
    }
}
