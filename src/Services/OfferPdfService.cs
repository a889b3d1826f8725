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
        public OfferPdfService(BasketHtmlGenerator orderHtmlGenerator,
            IGeneratePdf pdfGenerator,
            IOptions<BasketPdfConfiguration> configuration,
            IBasketsRepository<Offer> ordersRepository,
            IMapper mapper,
            ILogger<BasketPdfService<Offer, OfferDto>> logger)
            : base(orderHtmlGenerator, pdfGenerator, configuration, ordersRepository, mapper, logger)
        {
        }
    }
}
