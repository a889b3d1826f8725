/*
 * A key/value detail of a basket item; Price is nullable.
 */
namespace Basket.Types
{
    public class BasketItemDetailDto
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public decimal? Price { get; set; }
    }
}
