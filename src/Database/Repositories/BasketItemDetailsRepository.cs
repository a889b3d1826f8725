/*
 * Generic EF repository over one family's item details, working on the DbSet of the concrete type
 * T so offer and order details stay apart although they share a table.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Exceptions;
using Basket.Models.Entities;
using Microsoft.EntityFrameworkCore;

namespace Basket.Database.Repositories
{
    public class BasketItemDetailsRepository<T> : IBasketItemDetailsRepository<T> where T : BasketItemDetail
    {
        private readonly BasketContext _context;

        public BasketItemDetailsRepository(BasketContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Loads the whole set with no filter.
        /// </summary>
        public async Task<ICollection<T>> Get() => await _context.Set<T>().ToListAsync();

        /// <summary>
        /// Yields null when no detail has the id; UpdateAsync turns that into
        /// ResourceNotFoundException.
        /// </summary>
        public Task<T> GetAsync(int id) => _context.Set<T>().FirstOrDefaultAsync(d => d.Id == id);

        /// <summary>
        /// Copies the detail's values onto the stored one, which stays with its item.
        /// </summary>
        public async Task UpdateAsync(int id, T detail)
        {
            var stored = await GetAsync(id) ?? throw new ResourceNotFoundException(id, typeof(T).Name);
            // Only properties of the detail object are copied, and the shadow key to the item is
            // not one of them.
            _context.Entry(stored).CurrentValues.SetValues(detail);
            await _context.SaveChangesAsync();
        }
    }
}
