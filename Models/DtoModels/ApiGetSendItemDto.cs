/*
 * Pairs a project id with a decimal quantity; both are plain auto-properties with no validation.
 */
namespace Models.DtoModels
{
    public class ApiGetSendItemDto
    {
        /// <summary>
        /// 赠送项目id
        /// </summary>
        public string projectid
        {
            get;
            set;
        }

       /// <summary>
       /// 用量
       /// </summary>
        public decimal qty
        {
            get;
            set;
        }
    }
}
