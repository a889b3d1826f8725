/*
 * Generic EF repository over one family's basket items, always read with their details and
 * discounts. UpdateAsync replaces an item in two saves: it first deletes the stored details and
 * discounts, then attaches the incoming item so its own ones are inserted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Basket.Exceptions;
using Basket.Models.Entities;
using Microsoft.EntityFrameworkCore;

namespace Basket.Database.Repositories
{
    public class BasketItemsRepository<T> : IBasketItemsRepository<T> where T : BasketItem
    {
        private readonly BasketContext _context;

        public BasketItemsRepository(BasketContext context)
        {
            _context = context;
        }

        /// <summary>
        /// String paths name the derived lists, since the base Details and Discounts are ignored by
        /// the model.
        /// </summary>
        private IQueryable<T> Items => _context.Set<T>().Include("Details").Include("Discounts");

        public Task<T> GetAsync(int id) => Items.FirstOrDefaultAsync(i => i.Id == id);

        public async Task<T> CreateAsync(T item)
        {
            // Add inserts the whole graph; after the save the item carries its generated Id, which
            // is why it is returned.
            _context.Add(item);
            await _context.SaveChangesAsync();
            return item;
        }

        public async Task CreateListAsync(IEnumerable<T> items)
        {
            _context.AddRange(items);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateAsync(T item)
        {
            var stored = await GetAsync(item.Id) ?? throw new ResourceNotFoundException(item.Id, typeof(T).Name);
            // The old children are deleted and saved before the incoming graph is attached, so the
            // new ones are inserted as rows of their own instead of being merged.
            _context.RemoveRange(stored.Details);
            _context.RemoveRange(stored.Discounts);
            await _context.SaveChangesAsync();
            // Detaching the stored item frees its key, so the incoming instance with the same Id
            // can be tracked.
            _context.Entry(stored).State = EntityState.Detached;
            // Add marks the whole graph Added; switching only the root to Modified makes the item
            // row an update while its children stay inserts.
            _context.Add(item).State = EntityState.Modified;
            await _context.SaveChangesAsync();
        }

        public async Task DeleteAsync(int id)
        {
            // Loading through Items tracks the details and discounts, so EF deletes them along
            // with the item.
            _context.Remove(await GetAsync(id) ?? throw new ResourceNotFoundException(id, typeof(T).Name));
            await _context.SaveChangesAsync();
        }
    }
}
