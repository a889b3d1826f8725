/*
 * Lists baskets as transaction list items, restricted to the company of the current user.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Types;

namespace Basket.Services
{
    public class TransactionsService<TBasket, TDto> : ITransactionsService<TDto>
        where TBasket : Models.Entities.Basket
        where TDto : BasketTransactionListItemDto
    {
        private readonly IBasketsRepository<TBasket> _basketsRepository;
        private readonly IUserContext _userContext;
        private readonly IMapper _mapper;

        public TransactionsService(IBasketsRepository<TBasket> basketsRepository, IUserContext userContext, IMapper mapper)
        {
            _basketsRepository = basketsRepository;
            _userContext = userContext;
            _mapper = mapper;
        }

        public async Task<ICollection<TDto>> GetAsync()
        {
            // CompanyId is read from the user context inside the filter, so each call uses the
            // current user's company and only baskets with that CompanyId are mapped.
            var baskets = await _basketsRepository.FilterByAsync(o => o.CompanyId == _userContext.CompanyId);
            return _mapper.Map<ICollection<TDto>>(baskets);
        }
    }
}
