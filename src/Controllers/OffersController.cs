/*
 * Binds the generic baskets controller to offers; the PDF and XLSM services arrive as concrete
 * offer types, which Program registers without interfaces.
 */
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OffersController : BasketsController<OfferDto>
    {
        public OffersController(
            ILogger<BasketsController<OfferDto>> logger,
            IBasketService<OfferDto> basketService,
            OfferPdfService basketPdfService,
            OfferXlsmService basketXlsmService)
            : base(logger, basketService, basketPdfService, basketXlsmService)
        {
        }
    }
}
