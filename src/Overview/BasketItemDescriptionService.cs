/*
 * Builds a displayable description of one basket item as groups of captioned elements plus prices.
 * GetDescription parses the product type and picks a source: most door types are described from
 * the item's stored details, while Tfd items are fetched from a remote configurator over HTTP.
 * Both paths then append a Discounts group when the item has discounts and copy the item's
 * currency and prices onto the result. Last, the description modifiers run over the finished
 * groups with a context holding the original item.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using Basket.Extensions;
using Basket.Overview.PostProcessing;
using Basket.Types;
using DocumentCreation.Extensions;

namespace Basket.Overview
{
    public class BasketItemDescriptionService : IBasketItemDescriptionService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        private readonly IBasketItemDescriptionModifiersRegistry _modifiersRegistry;

        public BasketItemDescriptionService(IHttpClientFactory httpClientFactory, IBasketItemDescriptionModifiersRegistry modifiersRegistry)
        {
            _httpClientFactory = httpClientFactory;
            _modifiersRegistry = modifiersRegistry;
        }

        public BasketItemDescription GetDescription(BasketItemDto basketItem)
        {
            BasketItemDescription result;
            // The product type string must parse to a known type; Assembled is rejected as
            // unsupported and any unlisted type raises ArgumentOutOfRangeException, so a new type
            // needs a case here.
            switch (BasketItemTypesHelpers.Parse(basketItem.ProductType))
            {
                case (BasketItemTypes.Iso20):
                case (BasketItemTypes.NextDoorIso20):
                case (BasketItemTypes.Iso45):
                case (BasketItemTypes.NextDoorIso45):
                case (BasketItemTypes.Iso70):
                case (BasketItemTypes.NextDoorIso70):
                case (BasketItemTypes.OtherProduct):
                case (BasketItemTypes.UpAndOver):
                case (BasketItemTypes.DuoPort):
                case (BasketItemTypes.NovoRol):
                case (BasketItemTypes.FunctionalDoor1Leaf):
                case (BasketItemTypes.FunctionalDoor1Leaf_premiovario):
                case (BasketItemTypes.FunctionalDoor1Leaf_premioplano):
                case (BasketItemTypes.FunctionalDoor1Leaf_premiodeco):
                case (BasketItemTypes.FunctionalDoor2Leaf):
                case (BasketItemTypes.FunctionalDoor2Leaf_premiovario):
                case (BasketItemTypes.FunctionalDoor2Leaf_premioplano):
                case (BasketItemTypes.FunctionalDoor2Leaf_premiodeco):
                case BasketItemTypes.FunctionalStandardDoor:
                case BasketItemTypes.FunctionalStandardDoor2Leaf:
                case BasketItemTypes.GarageDooriso20:
                case BasketItemTypes.GarageDooriso45:
                case BasketItemTypes.GarageDooriso70:
                case BasketItemTypes.SideSectionalDoor:
                case BasketItemTypes.RollingGrille:
                case BasketItemTypes.IndustrialSectionalDoor:
                case BasketItemTypes.FireDoor:
                    result = GetFromBasketItemDetails(basketItem);
                    break;

                case (BasketItemTypes.Tfd):
                    result = GetTFD(basketItem);
                    break;

                case (BasketItemTypes.Assembled):
                    throw new NotSupportedException();

                default:
                    throw new ArgumentOutOfRangeException();
            }

            // Modifiers run only after discounts and prices are set, so they see the complete
            // group list, including the Discounts group, and reach the item through the context.
            var context = new BasketItemDescriptionModifierProcessingContext { BasketItem = basketItem };
            _modifiersRegistry.ProcessCollection(result.Groups, context);
            return result;
        }

        /// <summary>
        /// Creates one group captioned with the item's name and basic price, then adds one element
        /// per stored detail with its key as caption, its value and its price.
        /// </summary>
        private BasketItemDescription GetFromBasketItemDetails(BasketItemDto basketItem)
        {
            var result = new BasketItemDescription();
            var articleDetails = result.AddGroup(basketItem.Name, basketItem.BasicPrice);
            // SortDetails orders the details for the item's product type, so element order follows
            // that sort rather than storage order.
            var details = basketItem.Details.ToList().SortDetails(basketItem.ProductType);

            foreach (var detail in details)
            {
                articleDetails.AddElement(detail.Key, detail.Value, detail.Price);
            }

            AddDiscounts(basketItem, result);
            SetPrices(basketItem, result);
            return result;
        }

        /// <summary>
        /// Posts the item's Configuration string as JSON to the Details endpoint of the named
        /// client TfdConfigurator and reads the reply as a BasketItemDescription.
        /// </summary>
        private BasketItemDescription GetTFD(BasketItemDto basketItem)
        {
            using var client = _httpClientFactory.CreateClient("TfdConfigurator");
            // The call blocks on Result so GetDescription can stay synchronous.
            var result = client.PostJsonRequestAsync<string, BasketItemDescription>(basketItem.Configuration, "Details", "application/json").Result;
            AddDiscounts(basketItem, result);
            SetPrices(basketItem, result);

            return result;
        }

        /// <summary>
        /// Adds a group captioned Discounts with one element per discount, holding its id as text,
        /// its type, its description and its value.
        /// </summary>
        private void AddDiscounts(BasketItemDto basketItem, BasketItemDescription result)
        {
            // The null-conditional Count makes a null list compare as false, so null and empty
            // lists both add no group.
            if (basketItem.Discounts?.Count > 0)
            {
                var discounts = result.AddGroup("Discounts");
                foreach (var discount in basketItem.Discounts)
                {
                    // The value is formatted in the current culture, so 12.5 appears as 12.5 under
                    // an English culture and as 12,5 under a German one.
                    discounts.AddElement(discount.Id.ToString(), discount.Type, discount.Description, discount.Value.ToString(CultureInfo.CurrentCulture));
                }
            }
        }

        /// <summary>
        /// Overwrites currency and the three price fields with the item's values, including
        /// anything the configurator returned for Tfd items.
        /// </summary>
        private void SetPrices(BasketItemDto basketItem, BasketItemDescription result)
        {
            result.Currency = basketItem.Currency;
            result.NetPrice = basketItem.NetPrice;
            result.DiscountedNetPrice = basketItem.DiscountedNetPrice;
            result.BasicPrice = basketItem.BasicPrice;
        }
    }
}
