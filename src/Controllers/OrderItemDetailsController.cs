/*
 * Binds the generic item-detail controller to order item details; the logger and service pass
 * straight to the base, so every action comes from there.
 */
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OrderItemDetailsController : BasketItemDetailsController<OrderItemDetailDto>
    {
        public OrderItemDetailsController(
            ILogger<BasketItemDetailsController<OrderItemDetailDto>> logger,
            IBasketItemDetailService<OrderItemDetailDto> service)
            : base(logger, service)
        {
        }
    }
}
