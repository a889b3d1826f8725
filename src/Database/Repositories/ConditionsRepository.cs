/*
 * Reads all discount conditions of one company from the keyless Conditions set; the list is empty
 * when the company has none.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Microsoft.EntityFrameworkCore;

namespace Basket.Database.Repositories
{
    public class ConditionsRepository : IConditionsRepository
    {
        private readonly BasketContext _context;

        public ConditionsRepository(BasketContext context)
        {
            _context = context;
        }

        public async Task<IReadOnlyList<Condition>> GetAsync(int companyId) =>
            await _context.Conditions.Where(c => c.CompanyId == companyId).ToListAsync();
    }
}
