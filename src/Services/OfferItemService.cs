/*
 * Offer-family item service: the base does the work with the offer repositories, mapper, discounts
 * service and modifier registry, while this class turns a catalog cart item into a new offer item.
 * CreateBasketItem sets BasicPrice and NetPrice to the same given price, leaves DiscountedNetPrice
 * and Index at zero, and turns the cart item's Value, Unit and Variants into MaterialNumber, Unit
 * and Variants details. Only null values are dropped, so an empty string still becomes a detail:
 * Value "A1", Unit null and Variants "X" give two details, MaterialNumber and Variants.
 */
using System;
using System.Linq;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Models.OpenCatalog;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public class OfferItemService : BasketItemService<Offer, OfferItem, OfferItemDto>
    {
        public OfferItemService(IBasketsRepository<Offer> basketsRepository,
            IBasketItemsRepository<OfferItem> basketItemsRepository,
            IMapper mapper, OfferDiscountsService discountsService, IBasketItemsModifiersRegistry modifiersRegistry)
            : base(basketsRepository, basketItemsRepository, mapper, discountsService, modifiersRegistry)
        {
        }

        /// <summary>
        /// The cart item's material number, unit and variants, where it has them, are kept as
        /// details.
        /// </summary>
        protected override OfferItem CreateBasketItem(Guid basketId, string productType, CartItem cartItem, decimal price) => new OfferItem
        {
            BasketId = basketId,
            ProductType = productType,
            Name = cartItem.PartName,
            Quantity = cartItem.Quantity,
            BasicPrice = price,
            NetPrice = price,
            Details = new[] { ("MaterialNumber", cartItem.Value), ("Unit", cartItem.Unit), ("Variants", cartItem.Variants) }
                .Where(detail => detail.Item2 != null)
                .Select(detail => new OfferItemDetail { Key = detail.Item1, Value = detail.Item2 })
                .ToList()
        };
    }
}
