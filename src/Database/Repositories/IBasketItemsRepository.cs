using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;

namespace Basket.Database.Repositories
{
    public interface IBasketItemsRepository<T> where T : BasketItem
    {
        Task<T> GetAsync(int id);
        Task<T> CreateAsync(T item);
        Task CreateListAsync(IEnumerable<T> items);
        /// <summary>
        /// Stores the item in place of the stored one; its details and discounts replace the
        /// stored ones.
        /// </summary>
        Task UpdateAsync(T item);
        Task DeleteAsync(int id);
    }
}
