/*
 * Describes one item as a list of captioned groups together with its currency and three prices.
 * AddGroup creates a group, appends it to Groups and returns it so the caller can fill in its
 * elements; with the default list, groups keep the order in which they were added.
 */
using System.Collections.Generic;

namespace Basket.Overview
{
    /// <summary>
    /// An item described in captioned groups of elements, with its prices.
    /// </summary>
    public class BasketItemDescription : IBasketItemDescriptionGroupsContainer
    {
        public ICollection<BasketItemDescriptionGroup> Groups { get; set; } = new List<BasketItemDescriptionGroup>();
        public string Currency { get; set; }
        public decimal NetPrice { get; set; }
        public decimal DiscountedNetPrice { get; set; }
        public decimal BasicPrice { get; set; }

        public BasketItemDescriptionGroup AddGroup(string caption, decimal? price = null)
        {
            var group = new BasketItemDescriptionGroup { Caption = caption, Price = price };
            Groups.Add(group);
            return group;
        }
    }
}
