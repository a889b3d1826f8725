/*
 * A basket's summary row: id, reference, submission state and gross total, mapped from the Basket
 * entity.
 */
using System;

namespace Basket.Types
{
    public class BasketTransactionListItemDto
    {
        public Guid Id { get; set; }
        public string Reference { get; set; }
        public bool Submitted { get; set; }
        public decimal TotalGrossPrice { get; set; }
    }
}
