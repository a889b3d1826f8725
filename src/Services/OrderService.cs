/*
 * Ties the generic basket service to orders and changes one step: PublishOnUpdateAsync publishes
 * the order, mapped to OrderDto, on the endpoint. Storage, modifiers and discounts through
 * OrderDiscountsService stay in BasketService.
 */
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.PostProcessing;
using Basket.Types;

namespace Basket.Services
{
    public class OrderService : BasketService<Order, OrderDto>
    {
        public OrderService(IBasketsRepository<Order> basketsRepository,
            OrderDiscountsService discountsService,
            INCPublishEndpoint publishEndpoint,
            IMapper mapper,
            IBasketItemsModifiersRegistry modifiersRegistry)
            : base(basketsRepository, discountsService, publishEndpoint, mapper, modifiersRegistry)
        {
        }

        /// <summary>
        /// A submitted order goes out on the bus as it is stored.
        /// </summary>
        protected override Task PublishOnUpdateAsync(Order entity)
        {
            // The message is the DTO, not the entity. Returning the publish task itself lets the
            // caller await it.
            return PublishEndpoint.Publish(Mapper.Map<OrderDto>(entity));
        }
    }
}
