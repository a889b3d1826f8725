/*
 * Base for offer and order discounts: a value of one condition type with a description, tied to
 * its item by BasketItemId.
 */
namespace Basket.Models.Entities
{
    public abstract class BasketDiscount
    {
        public int Id { get; set; }
        public int BasketItemId { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public ConditionTypesEnum ConditionType { get; set; }
    }
}
