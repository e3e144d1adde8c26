/*
 * Adds a decimal qty and a free-text remark to every field inherited from t_kc_modify_masterDto.
 */
namespace Models.DtoModels
{
    public class StockInOutDetailDto : t_kc_modify_masterDto
    {
        #region Properties

        public decimal qty { get; set; }

        public string remark { get; set; }

        #endregion Properties
    }
}
