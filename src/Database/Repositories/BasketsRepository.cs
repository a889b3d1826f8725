/*
 * Generic EF repository over offers or orders, read with their items and the items' details and
 * discounts. UpdateAsync tells apart a basket this context already tracks, which just needs a
 * save, from a detached one built from a request, which replaces the stored basket and its items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Basket.Exceptions;
using Microsoft.EntityFrameworkCore;

namespace Basket.Database.Repositories
{
    public class BasketsRepository<T> : IBasketsRepository<T> where T : Models.Entities.Basket
    {
        private readonly BasketContext _context;

        public BasketsRepository(BasketContext context)
        {
            _context = context;
        }

        /// <summary>
        /// The paths reach through the derived Items list to each item's details and discounts.
        /// </summary>
        private IQueryable<T> Baskets => _context.Set<T>().Include("Items.Details").Include("Items.Discounts");

        public Task<T> GetAsync(Guid id) => Baskets.FirstOrDefaultAsync(b => b.Id == id);

        public async Task<ICollection<T>> GetAsync() => await Baskets.ToListAsync();

        public async Task CreateAsync(T basket)
        {
            _context.Add(basket);
            await _context.SaveChangesAsync();
        }

        public async Task UpdateAsync(T basket)
        {
            // A basket read through this repository in the same scope is tracked, so the save at
            // the end is enough for it.
            if (_context.Entry(basket).State == EntityState.Detached)
            {
                var stored = await GetAsync(basket.Id) ?? throw new ResourceNotFoundException(basket.Id.ToString());
                // Stored items go first, and their loaded details and discounts with them, so the
                // incoming items become new rows.
                _context.RemoveRange(stored.Items);
                await _context.SaveChangesAsync();
                // Clearing drops every tracked entity, the stored basket included, so the incoming
                // one with the same Id can be attached.
                _context.ChangeTracker.Clear();
                // Only the basket row is switched to Modified; its items stay Added and are
                // inserted.
                _context.Add(basket).State = EntityState.Modified;
            }

            await _context.SaveChangesAsync();
        }

        public async Task DeleteAsync(Guid id)
        {
            _context.Remove(await GetAsync(id) ?? throw new ResourceNotFoundException(id.ToString()));
            await _context.SaveChangesAsync();
        }

        /// <summary>
        /// With a null id, b.Id != id holds for every basket, so any basket with the reference
        /// matches; items are not loaded.
        /// </summary>
        public Task<T> GetByReferenceAsync(string reference, Guid? id = null) =>
            _context.Set<T>().FirstOrDefaultAsync(b => b.Reference == reference && b.Id != id);

        /// <summary>
        /// The predicate is translated by EF; no includes are applied, so items are not loaded.
        /// </summary>
        public async Task<ICollection<T>> FilterByAsync(Expression<Func<T, bool>> predicate) =>
            await _context.Set<T>().Where(predicate).ToListAsync();

        /// <summary>
        /// Saves changes made to baskets already tracked by this context.
        /// </summary>
        public Task SaveChangesAsync() => _context.SaveChangesAsync();
    }
}
