/*
 * Offer detail DTO; it adds only its type to BasketItemDetailDto.
 */
namespace Basket.Types
{
    public class OfferItemDetailDto : BasketItemDetailDto
    {
    }
}
