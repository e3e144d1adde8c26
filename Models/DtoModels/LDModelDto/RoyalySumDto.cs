/*
 * A plain summary row with a name, a count, a commission amount and a selecttype value.
 */
namespace Models.DtoModels.LDModelDto
{
    public class RoyalySumDto
    {
        public string name { get;set; }
        public decimal count { get;set; }
        public decimal commission { get; set; }
        public int selecttype { get; set; }
    }
}
