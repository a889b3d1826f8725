/*
 * Offer-family item detail, a type of its own so offer details stay apart from order details.
 */
namespace Basket.Models.Entities
{
    public class OfferItemDetail : BasketItemDetail
    {
    }
}
