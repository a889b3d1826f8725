using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace Basket.Database.Repositories
{
    public interface IBasketsRepository<T> where T : Models.Entities.Basket
    {
        Task<T> GetAsync(Guid id);
        Task<ICollection<T>> GetAsync();
        Task CreateAsync(T basket);
        /// <summary>
        /// Saves a basket read through this repository, or replaces the stored one, items
        /// included, by a basket built from a request.
        /// </summary>
        Task UpdateAsync(T basket);
        Task DeleteAsync(Guid id);
        /// <summary>
        /// A basket with this reference other than the one with the given id.
        /// </summary>
        Task<T> GetByReferenceAsync(string reference, Guid? id = null);
        Task<ICollection<T>> FilterByAsync(Expression<Func<T, bool>> predicate);
        Task SaveChangesAsync();
    }
}
