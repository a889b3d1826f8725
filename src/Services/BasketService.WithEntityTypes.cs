/*
 * Manages whole baskets: create, read, update and delete through the basket repository. Discounts
 * and prices are recalculated on create, and on update when items are present. Update first checks
 * that the route id matches the body and that the basket exists. It then resolves the basket
 * Reference so that it is never blank and never clashes with another basket found under that
 * reference. After a submitted basket is updated, the reloaded basket is passed to an overridable
 * publish hook, which does nothing here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Exceptions;
using Basket.Models.Entities;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public abstract class BasketService<T, TI, TD, TDto> : IBasketService<T, TI, TD, TDto>
        where T : Models.Entities.Basket
        where TI : BasketItem
        where TD : BasketItemDetail
        where TDto : Types.BasketDto
    {
        private readonly IBasketsRepository<T> _basketsRepository;
        private readonly IDiscountsService _discountsService;
        protected readonly INCPublishEndpoint _publishEndpoint;
        protected readonly IMapper _mapper;
        private readonly IBasketItemsModifiersRegistry _modifiersRegistry;

        protected BasketService(IBasketsRepository<T> basketsRepository, IDiscountsService discountsService, INCPublishEndpoint publishEndpoint,
            IMapper mapper, IBasketItemsModifiersRegistry modifiersRegistry)
        {
            _basketsRepository = basketsRepository;
            _discountsService = discountsService;
            _publishEndpoint = publishEndpoint;
            _mapper = mapper;
            _modifiersRegistry = modifiersRegistry;
        }

        public async Task<TDto> CreateAsync(TDto requestBasketDto)
        {
            T requestEntity = _mapper.Map<T>(requestBasketDto);
            // Discounts and totals are computed on the mapped entity before it is first stored, so
            // the saved basket already carries its prices.
            await _discountsService.ApplyDiscountsAsync(requestEntity);
            await _basketsRepository.CreateAsync(requestEntity);

            TDto result = _mapper.Map<TDto>(requestEntity);
            _modifiersRegistry.ProcessCollection(result.Items);
            
            return result;
        }

        public async Task UpdateAsync(System.Guid id, TDto requestBasketDto)
        {
            if (id != requestBasketDto.Id)
            {
                throw new ConflictException();
            }

            // The request is mapped into a full entity and saved as the replacement. The stored
            // basket is used only for the existence check, the Reference fallback and the reload.
            T requestEntity = _mapper.Map<T>(requestBasketDto);

            var basket = await _basketsRepository.GetAsync(id);
            if (basket == null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }

            requestEntity.Reference = await GetReferenceAsync(requestEntity, basket);

            // Recalculation is skipped when Items is null or empty, which leaves the price fields
            // as they came from the request.
            if (requestEntity.Items?.Any() == true)
            {
                await _discountsService.ApplyDiscountsAsync(requestEntity);
            }

            await _basketsRepository.UpdateAsync(requestEntity);

            // Reloading after the save gives the publish hook the stored state rather than the
            // request entity.
            basket = await _basketsRepository.GetAsync(id);

            if (requestEntity.Submitted)
            {
                await PublishOnUpdateAsync(basket);
            }
        }

        protected virtual Task PublishOnUpdateAsync(T entity)
        {
            return Task.CompletedTask;
        }

        private async Task<string> GetReferenceAsync(T requestEntity, T basket)
        {
            // A blank request Reference keeps the stored one. If both are blank, the update fails
            // with ArgumentException.
            if (string.IsNullOrWhiteSpace(requestEntity.Reference))
            {
                if (string.IsNullOrWhiteSpace(basket.Reference))
                {
                    throw new System.ArgumentException("Field Reference is required");
                }

                return basket.Reference;
            }

            // A changed Reference is rejected with UnprocessableEntityException when the
            // repository finds a basket under it. An unchanged Reference is kept without a lookup.
            if (requestEntity.Reference != basket.Reference)
            {
                T basketInCompany = await _basketsRepository.GetByReferenceAsync(requestEntity.Reference);
                if (basketInCompany != null)
                {
                    throw new UnprocessableEntityException("Reference " + requestEntity.Reference + " exist in company");
                }
            }

            return requestEntity.Reference;
        }

        public async Task<ICollection<TDto>> GetAsync()
        {
            ICollection<T> baskets = await _basketsRepository.GetAsync();
            ICollection<TDto> result = _mapper.Map<ICollection<TDto>>(baskets);

            foreach (var dto in result)
            {
                _modifiersRegistry.ProcessCollection(dto.Items);
            }

            return result;
        }

        public async Task<TDto> GetAsync(System.Guid id)
        {
            T basket = await _basketsRepository.GetAsync(id);
            TDto result = _mapper.Map<TDto>(basket);
            // A null mapped result, as for a missing basket, becomes ResourceNotFoundException
            // before the modifiers run.
            if (result == null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }
            _modifiersRegistry.ProcessCollection(result.Items);
            
            return result;
        }

        public async Task DeleteAsync(System.Guid id)
        {
            await _basketsRepository.DeleteAsync(id);
        }
    }
}
