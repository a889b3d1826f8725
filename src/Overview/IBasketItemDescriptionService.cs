/*
 * Contract that turns a basket item DTO into its description.
 */
using Basket.Overview.PostProcessing;
using Basket.Types;

namespace Basket.Overview
{
    public interface IBasketItemDescriptionService
    {
        BasketItemDescription GetDescription(BasketItemDto basketItemDto);
    }
}
