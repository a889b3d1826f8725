/*
 * Ties the generic basket PDF service to orders, with Order as entity and OrderDto as DTO. All six
 * dependencies go straight to BasketPdfService, which holds all the behaviour.
 */
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Types;
using DocumentCreation.ToHtml;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Wkhtmltopdf.NetCore;

namespace Basket.Services
{
    public class OrderPdfService : BasketPdfService<Order, OrderDto>
    {
        /// <summary>
        /// The logger is typed by the base class, so the container must supply
        /// ILogger&lt;BasketPdfService&lt;Order, OrderDto&gt;&gt;, not
        /// ILogger&lt;OrderPdfService&gt;.
        /// </summary>
        public OrderPdfService(BasketHtmlGenerator htmlGenerator,
            IGeneratePdf pdfGenerator,
            IOptions<BasketPdfConfiguration> configuration,
            IBasketsRepository<Order> basketsRepository,
            IMapper mapper,
            ILogger<BasketPdfService<Order, OrderDto>> logger)
            : base(htmlGenerator, pdfGenerator, configuration, basketsRepository, mapper, logger)
        {
        }
    }
}
