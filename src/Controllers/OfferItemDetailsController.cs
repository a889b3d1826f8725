/*
 * Binds the generic item-detail controller to offer item details; the logger and service pass
 * straight to the base, so every action comes from there.
 */
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OfferItemDetailsController : BasketItemDetailsController<OfferItemDetailDto>
    {
        public OfferItemDetailsController(
            ILogger<BasketItemDetailsController<OfferItemDetailDto>> logger,
            IBasketItemDetailService<OfferItemDetailDto> service)
            : base(logger, service)
        {
        }
    }
}
