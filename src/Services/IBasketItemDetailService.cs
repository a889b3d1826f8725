/*
 * Contract for listing, fetching by int id and updating basket item details.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Types;

namespace Basket.Services
{
    public interface IBasketItemDetailService<TDto>
        where TDto : BasketItemDetailDto
    {
        Task<IReadOnlyCollection<TDto>> GetAsync();
        Task<TDto> GetAsync(int id);
        Task UpdateAsync(int id, TDto detailDto);
    }
}
