/*
 * Anything exposing a collection of description groups, as BasketItemDescription does.
 */
using System.Collections.Generic;

namespace Basket.Overview
{
    public interface IBasketItemDescriptionGroupsContainer
    {
        ICollection<BasketItemDescriptionGroup> Groups { get; }
    }
}
