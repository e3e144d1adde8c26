/*
 * Pairs a total count with its sumdata block of sale totals.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class t_salemasterdata
    {
        public int total { get; set; }
        public t_salemaster_sumdata sumdata { get; set; }
    }
}
