/*
 * Offer DTO whose typed Items list also backs the base Items view.
 */
using System.Collections.Generic;

namespace Basket.Types
{
    public class OfferDto : BasketDto
    {
        public new List<OfferItemDto> Items { get; set; } = new List<OfferItemDto>();

        protected override IEnumerable<BasketItemDto> GetItems() => Items;
    }
}
