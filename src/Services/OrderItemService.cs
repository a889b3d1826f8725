/*
 * Handles order items on the generic basket item service, which keeps storage, discounts and
 * modifiers. Its one addition turns a catalog cart item into a new order item. BasicPrice and
 * NetPrice both start at the given price, and the name and quantity come from the cart item. For
 * example, a cart item with material number "123" and no unit or variants gets a single
 * MaterialNumber detail.
 */
using System;
using System.Linq;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Models.OpenCatalog;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public class OrderItemService : BasketItemService<Order, OrderItem, OrderItemDto>
    {
        /// <summary>
        /// The order discounts service is what lets the base compute and store discounts of the
        /// order item type.
        /// </summary>
        public OrderItemService(IBasketsRepository<Order> basketsRepository,
            IBasketItemsRepository<OrderItem> basketItemsRepository,
            IMapper mapper, OrderDiscountsService discountsService, IBasketItemsModifiersRegistry modifiersRegistry)
            : base(basketsRepository, basketItemsRepository, mapper, discountsService, modifiersRegistry)
        {
        }

        /// <summary>
        /// The cart item's material number, unit and variants, where it has them, are kept as
        /// details.
        /// </summary>
        protected override OrderItem CreateBasketItem(Guid basketId, string productType, CartItem cartItem, decimal price) => new OrderItem
        {
            BasketId = basketId,
            ProductType = productType,
            Name = cartItem.PartName,
            Quantity = cartItem.Quantity,
            BasicPrice = price,
            NetPrice = price,
            Details = new[] { ("MaterialNumber", cartItem.Value), ("Unit", cartItem.Unit), ("Variants", cartItem.Variants) }
                .Where(detail => detail.Item2 != null)
                .Select(detail => new OrderItemDetail { Key = detail.Item1, Value = detail.Item2 })
                .ToList()
        };
    }
}
