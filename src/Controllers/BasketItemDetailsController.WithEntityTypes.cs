/*
 * Exposes HTTP endpoints for basket item details in the JSON:API media type: list all, get one,
 * and partial update. All work is handed to an injected detail service, and concrete subclasses
 * choose the entity and DTO types.
 */
using System.Threading.Tasks;
using Basket.Exceptions;
using Basket.Services;
using Basket.Types;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public abstract class BasketItemDetailsController<TD, TDto> : ControllerBase
        where TD : Models.Entities.BasketItemDetail
        where TDto : BasketItemDetailDto
    {
        protected readonly ILogger<BasketItemDetailsController<TD, TDto>> Logger;
        protected readonly IBasketItemDetailService<TD, TDto> Service;

        protected BasketItemDetailsController(ILogger<BasketItemDetailsController<TD, TDto>> logger, IBasketItemDetailService<TD, TDto> service)
        {
            Logger = logger;
            Service = service;
        }

        [HttpGet]
        [Produces("application/vnd.api+json")]
        public async Task<IActionResult> Get()
        {
            // Returns the service's full collection without paging or filtering.
            var entities = await Service.GetAsync();
            return Ok(entities);
        }

        [HttpGet("{id}")]
        [Produces("application/vnd.api+json")]
        public async Task<IActionResult> Get(int id)
        {
            TDto entity = await Service.GetAsync(id);
            return Ok(entity);
        }

        [HttpPatch("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Update(int id, [FromBody] TDto detailDto)
        {
            // The route id must match the body's Id. A mismatch raises ConflictException before
            // the service is called, so nothing is updated.
            if (id != detailDto.Id)
            {
                throw new ConflictException();
            }

            await Service.UpdateAsync(id, detailDto);

            return Ok();
        }
    }
}
