/*
 * Declares the item operations the item controller calls: lookup, single and batch creation,
 * update and deletion by int id, and open catalog import into a basket identified by Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Models.OpenCatalog;
using Basket.Types;

namespace Basket.Services
{
    public interface IBasketItemService<T, TI, TD, TDto>
        where TDto : BasketItemDto
        where T : Models.Entities.Basket
        where TI : BasketItem
        where TD : BasketItemDetail
    {
        Task<TDto> GetAsync(int id);
        Task<TDto> CreateAsync(TDto itemDto);
        Task<List<TDto>> CreateListAsync(List<TDto> listOfitemDto);
        Task UpdateAsync(TDto itemDto);
        Task DeleteAsync(int id);
        /// <summary>
        /// The string overload takes the raw request body, while the Cart overload takes items the
        /// controller has already built from form fields.
        /// </summary>
        Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, string xml);
        Task<List<TDto>> ProcessOpenCatalogXml(Guid basketId, string productType, Cart cart);
    }
}
