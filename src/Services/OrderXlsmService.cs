/*
 * Ties the basket spreadsheet export to orders, passing IXlsmService and the order repository
 * unchanged to BasketXlsmService.
 */
using Basket.Database.Repositories;
using Basket.Models.Entities;
using NovoXlsmGenerator.Services;

namespace Basket.Services
{
    public class OrderXlsmService : BasketXlsmService<Order>
    {
        public OrderXlsmService(IXlsmService xlsmService, IBasketsRepository<Order> basketsRepository)
            : base(xlsmService, basketsRepository)
        {
        }
    }
}
