namespace Basket.PostProcessing
{
    /// <summary>
    /// Registry of modifiers that run over basket item DTOs.
    /// </summary>
    public interface IBasketItemsModifiersRegistry : IModifiersRegistry<ModifierProcessingContext>
    {
    }
}
