/*
 * Ties the generic basket PDF service to offers, with Offer as entity and OfferDto as DTO. All six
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
    public class OfferPdfService : BasketPdfService<Offer, OfferDto>
    {
        /// <summary>
        /// The logger is typed by the base class, so the container must supply
        /// ILogger&lt;BasketPdfService&lt;Offer, OfferDto&gt;&gt;, not
        /// ILogger&lt;OfferPdfService&gt;.
        /// </summary>
        public OfferPdfService(BasketHtmlGenerator htmlGenerator,
            IGeneratePdf pdfGenerator,
            IOptions<BasketPdfConfiguration> configuration,
            IBasketsRepository<Offer> basketsRepository,
            IMapper mapper,
            ILogger<BasketPdfService<Offer, OfferDto>> logger)
            : base(htmlGenerator, pdfGenerator, configuration, basketsRepository, mapper, logger)
        {
        }
    }
}
