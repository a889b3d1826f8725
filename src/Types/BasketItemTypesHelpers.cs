using System;

namespace Basket.Types
{
    public static class BasketItemTypesHelpers
    {
        /// <summary>
        /// Reads a product type by its name in any case, so "TFD" is Tfd; an unknown name throws.
        /// </summary>
        public static BasketItemTypes Parse(string productType) => Enum.Parse<BasketItemTypes>(productType, true);
    }
}
