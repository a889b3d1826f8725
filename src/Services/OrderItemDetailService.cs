/*
 * Ties the generic item-detail service to order details and their DTOs, passing the repository and
 * mapper straight to BasketItemDetailService.
 */
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Types;

namespace Basket.Services
{
    public class OrderItemDetailService : BasketItemDetailService<OrderItemDetail, OrderItemDetailDto>
    {
        public OrderItemDetailService(IBasketItemDetailsRepository<OrderItemDetail> repository, IMapper mapper)
            : base(repository, mapper)
        {
        }
    }
}
