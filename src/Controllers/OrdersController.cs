/*
 * Binds the generic baskets controller to orders; the PDF and XLSM services arrive as concrete
 * order types, which Program registers without interfaces.
 */
using Basket.Services;
using Basket.Types;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    public class OrdersController : BasketsController<OrderDto>
    {
        public OrdersController(
            ILogger<BasketsController<OrderDto>> logger,
            IBasketService<OrderDto> basketService,
            OrderPdfService basketPdfService,
            OrderXlsmService basketXlsmService)
            : base(logger, basketService, basketPdfService, basketXlsmService)
        {
        }
    }
}
