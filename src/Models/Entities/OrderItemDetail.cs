/*
 * Order-family item detail, a type of its own so order details stay apart from offer details.
 */
namespace Basket.Models.Entities
{
    public class OrderItemDetail : BasketItemDetail
    {
    }
}
