/*
 * Declares basket operations keyed by Guid: create returns a DTO, update takes the id separately
 * from the body, and listing takes no filter.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Types;

namespace Basket.Services
{
    public interface IBasketService<T,TI,TD,TDto>
        where TDto : BasketDto
        where T : Models.Entities.Basket 
        where TI : BasketItem
        where TD : BasketItemDetail
    {
        Task<TDto> CreateAsync(TDto requestBasketDto);
        Task UpdateAsync(Guid id, TDto requestBasketDto);
        Task<ICollection<TDto>> GetAsync();
        Task<TDto> GetAsync(Guid id);
        Task DeleteAsync(Guid id);
    }
}
