/*
 * Shared shape of offer and order item DTOs: prices, discounts and a Details view that each
 * subclass supplies through GetDetails. Unlike BasketDto.Items, no copy is made, so Details
 * returns the subclass's list object itself.
 */
using System;
using System.Collections.Generic;

namespace Basket.Types
{
    public abstract class BasketItemDto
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
        /// Starts as an empty list, so a new DTO reads as having no discounts rather than null.
        /// </summary>
        public List<BasketDiscountDto> Discounts { get; set; } = new List<BasketDiscountDto>();

        /// <summary>
        /// The family's own detail list.
        /// </summary>
        public IEnumerable<BasketItemDetailDto> Details => GetDetails();

        protected abstract IEnumerable<BasketItemDetailDto> GetDetails();
    }
}
