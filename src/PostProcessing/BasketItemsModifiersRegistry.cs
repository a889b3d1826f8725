/*
 * Modifier registry for basket item DTOs, using ModifierProcessingContext and inherited behaviour.
 */
namespace Basket.PostProcessing
{
    public class BasketItemsModifiersRegistry : 
        ModifiersRegistry<ModifierProcessingContext>, 
        IBasketItemsModifiersRegistry
    {
    }
}
