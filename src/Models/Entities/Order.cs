/*
 * An order whose typed item list is the mapped navigation; the base Items reads the same list.
 */
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    public class Order : Basket
    {
        public new List<OrderItem> Items { get; set; } = new List<OrderItem>();

        protected override IEnumerable<BasketItem> GetItems() => Items;
    }
}
