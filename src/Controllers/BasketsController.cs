/*
 * Generic base controller for whole baskets, identified by Guid, with JSON:API CRUD actions that
 * delegate to IBasketService plus two download actions. GetPdf and GetXlsm ask their generator
 * services for a file by basket id and return the bytes under the file name those services supply,
 * so content and naming are decided there.
 */
using System;
using System.Threading.Tasks;
using Basket.Services;
using Basket.Types;
using DocumentCreation.Dto;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using NovoXlsmGenerator.DTO;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class BasketsController<TDto> : ControllerBase
        where TDto : BasketDto
    {
        protected readonly ILogger<BasketsController<TDto>> Logger;
        protected readonly IBasketService<TDto> Service;
        protected readonly IBasketPdfService BasketPdfService;
        protected readonly IBasketXlsmService BasketXlsmService;

        protected BasketsController(
            ILogger<BasketsController<TDto>> logger,
            IBasketService<TDto> basketService,
            IBasketPdfService basketPdfService,
            IBasketXlsmService basketXlsmService)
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
            var result = await Service.GetAsync(id);
            return Ok(result);
        }

        [HttpPost]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(201)]
        public async Task<IActionResult> Add(TDto basket)
        {
            var result = await Service.CreateAsync(basket);

            // The Location header targets Get(Guid) with the Id of the basket returned by the
            // service.
            return CreatedAtAction(
                nameof(Get),
                new { id = result.Id },
                result);
        }

        [HttpPatch]
        [Route("{id}")]
        [Consumes("application/vnd.api+json")]
        public async Task<IActionResult> Update(Guid id, TDto basket)
        {
            // Unlike the item and detail controllers, nothing here compares the route id with the
            // body; both go to the service.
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
            // The Accept-Language header is passed on as one unparsed string, quality weights and
            // all.
            var selectedLanguage = Request.Headers["Accept-Language"]; 
            DocumentDto generatedPdf = await BasketPdfService.GeneratePdf(id, selectedLanguage);

            // Supplying a file name makes the response an attachment download under that name.
            return File(generatedPdf.File, "application/pdf", generatedPdf.FileName);
        }

        [HttpDelete]
        [Route("{id}")]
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
            // The generated door list carries its own bytes and file name, which are returned with
            // the spreadsheet MIME type.
            DoorListGeneratedXlms generatedXlsm = await BasketXlsmService.GenerateDoorList(id);

            return File(generatedXlsm.File,
                "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
                generatedXlsm.FileName);
        }
    }
}
