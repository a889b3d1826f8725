/*
 * Offer-family discount service: the shared base, given the conditions repository and
 * configuration, produces the discounts, and this class only stores the resulting list on an offer
 * item.
 */
using System.Collections.Generic;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Microsoft.Extensions.Configuration;

namespace Basket.Services
{
    public class OfferDiscountsService : BasketDiscountsService<OfferItem, OfferDiscount>
    {
        public OfferDiscountsService(IConditionsRepository conditionsRepository, IConfiguration configuration)
            : base(conditionsRepository, configuration)
        {
        }

        protected override void SetDiscountsList(OfferItem basketItem, List<OfferDiscount> list)
        {
            // The list replaces the item's discounts instead of adding to them.
            basketItem.Discounts = list;
        }
    }
}
