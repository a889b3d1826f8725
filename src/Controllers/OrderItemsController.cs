/*
 * Binds the generic basket-items controller to order items, handing the logger, the order item
 * service and the item description service to the base, which holds every action.
 */
using Basket.Overview;
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OrderItemsController : BasketItemsController<OrderItemDto>
    {
        public OrderItemsController(
            ILogger<BasketItemsController<OrderItemDto>> logger,
            IBasketItemService<OrderItemDto> service,
            IBasketItemDescriptionService basketItemDescriptionService)
            : base(logger, service, basketItemDescriptionService)
        {
        }
    }
}
