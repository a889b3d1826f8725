/*
 * Contract for basket item storage by int id, batch creation, index updates and OpenCatalog
 * import. The import has two overloads, one taking raw XML text and one an already built Cart,
 * both scoped to a basket Guid and product type and returning the created items.
 */
using System;
using Basket.Models.OpenCatalog;
using Basket.Types;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Basket.Services
{
    public interface IBasketItemService<TDto>
        where TDto : BasketItemDto
    {
        Task<TDto> GetAsync(int id);
        Task<TDto> CreateAsync(TDto itemDto);
        Task<List<TDto>> CreateListAsync(List<TDto> listOfitemDto);
        Task UpdateAsync(TDto itemDto);
        Task DeleteAsync(int id);
        Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, string xml);
        Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, Cart cart);
        Task UpdateIndexAsync(int id, int newValue);
    }
}
