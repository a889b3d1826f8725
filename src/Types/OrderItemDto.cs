/*
 * Order item DTO whose typed Details list is the one the base Details property returns.
 */
using System.Collections.Generic;

namespace Basket.Types
{
    public class OrderItemDto : BasketItemDto
    {
        public new List<OrderItemDetailDto> Details { get; set; } = new List<OrderItemDetailDto>();

        protected override IEnumerable<BasketItemDetailDto> GetDetails() => Details;
    }
}
