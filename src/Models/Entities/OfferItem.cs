/*
 * Offer-family item: the typed detail and discount lists, hiding the base ones with new, are the
 * navigations EF maps, and the overrides hand them to the base's read-only views.
 */
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    public class OfferItem : BasketItem
    {
        public new List<OfferItemDetail> Details { get; set; } = new List<OfferItemDetail>();
        public new List<OfferDiscount> Discounts { get; set; } = new List<OfferDiscount>();

        protected override IEnumerable<BasketItemDetail> GetDetails() => Details;
        protected override IEnumerable<BasketDiscount> GetDiscounts() => Discounts;
    }
}
