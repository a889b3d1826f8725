/*
 * Contract for fetching every condition of a company by its id.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;

namespace Basket.Database.Repositories
{
    public interface IConditionsRepository
    {
        Task<IReadOnlyList<Condition>> GetAsync(int companyId);
    }
}
