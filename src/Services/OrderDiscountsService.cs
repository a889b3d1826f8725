/*
 * Specialises basket discount computation for order items. The base reads the conditions and
 * configuration; this class only decides how a computed list lands on an item.
 */
using System.Collections.Generic;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Microsoft.Extensions.Configuration;

namespace Basket.Services
{
    public class OrderDiscountsService : BasketDiscountsService<OrderItem, OrderDiscount>
    {
        public OrderDiscountsService(IConditionsRepository conditionsRepository, IConfiguration configuration)
            : base(conditionsRepository, configuration)
        {
        }

        protected override void SetDiscountsList(OrderItem basketItem, List<OrderDiscount> list)
        {
            // Assignment replaces the item's whole list, so discounts from an earlier computation
            // are dropped, not merged.
            basketItem.Discounts = list;
        }
    }
}
