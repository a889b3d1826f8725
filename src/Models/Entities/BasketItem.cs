/*
 * Base for offer and order items: the product, name, configuration, quantity, currency and three
 * prices, tied to a basket by BasketId and given an Index. Details and Discounts expose the
 * subclass's typed lists through the abstract getters, so shared code can read them without
 * knowing the family.
 */
using System;
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    public abstract class BasketItem
    {
        public int Id { get; set; }
        public Guid BasketId { get; set; }
        public int Index { get; set; }
        public string ProductType { get; set; }
        public string Name { get; set; }
        public string Configuration { get; set; }
        public int Quantity { get; set; }
        public string Currency { get; set; }
        public decimal BasicPrice { get; set; }
        public decimal NetPrice { get; set; }
        public decimal DiscountedNetPrice { get; set; }

        /// <summary>
        /// The details and discounts of the family's own lists.
        /// </summary>
        public IEnumerable<BasketItemDetail> Details => GetDetails();
        public IEnumerable<BasketDiscount> Discounts => GetDiscounts();

        protected abstract IEnumerable<BasketItemDetail> GetDetails();
        protected abstract IEnumerable<BasketDiscount> GetDiscounts();
    }
}
