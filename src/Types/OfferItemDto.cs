/*
 * Offer item DTO whose typed Details list is the one the base Details property returns.
 */
using System.Collections.Generic;

namespace Basket.Types
{
    public class OfferItemDto : BasketItemDto
    {
        public new List<OfferItemDetailDto> Details { get; set; } = new List<OfferItemDetailDto>();

        protected override IEnumerable<BasketItemDetailDto> GetDetails() => Details;
    }
}
