namespace Basket.Types
{
    /// <summary>
    /// A discount of an item; Type is the name of its condition type.
    /// </summary>
    public class BasketDiscountDto
    {
        public int Id { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
    }
}
