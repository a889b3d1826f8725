/*
 * Base service that stores and reads baskets of one entity and DTO type, mapping between them with
 * AutoMapper. Writes apply discounts before the repository call; reads map entities to DTOs and
 * run the item modifiers over each basket's items. Updates check the route id, resolve the
 * reference, save, reload the basket and pass it to PublishOnUpdateAsync when the request is
 * submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Basket.Database.Repositories;
using Basket.Exceptions;
using Basket.Models.Entities;
using Basket.PostProcessing;
using Basket.Types;
using AutoMapper;

namespace Basket.Services
{
    public abstract class BasketService<TBasket, TDto> : IBasketService<TDto>
        where TBasket : Models.Entities.Basket
        where TDto : BasketDto
    {
        protected readonly IBasketsRepository<TBasket> BasketsRepository;
        protected readonly IDiscountsService DiscountsService;
        protected readonly INCPublishEndpoint PublishEndpoint;
        protected readonly IMapper Mapper;
        protected readonly IBasketItemsModifiersRegistry ModifiersRegistry;

        protected BasketService(
            IBasketsRepository<TBasket> basketsRepository, 
            IDiscountsService discountsService,
            INCPublishEndpoint publishEndpoint,
            IMapper mapper,
            IBasketItemsModifiersRegistry modifiersRegistry)
        {
            BasketsRepository = basketsRepository;
            DiscountsService = discountsService;
            PublishEndpoint = publishEndpoint;
            Mapper = mapper;
            ModifiersRegistry = modifiersRegistry;
        }

        public virtual async Task<TDto> CreateAsync(TDto requestBasketDto)
        {
            if (requestBasketDto?.Items != null)
            {
                // Items are numbered in request order before mapping, so three items get indexes
                // 0, 1 and 2; a null item list is left alone.
                int index = 0;
                foreach (var itemDto in requestBasketDto.Items)
                {
                    itemDto.Index = index++;
                }
            }

            var requestEntity = Mapper.Map<TBasket>(requestBasketDto);
            await DiscountsService.ApplyDiscountsAsync(requestEntity);

            await BasketsRepository.CreateAsync(requestEntity);
            var result = Mapper.Map<TDto>(requestEntity);
            // Modifiers act on the mapped DTO after the repository call.
            ModifiersRegistry.ProcessCollection(result.Items);
            return result;
        }

        public async Task UpdateAsync(Guid id, TDto requestBasketDto)
        {
            // A body Id differing from the route id raises ConflictException before anything is
            // loaded.
            if (id != requestBasketDto.Id)
            {
                throw new ConflictException();
            }

            TBasket requestEntity = Mapper.Map<TBasket>(requestBasketDto);
            var basket = await BasketsRepository.GetAsync(id);

            if (basket is null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }

            // Resolving the reference needs the stored basket, which is why it is loaded and
            // checked for existence first.
            requestEntity.Reference = await GetReferenceAsync(requestEntity, basket);

            // Discounts are applied only when the request has at least one item; a null or empty
            // list skips the discounts service.
            if (requestEntity.Items?.Any() == true)
            {
                await DiscountsService.ApplyDiscountsAsync(requestEntity);
            }

            await BasketsRepository.UpdateAsync(requestEntity);
            // The basket is read again after the update so the publish hook gets the stored state
            // rather than the request mapping.
            basket = await BasketsRepository.GetAsync(id);
            if (requestEntity.Submitted)
            {
                await PublishOnUpdateAsync(basket);
            }
        }

        /// <summary>
        /// Does nothing by default; it is called only for submitted updates.
        /// </summary>
        protected virtual Task PublishOnUpdateAsync(TBasket entity)
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// A blank request reference keeps the stored one and fails when both are blank; a changed
        /// reference is looked up with GetByReferenceAsync and rejected when a basket is found,
        /// while an unchanged one skips the lookup.
        /// </summary>
        private async Task<string> GetReferenceAsync(TBasket requestEntity, TBasket basket)
        {
            if (string.IsNullOrWhiteSpace(requestEntity.Reference))
            {
                if (string.IsNullOrWhiteSpace(basket.Reference))
                {
                    throw new ArgumentException("Field Reference is required");
                }

                return basket.Reference;
            }
            
            if (requestEntity.Reference != basket.Reference)
            {
                var basketInCompany = await BasketsRepository.GetByReferenceAsync(requestEntity.Reference, requestEntity.Id);
                if (basketInCompany != null)
                {
                    throw new UnprocessableEntityException($"Reference {requestEntity.Reference} exist in company");
                }
            }

            return requestEntity.Reference;
        }

        public async Task<ICollection<TDto>> GetAsync()
        {
            var baskets = await BasketsRepository.GetAsync();
            var result = Mapper.Map<ICollection<TDto>>(baskets);
            foreach (var item in result)
            {
                ModifiersRegistry.ProcessCollection(item.Items);
            }

            return result;
        }

        public async Task<TDto> GetAsync(Guid id)
        {
            var basket = await BasketsRepository.GetAsync(id);
            var result = Mapper.Map<TDto>(basket);

            // A missing basket shows up as a null mapped result, since mapping happens before the
            // check.
            if (result == null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }

            ModifiersRegistry.ProcessCollection(result.Items);
            return result;
        }

        public async Task DeleteAsync(Guid id)
        {
            await BasketsRepository.DeleteAsync(id);
        }
    }
}
