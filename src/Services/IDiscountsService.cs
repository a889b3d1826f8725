/*
 * Discount contract over basket entities: discounts apply asynchronously to a whole basket or one
 * item, while prices are calculated synchronously.
 */
using System.Threading.Tasks;
using Basket.Models.Entities;

namespace Basket.Services
{
    public interface IDiscountsService
    {
        Task ApplyDiscountsAsync(Models.Entities.Basket basket);
        Task ApplyDiscountsAsync(Models.Entities.Basket basket, BasketItem item);
        void CalculatePrices(Models.Entities.Basket basket);
    }
}
