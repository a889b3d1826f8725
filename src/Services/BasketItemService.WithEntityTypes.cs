/*
 * Implements create, read, update and delete for basket items of concrete entity types, plus bulk
 * import of items from an OpenCatalog cart given either as XML or as a parsed Cart. Each write
 * goes to the item repository first. The owning basket is then reloaded, its discounts and prices
 * are recalculated by the discounts service, and the basket is saved. Results returned to callers
 * are mapped to DTOs and run through the modifiers registry. Subclasses supply only
 * CreateBasketItem, which turns one cart line into an item entity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Extensions;
using Basket.Models.Entities;
using Basket.Models.OpenCatalog;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public abstract class BasketItemService<T, TI, TD, TDto> : IBasketItemService<T, TI, TD, TDto>
        where T : Models.Entities.Basket
        where TI : BasketItem
        where TD : BasketItemDetail
        where TDto : BasketItemDto
    {
        private readonly IBasketsRepository<T> _basketsRepository;
        private readonly IBasketItemsRepository<TI> _basketItemsRepository;
        private readonly IDiscountsService _discountsService;
        private readonly IBasketItemsModifiersRegistry _modifiersRegistry;
        private readonly IMapper _mapper;

        protected BasketItemService(IBasketsRepository<T> basketsRepository, IBasketItemsRepository<TI> basketItemsRepository,
            IMapper mapper, IDiscountsService discountsService, IBasketItemsModifiersRegistry modifiersRegistry)
        {
            _basketsRepository = basketsRepository;
            _basketItemsRepository = basketItemsRepository;
            _mapper = mapper;
            _discountsService = discountsService;
            _modifiersRegistry = modifiersRegistry;
        }

        public async Task<TDto> GetAsync(int id)
        {
            // Items are mapped and post-processed by the modifiers registry on every read, so
            // callers see the same shape here as after a create.
            var entity = _mapper.Map<TDto>(await _basketItemsRepository.GetAsync(id));
            _modifiersRegistry.Process(entity);
            return entity;
        }

        public async Task<TDto> CreateAsync(TDto itemDto)
        {
            var item = await _basketItemsRepository.CreateAsync(_mapper.Map<TI>(itemDto));

            // The basket is loaded only after the item is stored, so the recalculation sees the
            // new item among the basket's items.
            var basket = await _basketsRepository.GetAsync(item.BasketId);
            await _discountsService.ApplyDiscountsAsync(basket);
            await _basketsRepository.UpdateAsync(basket);
            
            var resultItem = _mapper.Map<TDto>(item);
            _modifiersRegistry.Process(resultItem);
            
            return resultItem;
        }

        public async Task<List<TDto>> CreateListAsync(List<TDto> listOfitemDto)
        {
            var listOfBasketItem = listOfitemDto.Select(x => _mapper.Map<TI>(x)).ToList();
            await _basketItemsRepository.CreateListAsync(listOfBasketItem);
            
            // All items are taken to share the first DTO's BasketId. An empty list makes First
            // throw InvalidOperationException after CreateListAsync has already run.
            var basket = await _basketsRepository.GetAsync(listOfitemDto.First().BasketId);
            await _discountsService.ApplyDiscountsAsync(basket);
            await _basketsRepository.UpdateAsync(basket);

            // The returned list covers every item in the basket, not only the ones just added.
            var result = basket.Items.Select(x => _mapper.Map<TDto>(x)).ToList();
            _modifiersRegistry.ProcessCollection(result);
            
            return result;
        }

        public async Task UpdateAsync(TDto itemDto)
        {
            await _basketItemsRepository.UpdateAsync(_mapper.Map<TI>(itemDto));

            // The basket id comes from the stored item read back after the update, not from the
            // DTO.
            var basket = await _basketsRepository.GetAsync((await _basketItemsRepository.GetAsync(itemDto.Id)).BasketId);
            await _discountsService.ApplyDiscountsAsync(basket);
            await _basketsRepository.UpdateAsync(basket);
        }

        public async Task DeleteAsync(int id)
        {
            // BasketId is captured before the item is deleted, because the recalculation
            // afterwards still needs it.
            var basketItem = await _basketItemsRepository.GetAsync(id);
            var basketId = basketItem.BasketId;
            await _basketItemsRepository.DeleteAsync(id);

            var basket = await _basketsRepository.GetAsync(basketId);
            await _discountsService.ApplyDiscountsAsync(basket);
            await _basketsRepository.UpdateAsync(basket);
        }

        protected abstract TI CreateBasketItem(Guid basketId, string productType, CartItem cartItem, Decimal price);

        public async Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, string xml)
        {
            var cart = xml.ParseXml<Cart>();
            return await ProcessOpenCatalogXml(basketId, productType, cart);
        }

        public async Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, Cart cart)
        {
            var basketItems = cart.Items
                .Select(cartItem =>
                {
                    // A blank price becomes zero. Otherwise commas are turned into dots and the
                    // text is parsed with the invariant culture, so "12,50" and "12.50" both give
                    // 12.50.
                    decimal price = string.IsNullOrWhiteSpace(cartItem.Price) ? decimal.Zero : Decimal.Parse(cartItem.Price.Replace(',', '.'), CultureInfo.InvariantCulture.NumberFormat);
                    return CreateBasketItem(basketId, productType, cartItem, price);
                })
                .ToList();

            await _basketItemsRepository.CreateListAsync(basketItems);
            
            var basket = await _basketsRepository.GetAsync(basketId);
            await _discountsService.ApplyDiscountsAsync(basket);
            await _basketsRepository.UpdateAsync(basket);

            var result = basket.Items.Select(x => _mapper.Map<TDto>(x)).ToList();
            _modifiersRegistry.ProcessCollection(result);

            return result;
        }
    }
}
