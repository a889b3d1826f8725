/*
 * Generic base controller for reading and patching basket item details. A concrete subclass fixes
 * the DTO type and, through the [controller] token, its own route. Every action hands straight to
 * IBasketItemDetailService, so lookups, missing records and persistence are decided there.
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
    public abstract class BasketItemDetailsController<TDto> : ControllerBase
        where TDto : BasketItemDetailDto
    {
        protected readonly ILogger<BasketItemDetailsController<TDto>> Logger;
        protected readonly IBasketItemDetailService<TDto> Service;

        protected BasketItemDetailsController(
            ILogger<BasketItemDetailsController<TDto>> logger,
            IBasketItemDetailService<TDto> service)
        {
            Logger = logger;
            Service = service;
        }

        [HttpGet]
        [Produces("application/vnd.api+json")]
        public async Task<IActionResult> Get()
        {
            var entities = await Service.GetAsync();
            return Ok(entities);
        }

        [HttpGet]
        [Route("{id}")]
        [Produces("application/vnd.api+json")]
        public async Task<IActionResult> Get(int id)
        {
            var entity = await Service.GetAsync(id);
            return Ok(entity);
        }

        [HttpPatch]
        [Route("{id}")]
        [Consumes("application/vnd.api+json")]
        [ProducesResponseType(200)]
        [ProducesResponseType(404)]
        public async Task<IActionResult> Update(int id, TDto detailDto)
        {
            // The id in the route and the Id in the body must match; otherwise ConflictException
            // is thrown before the service is called, so a body cannot be written under another
            // record's route.
            if (id != detailDto.Id)
            {
                throw new ConflictException();
            }

            await Service.UpdateAsync(id, detailDto);
            return Ok();
        }
    }
}
