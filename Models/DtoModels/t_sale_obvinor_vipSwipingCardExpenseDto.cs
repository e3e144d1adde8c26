/*
 * Plain row pairing a decimal Decmoney with a store name, Sid and BillCut.
 */
namespace Models.DtoModels
{
    public class t_sale_obvinor_vipSwipingCardExpenseDto
    {
        public decimal Decmoney { get; set; }

        public string StoreName { get; set; }

        public int Sid { get; set; }

        public int BillCut { get; set; }

    }
}
