using Basket.Services;
using Basket.Types;

namespace Basket.Controllers
{
    /// <summary>
    /// Offers and orders of the caller's company, served under api/Transactions.
    /// </summary>
    public class TransactionsController : TransactionsController<BasketTransactionListItemDto>
    {
        public TransactionsController(ITransactionsService<BasketTransactionListItemDto> transactionsService)
            : base(transactionsService)
        {
        }
    }
}
