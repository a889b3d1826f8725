/*
 * Manages basket items and keeps the owning basket's totals consistent after each change. A write
 * persists the items first, reloads the basket so it includes them with their ids, reapplies
 * discounts or prices through `IDiscountsService`, and then saves the basket. `Index` orders items
 * inside a basket. New items are appended after the current highest index, and `UpdateIndexAsync`
 * shifts neighbours when an item moves. Every DTO handed out passes through `ModifiersRegistry`.
 * Subclasses supply `CreateBasketItem` to turn Open Catalog cart entries into items.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Exceptions;
using Basket.Extensions;
using Basket.Models.Entities;
using Basket.Models.OpenCatalog;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public abstract class BasketItemService<TBasket, TItem, TDto> : IBasketItemService<TDto>
        where TBasket : Models.Entities.Basket where TItem : BasketItem where TDto : BasketItemDto
    {
        protected readonly IBasketsRepository<TBasket> BasketsRepository;
        protected readonly IBasketItemsRepository<TItem> BasketItemsRepository;
        protected readonly IDiscountsService DiscountsService;
        protected readonly IBasketItemsModifiersRegistry ModifiersRegistry;
        protected readonly IMapper Mapper;

        /// <summary>
        /// Called once per cart entry, with the price already parsed from the entry's text.
        /// </summary>
        protected abstract TItem CreateBasketItem(Guid basketId, string productType, CartItem cartItem, decimal price);
        
        protected BasketItemService(IBasketsRepository<TBasket> basketsRepository,
            IBasketItemsRepository<TItem> basketItemsRepository,
            IMapper mapper, IDiscountsService discountsService, IBasketItemsModifiersRegistry modifiersRegistry)
        {
            BasketsRepository = basketsRepository;
            BasketItemsRepository = basketItemsRepository;
            Mapper = mapper;
            DiscountsService = discountsService;
            ModifiersRegistry = modifiersRegistry;
        }

        public async Task<TDto> GetAsync(int id)
        {
            TDto result = Mapper.Map<TDto>(await BasketItemsRepository.GetAsync(id));
            ModifiersRegistry.Process(result, null);
            return result;
        }

        public virtual async Task<TDto> CreateAsync(TDto itemDto)
        {
            var basket = await BasketsRepository.GetAsync(itemDto.BasketId);
            if (basket == null)
            {
                throw new UnprocessableEntityException($"basket with {itemDto.BasketId} not exist.");
            }

            if (basket.Items != null && basket.Items.Any())
            {
                // The item goes after the current highest index, e.g. existing indices 0, 1 and 4
                // give 5. In an empty basket, the `Index` in the DTO is kept as sent.
                itemDto.Index = basket.Items.Max(i => i.Index) + 1;
            }
            var item = await BasketItemsRepository.CreateAsync(Mapper.Map<TItem>(itemDto));
            
            // discounts can be applied only when item with given id is in db
            
            basket = await BasketsRepository.GetAsync(itemDto.BasketId);
            // The basket is reloaded after the insert so the new item is among `basket.Items` when
            // discounts are rebuilt for all items.
            await DiscountsService.ApplyDiscountsAsync(basket);
            
            // now we update basket total prices
            
            await BasketsRepository.UpdateAsync(basket);
            
            // The result is mapped from the entity returned by `CreateAsync`, not from the
            // reloaded basket.
            TDto result = Mapper.Map<TDto>(item);
            ModifiersRegistry.Process(result, null);
            return result;
        }

        public virtual async Task<List<TDto>> CreateListAsync(List<TDto> listOfitemDto)
        {
            // This check runs before the emptiness check; an empty list has zero distinct ids and
            // passes.
            if (listOfitemDto.Select(x => x.BasketId).Distinct().Count() > 1)
            {
                throw new UnprocessableEntityException("List basketItems with more then 1 basketId can't be processable");
            }

            if (!listOfitemDto.Any())
            {
                return new List<TDto>();
            }

            var basketItemDto = listOfitemDto.First();
            var basket = await BasketsRepository.GetAsync(basketItemDto.BasketId);
            if (basket != null)
            {
                // Items get consecutive indices in list order, starting at the highest existing
                // index plus one, or at 0 for an empty basket.
                int index = 0;
                if (basket.Items != null && basket.Items.Any())
                    index = basket.Items.Max(i => i.Index) + 1;
                foreach (var itemDto in listOfitemDto)
                {
                    itemDto.Index = index++;
                }
            }
            else
            {
                throw new UnprocessableEntityException($"basket with {basketItemDto.BasketId} not exist.");
            }
            
            List<TItem> listOfBasketItem = listOfitemDto.Select(x => Mapper.Map<TItem>(x)).ToList();
            await BasketItemsRepository.CreateListAsync(listOfBasketItem);

            // discounts can be applied only when item with given id is in db
            
            basket = await BasketsRepository.GetAsync(basketItemDto.BasketId);
            await DiscountsService.ApplyDiscountsAsync(basket);
            
            // now we update basket total prices
            
            await BasketsRepository.UpdateAsync(basket);
            // Returns every item in the basket after the insert, not only the ones just created.
            List<TDto> result = basket.Items.Select(x => Mapper.Map<TDto>(x)).ToList();
            ModifiersRegistry.ProcessCollection(result, null);
            return result;
        }

        public async Task UpdateAsync(TDto itemDto)
        {
            var item = Mapper.Map<TItem>(itemDto);
            await BasketItemsRepository.UpdateAsync(item);
            
            // discounts can be applied only when item with given id is in db
            var existing = await BasketItemsRepository.GetAsync(itemDto.Id);
            var basket = await BasketsRepository.GetAsync(existing.BasketId);
            // Discounts are rebuilt only for the mapped DTO `item`, but totals are recomputed for
            // the whole basket.
            await DiscountsService.ApplyDiscountsAsync(basket, item);
            
            // now we update basket total prices
            
            await BasketsRepository.UpdateAsync(basket);
        }

        public async Task DeleteAsync(int id)
        {
            // Deleting an unknown id throws `ResourceNotFoundException` before anything is
            // removed.
            var basketId = (await BasketItemsRepository.GetAsync(id) ?? throw new ResourceNotFoundException(id, typeof(TItem).Name)).BasketId;
            await BasketItemsRepository.DeleteAsync(id);
            
            // recalculate prices
            
            var basket = await BasketsRepository.GetAsync(basketId);
            // Only prices are recomputed; the remaining items keep their existing discount lists.
            DiscountsService.CalculatePrices(basket);
            await BasketsRepository.UpdateAsync(basket);
        }

        public async Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, string xml)
        {
            Cart cart = xml.ParseXml<Cart>();
            return await ProcessOpenCatalogXml(basketId, productType, cart);
        }

        public async Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, Cart cart)
        {
            var basket = await BasketsRepository.GetAsync(basketId);
            if (basket == null)
            {
                throw new UnprocessableEntityException($"basket with {basketId} not exist.");
            }

            int index = basket.Items != null && basket.Items.Any() ? basket.Items.Max(i => i.Index) + 1 : 0;
            List<TItem> basketItems = cart.Items.Select(cartItem =>
            {
                // A comma is treated as the decimal separator, e.g. "12,50" parses as 12.50. A
                // blank price becomes 0.
                decimal price = string.IsNullOrWhiteSpace(cartItem.Price)
                    ? decimal.Zero
                    : decimal.Parse(cartItem.Price.Replace(',', '.'), CultureInfo.InvariantCulture);
                return CreateBasketItem(basketId, productType, cartItem, price);
            }).ToList();
            // Indices follow cart order and continue after the basket's current highest index.
            basketItems.ForEach(item => item.Index = index++);
            await BasketItemsRepository.CreateListAsync(basketItems);
            basket = await BasketsRepository.GetAsync(basketId);
            await DiscountsService.ApplyDiscountsAsync(basket);
            await BasketsRepository.UpdateAsync(basket);
            List<TDto> result = basket.Items.Select(x => Mapper.Map<TDto>(x)).ToList();
            ModifiersRegistry.ProcessCollection(result, null);
            return result;
        }

        /// <summary>
        /// Moves one item to position `newValue` and closes the gap it leaves. Moving index 1 to 3
        /// shifts items 2 and 3 down to 1 and 2. Moving 3 to 1 shifts items 1 and 2 up to 2 and 3.
        /// Only a negative target is rejected; there is no upper bound.
        /// </summary>
        public async Task UpdateIndexAsync(int id, int newValue)
        {
            if (newValue < 0)
            {
                throw new ArgumentException($"newValue: {newValue} can not be negative.");
            }
            var entity = await BasketItemsRepository.GetAsync(id);
            if (entity == null)
            {
                throw new ResourceNotFoundException(id, typeof(TItem).Name);
            }

            var basket = await BasketsRepository.GetAsync(entity.BasketId);
            
            if (newValue - entity.Index > 0)
            {
                foreach (var basketItem in basket.Items.Where(basketItem => basketItem.Index <= newValue && basketItem.Index > entity.Index))
                {
                    basketItem.Index -= 1;
                }
            } else if (newValue - entity.Index < 0)
            {
                foreach (var basketItem in basket.Items.Where(basketItem => basketItem.Index >= newValue && basketItem.Index < entity.Index))
                {
                    basketItem.Index += 1;
                }
            }

            var itemWithUpdatedIndex = basket.Items.FirstOrDefault(item => item.Id == id);
            if (itemWithUpdatedIndex != null) itemWithUpdatedIndex.Index = newValue;

            // The changed items are saved through the basket repository's `SaveChangesAsync`
            // rather than an explicit update call.
            await BasketsRepository.SaveChangesAsync();
        }
    }
}
