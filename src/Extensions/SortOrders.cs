/*
 * Fixes the sequence of discount condition types, which differs from the enum's declaration order:
 * InvoiceFees is declared second but comes ninth here, after PickupFee, and StepsBySeries comes
 * before StepsMin.
 */
using Basket.Models.Entities;

namespace Basket.Extensions
{
    public static class SortOrders
    {
        /// <summary>
        /// The order in which an item's discounts are listed and applied.
        /// </summary>
        public static readonly ConditionTypesEnum[] DiscountSortOrder =
        {
            ConditionTypesEnum.ConfiguratorType,
            ConditionTypesEnum.TradeType,
            ConditionTypesEnum.Potential,
            ConditionTypesEnum.StepsBySeries,
            ConditionTypesEnum.StepsMin,
            ConditionTypesEnum.StepsAverage,
            ConditionTypesEnum.KnifeDiscount,
            ConditionTypesEnum.PickupFee,
            ConditionTypesEnum.InvoiceFees,
            ConditionTypesEnum.CostIncrease
        };
    }
}
