using Newtonsoft.Json;
namespace Models.DtoModels
{
    /// <summary>
    /// Pricing figures: a per-minute rate, an hourly rate and a duration fee.
    /// </summary>
    public class GetPricingDto
    {
        /// <summary>
        /// 分钟费
        /// </summary>
        public decimal mm { get; set; }
        /// <summary>
        /// 小时费
        /// </summary>
        public decimal hour { get; set; }
        /// <summary>
        /// 时长费
        /// </summary>
        public decimal roomfeeamt { get; set; }
    }
}
