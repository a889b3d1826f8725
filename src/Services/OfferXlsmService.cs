/*
 * Ties the basket spreadsheet export to offers, passing IXlsmService and the offer repository
 * unchanged to BasketXlsmService.
 */
using Basket.Database.Repositories;
using Basket.Models.Entities;
using NovoXlsmGenerator.Services;

namespace Basket.Services
{
    public class OfferXlsmService : BasketXlsmService<Offer>
    {
        public OfferXlsmService(IXlsmService xlsmService, IBasketsRepository<Offer> basketsRepository)
            : base(xlsmService, basketsRepository)
        {
        }
    }
}
