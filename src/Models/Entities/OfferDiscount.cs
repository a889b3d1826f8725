/*
 * Offer-family discount, a type of its own so offer items hold only offer discounts.
 */
namespace Basket.Models.Entities
{
    public class OfferDiscount : BasketDiscount
    {
    }
}
