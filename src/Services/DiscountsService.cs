/*
 * Determines discounts for each item of a basket from the company's stored conditions, then
 * computes item and basket totals including VAT. DetermineDiscounts must run before
 * CalculatePrices, because the price pass reads the Discounts list each item was just given. Both
 * passes write their results directly into the basket and its items. The RoundAfterCalculation
 * flag decides whether rounded or exact intermediate values feed each next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Basket.Database.Repositories;
using Basket.Extensions;
using Basket.Models.Entities;
using DocumentCreation.Extensions;
using Microsoft.Extensions.Configuration;

namespace Basket.Services
{
    public class DiscountsService : IDiscountsService
    {
        private readonly IConditionsRepository _conditionsRepository;
        private readonly IConfiguration _configuration;

        /// <summary>
        /// Rounds prices after every calculation to 2 places after comma.
        /// As a result complicated final price values are calculated differently
        /// because rounding is applied after every level of calculation e.g: (price - discount) then subtotal etc. 
        /// </summary>
        public bool RoundAfterCalculation { get; set; } = false;

        public DiscountsService(IConditionsRepository conditionsRepository, IConfiguration configuration)
        {
            _conditionsRepository = conditionsRepository;
            _configuration = configuration;
        }

        public async Task ApplyDiscountsAsync(Models.Entities.Basket basket)
        {
            await DetermineDiscounts(basket);
            CalculatePrices(basket);
        }
        
        private async Task DetermineDiscounts(Models.Entities.Basket basket)
        {
            if (basket.Items == null)
                return;

            // Conditions are loaded once per basket by CompanyId and then matched against each
            // item.
            IReadOnlyList<Condition> conditions = await _conditionsRepository.GetAsync(basket.CompanyId);

            foreach (var basketItem in basket.Items)
            {
                Condition maxCondition = null;
                var basketItemDiscounts = new List<Discount>();
            
                // A condition applies to an item when its DiscountTag equals the item's
                // ProductType, ignoring case. Conditions without a tag never apply.
                var itemConditions = conditions.Where(c =>
                    !string.IsNullOrWhiteSpace(c.DiscountTag) && c.DiscountTag.Equals(basketItem.ProductType, StringComparison.InvariantCultureIgnoreCase));
                foreach (var condition in itemConditions)
                {
                    var thresholdConditions = new List<ConditionTypesEnum>
                    {
                        ConditionTypesEnum.Staffel1, ConditionTypesEnum.Staffel2, ConditionTypesEnum.Staffel3
                    };
                    
                    // Of the tier conditions Staffel1 to Staffel3, only the one with the highest
                    // Threshold not above the quantity is kept. With quantity 25 and thresholds
                    // 10, 20 and 50, the 20 tier wins. On equal thresholds the first one seen
                    // stays. Every other matching condition is added as it is.
                    if (thresholdConditions.Contains(condition.ConditionType))
                    {
                        if (basketItem.Quantity >= condition.Threshold && (maxCondition == null || maxCondition.Threshold < condition.Threshold))
                        {
                            maxCondition = condition;
                        }
                    }
                    else
                    {
                        basketItemDiscounts.Add(DiscountFromCondition(condition));
                    }
                }

                if (maxCondition != null)
                {
                    basketItemDiscounts.Add(DiscountFromCondition(maxCondition));
                }

                // The list is reordered by condition type using the shared discount sort order.
                // Discounts are applied one after another, and with rounding the result can depend
                // on that order.
                basketItem.Discounts = basketItemDiscounts.OrderBySequence(SortOrders.DiscountSortOrder, x => x.ConditionType).ToList();
            }
        }

        private static Discount DiscountFromCondition(Condition condition)
        {
            return new Discount
            {
                Description = GetGermanConditionString(condition.ConditionType),
                Value = condition.Value,
                ConditionType = condition.ConditionType,
            };
        }

        /// <summary>
        /// The tier types Staffel1 to Staffel3 share one label, and any type not listed gets a
        /// generic unknown label.
        /// </summary>
        private static string GetGermanConditionString(ConditionTypesEnum conditionType)
        {
            switch (conditionType)
            {
                case ConditionTypesEnum.Betriebsrabatt:
                    return "Konfiguratorrabatt";
                case ConditionTypesEnum.Rechnungsnachlass:
                    return "Rechnungsnachlass";
                case ConditionTypesEnum.Potential:
                    return "Potentialrabatt";
                case ConditionTypesEnum.Handelsrabatt:
                    return "Handelsrabatt";
                case ConditionTypesEnum.Staffel1:
                case ConditionTypesEnum.Staffel2:
                case ConditionTypesEnum.Staffel3:
                    return "Staffelrabatt";
                case ConditionTypesEnum.Abholvergütung:
                    return "Abholvergütung";
                case ConditionTypesEnum.Messerabatt:
                    return "Messerabatt";
                case ConditionTypesEnum.Teuerungszuschlag:
                    return "Teuerungszuschlag";
                default:
                    return "UnbekannterRabatt";
            }
        }

        private decimal CalculateSingleItemNetPrice(BasketItem basketItem)
        {
            var price = basketItem.NetPrice;
            if (basketItem.Discounts != null)
            {
                foreach (var discount in basketItem.Discounts)
                {
                    // Discount values are percentages applied in turn to the already reduced
                    // price: 100 with 10 then 5 gives 90, then 85.5.
                    var discountedPrice = price - price * (discount.Value / 100);
                    price = RoundAfterCalculation ? Round2Digits(discountedPrice) : discountedPrice;
                }
            }

            return RoundAfterCalculation ? Round2Digits(price) : price;
        }

        private void CalculatePrices(Models.Entities.Basket basket)
        {
            // These four totals are zeroed first, so a basket with null Items returns with them at
            // zero rather than with earlier values.
            basket.TotalSumOfPositions = 0;
            basket.DiscountValue = 0;
            basket.TotalNetPrice = 0;
            basket.TotalGrossPrice = 0;

            if (basket.Items == null)
                return;

            var totalSumOfPositions = decimal.Zero;
            foreach (var basketItem in basket.Items)
            {
                // DiscountedNetPrice is the line total: the discounted unit price times the
                // quantity.
                basketItem.DiscountedNetPrice = CalculateSingleItemNetPrice(basketItem) * basketItem.Quantity;
                totalSumOfPositions += RoundAfterCalculation ? Round2Digits(basketItem.DiscountedNetPrice) : basketItem.DiscountedNetPrice;
            }

            basket.TotalSumOfPositions = Round2Digits(totalSumOfPositions);
            
            var discountValue = decimal.Zero;
            if (basket.DiscountPercentage > 0)
            {
                // The basket-level DiscountPercentage is taken off the summed positions: 200 with
                // 10 gives a DiscountValue of 20.
                discountValue = (RoundAfterCalculation ? basket.TotalSumOfPositions : totalSumOfPositions) * basket.DiscountPercentage * (decimal) 0.01;
            }
            basket.DiscountValue = Round2Digits(discountValue);
            
            var totalNetPrice = RoundAfterCalculation ? basket.TotalSumOfPositions - basket.DiscountValue : totalSumOfPositions - discountValue;
            basket.TotalNetPrice = Round2Digits(totalNetPrice);
            
            // A missing or non-integer VatPercentage setting leaves the rate at 0, so gross equals
            // net.
            int.TryParse(_configuration["VatPercentage"], out var vatPercentage);
            // With net 180 and VAT 19, the gross is 180 * 1.19 = 214.20 and TotalVatValue becomes
            // 34.20.
            decimal getTotalGrossPrice = (RoundAfterCalculation ? basket.TotalNetPrice : totalNetPrice) * ((decimal) 1.0 + vatPercentage * (decimal) 0.01);
            basket.TotalGrossPrice = Round2Digits(getTotalGrossPrice);
            basket.TotalVatValue = basket.TotalGrossPrice - basket.TotalNetPrice;
            basket.VatPercentage = vatPercentage;
        }

        /// <summary>
        /// Midpoints round away from zero, so 2.345 becomes 2.35 rather than the banker's 2.34.
        /// </summary>
        private static decimal Round2Digits(decimal value) => System.Math.Round(value, 2, System.MidpointRounding.AwayFromZero);
    }
}
