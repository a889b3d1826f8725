/*
 * Contract for listing and reading one family's item details and for overwriting a stored detail
 * found by id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;

namespace Basket.Database.Repositories
{
    public interface IBasketItemDetailsRepository<T> where T : BasketItemDetail
    {
        Task<ICollection<T>> Get();
        Task<T> GetAsync(int id);
        Task UpdateAsync(int id, T detail);
    }
}
