/*
 * Reads and updates one kind of basket item detail, converting between the stored detail entities
 * and their DTOs with AutoMapper. There is no create or delete here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Types;

namespace Basket.Services
{
    public abstract class BasketItemDetailService<TDetail, TDto> : 
        IBasketItemDetailService<TDto>
        where TDetail : BasketItemDetail
        where TDto : BasketItemDetailDto
    {
        protected readonly IBasketItemDetailsRepository<TDetail> Repository;
        protected readonly IMapper Mapper;

        protected BasketItemDetailService(IBasketItemDetailsRepository<TDetail> repository, IMapper mapper)
        {
            Repository = repository;
            Mapper = mapper;
        }

        public async Task<IReadOnlyCollection<TDto>> GetAsync()
        {
            var dbItems = await Repository.Get();
            // The mapped list is materialised with `ToList` before it is returned.
            return dbItems.Select(dbItem => Mapper.Map<TDto>(dbItem)).ToList();
        }

        public async Task<TDto> GetAsync(int id) => Mapper.Map<TDto>(await Repository.GetAsync(id));

        public async Task UpdateAsync(int id, TDto detailDto)
        {
            // The DTO is mapped to a new entity, and the repository receives it together with the
            // separate `id`.
            await Repository.UpdateAsync(id, Mapper.Map<TDetail>(detailDto));
        }
    }
}
