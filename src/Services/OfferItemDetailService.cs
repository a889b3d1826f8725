/*
 * Binds the generic detail service to offer item details, passing the offer detail repository and
 * mapper to the base unchanged.
 */
using AutoMapper;
using Basket.Database.Repositories;
using Basket.Models.Entities;
using Basket.Types;

namespace Basket.Services
{
    public class OfferItemDetailService : BasketItemDetailService<OfferItemDetail, OfferItemDetailDto>
    {
        public OfferItemDetailService(IBasketItemDetailsRepository<OfferItemDetail> repository, IMapper mapper)
            : base(repository, mapper)
        {
        }
    }
}
