/*
 * Base for item details: a key and value with an optional price, shared by offer and order
 * details.
 */
namespace Basket.Models.Entities
{
    public abstract class BasketItemDetail
    {
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
        public decimal? Price { get; set; }
    }
}
