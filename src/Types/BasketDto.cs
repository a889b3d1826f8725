/*
 * Shared shape of offer and order DTOs: header fields and totals, plus an Items view that each
 * subclass fills from its own typed list through GetItems. Items builds a new list on every read.
 * Changing an item through it reaches the subclass's item, but adding or removing does not. A null
 * from GetItems gives null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Basket.Types
{
    public abstract class BasketDto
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
        public DateTime Date { get; set; }

        /// <summary>
        /// The very items of the family's own list.
        /// </summary>
        public ICollection<BasketItemDto> Items => GetItems()?.ToList();

        /// <summary>
        /// OfferDto and OrderDto return their own Items list here.
        /// </summary>
        protected abstract IEnumerable<BasketItemDto> GetItems();
    }
}
