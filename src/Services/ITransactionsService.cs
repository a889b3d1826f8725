/*
 * Contract that lists basket transaction items as one collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models;
using Basket.Types;

namespace Basket.Services
{
    public interface ITransactionsService<TDto>
        where TDto : BasketTransactionListItemDto
    {
        Task<ICollection<TDto>> GetAsync();
    }
}
