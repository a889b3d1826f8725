/*
 * Order DTO whose typed Items list also backs the base Items view.
 */
using System.Collections.Generic;

namespace Basket.Types
{
    public class OrderDto : BasketDto
    {
        public new List<OrderItemDto> Items { get; set; } = new List<OrderItemDto>();

        protected override IEnumerable<BasketItemDto> GetItems() => Items;
    }
}
