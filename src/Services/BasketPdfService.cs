/*
 * Produces a PDF document for a basket. It loads the basket, validates it, lets subclasses enrich
 * it through `AddExtras`, and maps it to `TDto` stamped with the current time. It then builds a
 * page model in the selected language and renders a Razor view chosen by the basket's type name
 * into bytes. The returned file name combines the current date with the configured suffix.
 */
using System;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Exceptions;
using Basket.Models.Entities;
using Basket.Types;
using DocumentCreation.Dto;
using DocumentCreation.ToHtml;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Wkhtmltopdf.NetCore;

namespace Basket.Services
{
    public abstract class BasketPdfService<TBasket, TDto> : IBasketPdfService
        where TBasket : Models.Entities.Basket where TDto : BasketDto
    {
        protected readonly BasketHtmlGenerator HtmlGenerator;
        protected readonly IGeneratePdf PdfGenerator;
        protected readonly IOptions<BasketPdfConfiguration> Configuration;
        protected readonly IBasketsRepository<TBasket> BasketsRepository;
        protected readonly IMapper Mapper;
        protected readonly ILogger<BasketPdfService<TBasket, TDto>> Logger;

        protected BasketPdfService(BasketHtmlGenerator htmlGenerator,
            IGeneratePdf pdfGenerator,
            IOptions<BasketPdfConfiguration> configuration,
            IBasketsRepository<TBasket> basketsRepository,
            IMapper mapper,
            ILogger<BasketPdfService<TBasket, TDto>> logger)
        {
            HtmlGenerator = htmlGenerator;
            PdfGenerator = pdfGenerator;
            Configuration = configuration;
            BasketsRepository = basketsRepository;
            Mapper = mapper;
            Logger = logger;
        }

        public async Task<DocumentDto> GeneratePdf(Guid id, string selectedLanguage)
        {
            var entity = await BasketsRepository.GetAsync(id);
            
            // `Verification` runs first, so `AddExtras` and the mapping never receive a null
            // basket.
            Verification(id, entity);
            AddExtras(entity);
            
            var dto = Mapper.Map<TDto>(entity);
            // The document date is the current local time, not any date stored on the basket.
            dto.Date = DateTime.Now;
            var pdfModel = HtmlGenerator.GetPdfModel(dto, selectedLanguage);

            Logger.LogInformation($"Generating pdf for {id}");
            // The view path comes from the entity type name, so each basket type needs its own
            // `{TypeName}PdfTemplate.cshtml` under `Views`.
            var pdf = await PdfGenerator.GetByteArray($"Views/{typeof(TBasket).Name}PdfTemplate.cshtml", pdfModel);
            Logger.LogInformation($"Generating pdf for {id} done");

            // The name is the current date in year_month_day form, then `PdfNameSuffix`, then
            // ".pdf".
            var fileName = DateTime.Now.ToString("yyyy_MM_dd") +
                           Configuration.Value.PdfNameSuffix +
                           ".pdf";

            return new DocumentDto
            {
                File = pdf,
                FileName = fileName,
            };
        }
        
        /// <summary>
        /// Throws not-found for a missing basket and unprocessable for a basket with no shipping
        /// address. Overrides can add further checks.
        /// </summary>
        protected virtual void Verification(Guid id,
            TBasket entity)
        {
            if (entity == null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }

            if (entity.ShippingAddress == null)
            {
                throw new UnprocessableEntityException($"{typeof(TBasket).Name} {id} is unprocessable. Shipping address is null");
            }
        }
        
        /// <summary>
        /// Hook that does nothing here. It runs after verification and before mapping, so changes
        /// to the entity reach the PDF.
        /// </summary>
        protected virtual void AddExtras(
            TBasket entity)
        {
        }
    }
}
