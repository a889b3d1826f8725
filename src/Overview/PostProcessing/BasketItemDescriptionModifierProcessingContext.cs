/*
 * Carries the basket item being described to each description modifier.
 */
using Basket.Types;

namespace Basket.Overview.PostProcessing
{
    public class BasketItemDescriptionModifierProcessingContext
    {
        public BasketItemDto BasketItem { get; set; }
    }
}
