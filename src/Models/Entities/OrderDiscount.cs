/*
 * Order-family discount, a type of its own so order items hold only order discounts.
 */
namespace Basket.Models.Entities
{
    public class OrderDiscount : BasketDiscount
    {
    }
}
