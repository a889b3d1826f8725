/*
 * Order-family item: the typed detail and discount lists, hiding the base ones with new, are the
 * navigations EF maps, and the overrides hand them to the base's read-only views.
 */
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    public class OrderItem : BasketItem
    {
        public new List<OrderItemDetail> Details { get; set; } = new List<OrderItemDetail>();
        public new List<OrderDiscount> Discounts { get; set; } = new List<OrderDiscount>();

        protected override IEnumerable<BasketItemDetail> GetDetails() => Details;
        protected override IEnumerable<BasketDiscount> GetDiscounts() => Discounts;
    }
}
