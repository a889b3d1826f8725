/*
 * One cart line: a part name and integer quantity, with price, value, unit and variants all kept
 * as strings.
 */
namespace Basket.Models.OpenCatalog
{
    public class CartItem
    {
        public string PartName { get; set; }
        public int Quantity { get; set; }
        public string Price { get; set; }
        public string Value { get; set; }
        public string Unit { get; set; }
        public string Variants { get; set; }
    }
}
