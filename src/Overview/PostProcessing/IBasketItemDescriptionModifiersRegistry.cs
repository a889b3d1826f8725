/*
 * Modifier registry for description processing contexts; IncludeModifiers returns the same
 * interface, so calls chain.
 */
using Basket.PostProcessing;

namespace Basket.Overview.PostProcessing
{
    public interface IBasketItemDescriptionModifiersRegistry : IModifiersRegistry<BasketItemDescriptionModifierProcessingContext>
    {
        IBasketItemDescriptionModifiersRegistry IncludeModifiers();
    }
}
