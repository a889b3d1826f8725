/*
 * One description entry: a caption and value, with an optional id, type and price.
 */
namespace Basket.Overview
{
    public class BasketItemDescriptionElement
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public string Caption { get; set; }
        public string Value { get; set; }
        public decimal? Price { get; set; }
    }
}
