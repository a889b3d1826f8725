/*
 * Ties the generic basket service to offers and adds nothing else. OfferDiscountsService supplies
 * the discounts, and it keeps the base PublishOnUpdateAsync, which OrderService overrides.
 */
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public class OfferService : BasketService<Offer, OfferDto>
    {
        public OfferService(IBasketsRepository<Offer> basketsRepository,
            OfferDiscountsService discountsService,
            INCPublishEndpoint publishEndpoint,
            IMapper mapper,
            IBasketItemsModifiersRegistry modifiersRegistry)
            : base(basketsRepository, discountsService, publishEndpoint, mapper, modifiersRegistry)
        {
        }
    }
}
