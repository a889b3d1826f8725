/*
 * Declares read and update operations for basket item details, with int ids and detail DTOs as
 * results.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Types;

namespace Basket.Services
{
    public interface IBasketItemDetailService<TD, TDto>
        where TD : BasketItemDetail
        where TDto : BasketItemDetailDto
    {
        Task<IReadOnlyCollection<TDto>> GetAsync();
        Task<TDto> GetAsync(int id);
        Task UpdateAsync(int id, TDto detailDto);
    }
}
