/*
 * Exposes baskets, addressed by Guid, as a generic abstract controller: listing, reading,
 * creating, patching and deleting are delegated to the basket service. Two GET endpoints return
 * generated documents as file downloads, a PDF from the PDF service and a door list spreadsheet
 * from the xlsm service. Concrete subclasses pick the entity and DTO types and supply the services
 * through the constructor.
 */
using System;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Services;
using Basket.Types;
using DocumentCreation.Dto;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NovoXlsmGenerator.DTO;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class BasketsController<T, TI, TD, TDto> : ControllerBase
        where T : Models.Entities.Basket
        where TI : BasketItem
        where TD : BasketItemDetail
        where TDto : BasketDto
    {
        protected readonly ILogger<BasketsController<T, TI, TD, TDto>> Logger;
        protected readonly IBasketService<T, TI, TD, TDto> Service;
        protected readonly IBasketPdfService BasketPdfService;
        protected readonly IBasketXlsmService BasketXlsmService;

        protected BasketsController(ILogger<BasketsController<T, TI, TD, TDto>> logger, IBasketService<T, TI, TD, TDto> basketService, IBasketPdfService basketPdfService, IBasketXlsmService basketXlsmService)
        {
            Logger = logger;
            Service = basketService;
            BasketPdfService = basketPdfService;
            BasketXlsmService = basketXlsmService;
        }

        [HttpGet]
        [Consumes("application/vnd.api+json")]
        public async Task<IActionResult> Get()
        {
            var result = await Service.GetAsync();
            return Ok(result);
        }
        
        [HttpGet("{id}")]
        [Consumes("application/vnd.api+json")]
        public async Task<IActionResult> Get(Guid id)
        {
            TDto result = await Service.GetAsync(id);
            return Ok(result);
        }


        [HttpPost]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> Add(TDto basket)
        {
            TDto result = await Service.CreateAsync(basket);
            // Location points at Get(Guid) using the Id of the DTO the service returned.
            return CreatedAtAction("Get", new {result.Id}, result);
        }
        
        [HttpPatch("{id}")]
        [Consumes("application/vnd.api+json")]
        public async Task<IActionResult> Update(Guid id, TDto basket)
        {
            // Unlike the item controller, the route id is not compared with the body here; both
            // are handed to the service as they are.
            await Service.UpdateAsync(id, basket);
            return Ok();
        }
        
        [Route("{id}/generatePdf")]
        [HttpGet]
        [ProducesResponseType(500)]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        [ProducesResponseType(422)]
        public async Task<ActionResult> GetPdf(Guid id)
        {
            // The Accept-Language header is passed on as sent, and the PDF service's result
            // supplies both the file content and the download name.
            var generatedPdf = await BasketPdfService.GeneratePdf(id, Request.Headers["Accept-Language"]);
           return this.File(generatedPdf.File, System.Net.Mime.MediaTypeNames.Application.Pdf, generatedPdf.FileName);
        }

        [HttpDelete("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(204)]
        public async Task<IActionResult> Delete(Guid id)
        {
            await Service.DeleteAsync(id);
            return NoContent();
        }

        [Route("{id}/xlsm")]
        [HttpGet]
        [ProducesResponseType(500)]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        [ProducesResponseType(422)]
        public async Task<IActionResult> GetXlsm(Guid id)
        {
            // The door list result likewise carries file content plus a file name, served as a
            // download with a spreadsheet content type.
            DoorListGeneratedXlms generatedXlsm = await BasketXlsmService.GenerateDoorList(id);
            return this.File(generatedXlsm.File, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet", generatedXlsm.FileName);
        }
    }

}
