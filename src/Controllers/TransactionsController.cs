/*
 * Lists basket transactions by returning the service's whole collection unchanged; unlike the
 * other controllers in this document, this one is a concrete, non-abstract generic class.
 */
using System.Threading.Tasks;
using Basket.Services;
using Basket.Types;
using Microsoft.AspNetCore.Mvc;

namespace Basket.Controllers
{
    [ApiController]
    [Route("api/[controller]")]
    public class TransactionsController<TDto> : ControllerBase
        where TDto : BasketTransactionListItemDto
    {
        private readonly ITransactionsService<TDto> _transactionsService;

        public TransactionsController(ITransactionsService<TDto> transactionsService)
        {
            _transactionsService = transactionsService;
        }

        [HttpGet]
        [Consumes("application/vnd.api+json")]
        public async Task<IActionResult> Get()
        {
            var result = await _transactionsService.GetAsync();
            return Ok(result);
        }
    }
}
