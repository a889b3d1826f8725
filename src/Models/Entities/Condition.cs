namespace Basket.Models.Entities
{
    /// <summary>
    /// A discount that a company gets on the items whose product type is the DiscountTag; step
    /// discounts apply from Threshold pieces on. Rows come from outside.
    /// </summary>
    public class Condition
    {
        public int CompanyId { get; set; }
        public string DiscountTag { get; set; }
        public ConditionTypesEnum ConditionType { get; set; }
        public int Threshold { get; set; }
        public decimal Value { get; set; }
    }
}
