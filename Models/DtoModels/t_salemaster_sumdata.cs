/*
 * Serializable set of seven decimal sale totals with no behaviour; SumModel holds the same amounts
 * under ttl-prefixed names for binding.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_salemaster_sumdata
    {
        public decimal discountamt { get; set; }

        public decimal changeamt { get; set; }

        public decimal retailamt { get; set; }

        public decimal roundamt { get; set; }

        public decimal amt { get; set; }

        public decimal payment { get; set; }

        public decimal preferentialamt { get; set; }

    }
}
