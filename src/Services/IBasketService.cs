/*
 * Contract for basket CRUD by Guid id; unlike the other service interfaces here, TDto has no
 * constraint.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Types;

namespace Basket.Services
{
    public interface IBasketService<TDto>
    {
        Task<TDto> CreateAsync(TDto requestBasketDto);
        Task UpdateAsync(Guid id, TDto requestBasketDto);
        Task<ICollection<TDto>> GetAsync();
        Task<TDto> GetAsync(Guid id);
        Task DeleteAsync(Guid id);
    }
}
