/*
 * Turns a company's discount conditions into discount records on basket items and recomputes the
 * basket's totals. `ApplyDiscountsAsync` loads the conditions for the basket's company and builds
 * a sorted discount list for each affected item. Each list goes to the subclass through
 * `SetDiscountsList`. `CalculatePrices` then compounds each item's discounts, sums the positions,
 * subtracts the basket-level percentage discount and adds VAT from configuration.
 * `RoundAfterCalculation` chooses between rounding every intermediate step and rounding only the
 * stored totals.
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
    /// <summary>
    /// `TItem` is the concrete item type that every item passed to `UpdateDiscounts` is cast to.
    /// `TDiscount` needs a parameterless constructor so `DiscountFromCondition` can create it.
    /// </summary>
    public abstract class BasketDiscountsService<TItem, TDiscount> : IDiscountsService
        where TItem : BasketItem
        where TDiscount : BasketDiscount, new()
    {
        protected readonly IConditionsRepository ConditionsRepository;
        protected readonly IConfiguration Configuration;
        /// <summary>
        /// When true, each compounded price, item line total and derived total is rounded to two
        /// decimals before the next step uses it. When false, full precision is kept and only the
        /// values stored on the basket are rounded.
        /// </summary>
        public bool RoundAfterCalculation { get; set; } = false;

        protected BasketDiscountsService(IConditionsRepository conditionsRepository,
            IConfiguration configuration)
        {
            ConditionsRepository = conditionsRepository;
            Configuration = configuration;
        }

        /// <summary>
        /// Receives the newly built, sorted list for one item. This class keeps no copy;
        /// `CalculateSingleItemNetPrice` later reads `basketItem.Discounts`.
        /// </summary>
        protected abstract void SetDiscountsList(TItem basketItem,
            List<TDiscount> list);

        /// <summary>
        /// An item for which this returns false gets an empty discount list and is left out of
        /// `TotalSumOfPositions`. Its `DiscountedNetPrice` is still set.
        /// </summary>
        protected virtual Func<BasketItem, bool> CalculationsPredicate => model => true;

        public async Task ApplyDiscountsAsync(Models.Entities.Basket basket)
        {
            // A null basket or item list leaves everything unchanged, including the totals.
            if (basket?.Items == null) return;
            await UpdateDiscounts(basket.CompanyId, basket.Items);
            CalculatePrices(basket);
        }

        public async Task ApplyDiscountsAsync(Models.Entities.Basket basket, BasketItem item)
        {
            if (basket?.Items == null || item == null) return;
            // Only this item's discounts are rebuilt, but `CalculatePrices` still recomputes
            // totals over every item in the basket.
            await UpdateDiscounts(basket.CompanyId, new[] { item });
            CalculatePrices(basket);
        }

        private async Task UpdateDiscounts(int companyId, IEnumerable<BasketItem> items)
        {
            var conditions = await ConditionsRepository.GetAsync(companyId);
            foreach (var basketItem in items)
            {
                var discounts = CalculateDiscounts(basketItem, conditions);
                // The cast throws `InvalidCastException` for an item that is not a `TItem`.
                SetDiscountsList((TItem) basketItem, discounts.ToList());
            }
        }

        private IEnumerable<TDiscount> CalculateDiscounts(BasketItem item,
            IEnumerable<Condition> conditions)
        {
            Condition max = null;
            var result = new List<TDiscount>();
            if (!CalculationsPredicate(item))
            {
                return result;
            }
            // Matching is case-insensitive, and conditions with a blank `DiscountTag` never apply.
            var sameProductConditions = conditions.Where(c =>
                !string.IsNullOrWhiteSpace(c.DiscountTag) &&
                c.DiscountTag.Equals(item.ProductType, StringComparison.InvariantCultureIgnoreCase));
            foreach (var condition in sameProductConditions)
            {
                var scaledConditions = new List<ConditionTypesEnum>
                    {ConditionTypesEnum.StepsBySeries, ConditionTypesEnum.StepsMin, ConditionTypesEnum.StepsAverage};
                if (scaledConditions.Contains(condition.ConditionType))
                {
                    // Of the tiered conditions, only the one with the highest threshold the
                    // quantity reaches is kept. Example: thresholds 10, 50 and 100 with quantity
                    // 60 select the 50 tier. On equal thresholds the first one seen wins, because
                    // the comparison is strict.
                    if (item.Quantity >= condition.Threshold && (max == null || max.Threshold < condition.Threshold))
                    {
                        max = condition;
                    }
                }
                else
                {
                    // Non-tiered conditions apply regardless of quantity.
                    result.Add(DiscountFromCondition(condition, item.Id));
                }
            }
            if (max != null)
            {
                result.Add(DiscountFromCondition(max, item.Id));
            }

            // The order fixed here is the order in which `CalculateSingleItemNetPrice` compounds
            // the discounts. With per-step rounding on, that order can change the final cents.
            return result.OrderBySequence(Extensions.SortOrders.DiscountSortOrder, x => x.ConditionType);
        }

        private static TDiscount DiscountFromCondition(Condition condition, int parentId)
        {
            return new TDiscount
            {
                Description = GetGermanConditionString(condition.ConditionType),
                Value = condition.Value,
                ConditionType = condition.ConditionType,
                BasketItemId = parentId,
            };
        }

        /// <summary>
        /// All three tiered types share one label. Any type not listed gets the fallback label.
        /// </summary>
        private static string GetGermanConditionString(ConditionTypesEnum conditionType)
            => conditionType switch
            {
                ConditionTypesEnum.ConfiguratorType => "Konfiguratorrabatt",
                ConditionTypesEnum.InvoiceFees => "Rechnungsnachlass",
                ConditionTypesEnum.Potential => "Potentialrabatt",
                ConditionTypesEnum.TradeType => "Handelsrabatt",
                ConditionTypesEnum.StepsMin => "Staffelrabatt",
                ConditionTypesEnum.StepsAverage => "Staffelrabatt",
                ConditionTypesEnum.StepsBySeries => "Staffelrabatt",
                ConditionTypesEnum.PickupFee => "Abholvergütung",
                ConditionTypesEnum.KnifeDiscount => "Messerabatt",
                ConditionTypesEnum.CostIncrease => "Teuerungszuschlag",
                _ => "UnbekannterRabatt"
            };

        private decimal CalculateSingleItemNetPrice(BasketItem basketItem)
        {
            decimal netPrice = basketItem.NetPrice;
            if (basketItem.Discounts != null)
            {
                foreach (var discount in basketItem.Discounts)
                {
                    // `Value` is a percentage of the already discounted price, so discounts
                    // compound. Example: 100 with 10% then 5% gives 90, then 85.5.
                    var discountedPrice = netPrice - netPrice * (discount.Value / 100);
                    netPrice = RoundAfterCalculation ? Round2Digits(discountedPrice) : discountedPrice;
                }
            }

            return RoundAfterCalculation ? Round2Digits(netPrice) : netPrice;
        }

        /// <summary>
        /// All four totals are reset first, so a basket with no items ends with zero totals.
        /// </summary>
        public void CalculatePrices(Models.Entities.Basket basket)
        {
            basket.TotalSumOfPositions = decimal.Zero;
            basket.DiscountValue = decimal.Zero;
            basket.TotalNetPrice = decimal.Zero;
            basket.TotalGrossPrice = decimal.Zero;

            var basketTotalSumOfPositions = 0M;
            foreach (var item in basket.Items)
            {
                // Unit price after discounts multiplied by quantity gives the line total for the
                // item.
                item.DiscountedNetPrice = (CalculateSingleItemNetPrice(item) * item.Quantity);
                if (CalculationsPredicate(item))
                {
                    basketTotalSumOfPositions += RoundAfterCalculation
                        ? Round2Digits(item.DiscountedNetPrice)
                        : item.DiscountedNetPrice;
                }
            }

            // This stored sum is always rounded, whatever `RoundAfterCalculation` says.
            basket.TotalSumOfPositions = Round2Digits(basketTotalSumOfPositions);

            var basketDiscountValue = default(decimal);
            if (basket.DiscountPercentage > decimal.Zero)
            {
                // `DiscountPercentage` is a percentage. Example: positions summing to 200 at 5%
                // give 10. Zero or negative percentages leave the discount at 0.
                basketDiscountValue = (RoundAfterCalculation ? basket.TotalSumOfPositions : basketTotalSumOfPositions) *
                                      basket.DiscountPercentage * 0.01M;
            }

            basket.DiscountValue = Round2Digits(basketDiscountValue);

            // With rounding on, net is the difference of the two stored, rounded values. Otherwise
            // it comes from the unrounded values and is rounded once below.
            var totalNetPrice = RoundAfterCalculation
                ? (basket.TotalSumOfPositions - basket.DiscountValue)
                : (basketTotalSumOfPositions - basketDiscountValue);

            basket.TotalNetPrice = Round2Digits(totalNetPrice);

            // A missing or non-integer `VatPercentage` setting leaves `taxValue` at 0, so gross
            // equals net. Only whole percentages are possible.
            int.TryParse(Configuration["VatPercentage"], out int taxValue);

            // Example: net 100 with `taxValue` 19 gives 100 × 1.19 = 119.
            var totalGrossPrice = (RoundAfterCalculation ? basket.TotalNetPrice : totalNetPrice) *
                                  (1M + taxValue * 0.01M);

            basket.TotalGrossPrice = Round2Digits(totalGrossPrice);
            // VAT is taken as the difference of the two rounded totals, so net plus VAT always
            // equals gross exactly.
            basket.TotalVatValue = basket.TotalGrossPrice - basket.TotalNetPrice;
            basket.VatPercentage = taxValue;
        }
        
        /// <summary>
        /// Midpoints round away from zero, e.g. 2.345 becomes 2.35 rather than the
        /// banker's-rounding 2.34.
        /// </summary>
        private static decimal Round2Digits(decimal value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);
    }
}
