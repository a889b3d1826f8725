/*
 * Binds the generic basket-items controller to offer items, handing the logger, the offer item
 * service and the item description service to the base, which holds every action.
 */
using Basket.Overview;
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OfferItemsController : BasketItemsController<OfferItemDto>
    {
        public OfferItemsController(
            ILogger<BasketItemsController<OfferItemDto>> logger,
            IBasketItemService<OfferItemDto> service,
            IBasketItemDescriptionService basketItemDescriptionService)
            : base(logger, service, basketItemDescriptionService)
        {
        }
    }
}
