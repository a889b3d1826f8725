/*
 * Produces the door list workbook for one basket: it loads the basket, collects the non-blank
 * configurations of its items in item order and hands them with the basket reference to the xlsm
 * service.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Basket.Database.Repositories;
using Basket.Exceptions;
using Basket.Models.Entities;
using NovoXlsmGenerator.DTO;
using NovoXlsmGenerator.Services;

namespace Basket.Services
{
    public abstract class BasketXlsmService<TBasket> : IBasketXlsmService
        where TBasket : Models.Entities.Basket
    {
        protected readonly IXlsmService XlsmService;
        protected readonly IBasketsRepository<TBasket> BasketsRepository;

        protected BasketXlsmService(
            IXlsmService xlsmService,
            IBasketsRepository<TBasket> basketsRepository)
        {
            XlsmService = xlsmService;
            BasketsRepository = basketsRepository;
        }

        public async Task<DoorListGeneratedXlms> GenerateDoorList(Guid id)
        {
            var entity = await BasketsRepository.GetAsync(id);

            if (entity == null)
            {
                throw new ResourceNotFoundException(id.ToString());
            }

            // The query is lazy, so null or blank configurations are filtered out only when the
            // xlsm service enumerates it.
            var configurations = entity.Items
                .Select(item => item.Configuration)
                .Where(x => !string.IsNullOrWhiteSpace(x));

            if (configurations == null)
            {
                throw new ResourceNotFoundException();
            }

            return await XlsmService.GenerateDoorListXlsmAsync(configurations, entity.Reference);
        }
    }
}
