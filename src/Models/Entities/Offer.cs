/*
 * An offer whose typed item list is the mapped navigation; the base Items reads the same list.
 */
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    public class Offer : Basket
    {
        public new List<OfferItem> Items { get; set; } = new List<OfferItem>();

        protected override IEnumerable<BasketItem> GetItems() => Items;
    }
}
