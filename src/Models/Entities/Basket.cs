using System;
using System.Collections.Generic;

namespace Basket.Models.Entities
{
    /// <summary>
    /// An offer or an order; both live in one table, so all baskets can be listed together.
    /// </summary>
    public abstract class Basket
    {
        public Guid Id { get; set; }
        public int CompanyId { get; set; }
        public string Reference { get; set; }
        public bool Submitted { get; set; }
        public string ShippingAddress { get; set; }
        public decimal DiscountPercentage { get; set; }
        public decimal TotalSumOfPositions { get; set; }
        public decimal DiscountValue { get; set; }
        public decimal TotalNetPrice { get; set; }
        public decimal TotalGrossPrice { get; set; }
        public decimal TotalVatValue { get; set; }
        public int VatPercentage { get; set; }

        /// <summary>
        /// The items of the family's own list.
        /// </summary>
        public IEnumerable<BasketItem> Items => GetItems();

        protected abstract IEnumerable<BasketItem> GetItems();
    }
}
