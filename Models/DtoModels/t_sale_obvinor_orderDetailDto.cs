/*
 * Plain row with a name, a decimal quantity and amount, and an integer type code.
 */
namespace Models.DtoModels
{
    public class t_sale_obvinor_orderDetailDto
    {
        public string name { get; set; }

        public decimal qty { get; set; }

        public decimal amt { get; set; }

        public int type { get; set; }

    }
}
