/*
 * Serializable record of one operator login, with operator id, code and name, the login time and
 * the duty flag and amount. It derives from NotificationObject, yet every property here is a plain
 * auto-property that raises no change notification.
 */
using System;
namespace Models.DtoModels
{
    [Serializable]
    public class t_sale_loginDto : NotificationObject
    {
        /// <summary>
        /// FlowID
        /// </summary>
        public int id { get; set; }

        #region Service
        public int spid { get; set; }

        public int sid { get; set; }

        public string operid { get; set; }

        public string opercode { get; set; }

        public string opername { get; set; }

        public DateTime logintime { get; set; }

        public int dutyflag { get; set; }

        public decimal dutyamt { get; set; }


        #endregion
    }
}
