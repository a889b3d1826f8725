/*
 * Kinds of condition a discount can come from. EF stores enums as integers by default, so
 * reordering members would change the meaning of saved rows.
 */
namespace Basket.Models.Entities
{
    public enum ConditionTypesEnum
    {
        ConfiguratorType,
        InvoiceFees,
        Potential,
        TradeType,
        StepsMin,
        StepsAverage,
        StepsBySeries,
        PickupFee,
        KnifeDiscount,
        CostIncrease
    }
}
