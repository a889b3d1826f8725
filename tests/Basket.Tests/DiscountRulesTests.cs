/*
 * Checks which of a company's discount conditions reach an offer item and how they combine into
 * item and offer totals.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class DiscountRulesTests
    {
        private readonly BasketApi _api;

        public DiscountRulesTests(BasketApi api)
        {
            _api = api;
        }

        [Fact]
        public async Task An_item_gets_its_highest_reached_step_and_every_other_condition_of_its_tag_and_company()
        {
            var companyId = BasketApi.NewCompanyId();
            // The tags "iso45" and "ISO45" still apply to an "Iso45" item, so tags are matched
            // without regard to case.
            await _api.AddConditionAsync(companyId, "iso45", ConditionTypesEnum.InvoiceFees, 2);
            await _api.AddConditionAsync(companyId, "ISO45", ConditionTypesEnum.TradeType, 10);
            // Quantity 12 reaches the step thresholds 5 and 10 but not 20. Only the highest step
            // reached, StepsBySeries at 7 percent, is applied.
            await _api.AddConditionAsync(companyId, "Iso45", ConditionTypesEnum.StepsMin, 5, threshold: 5);
            await _api.AddConditionAsync(companyId, "Iso45", ConditionTypesEnum.StepsBySeries, 7, threshold: 10);
            await _api.AddConditionAsync(companyId, "Iso45", ConditionTypesEnum.StepsAverage, 9, threshold: 20);
            // Neither the Iso70 condition nor the other company's Iso45 condition may appear on
            // the item.
            await _api.AddConditionAsync(companyId, "Iso70", ConditionTypesEnum.Potential, 50);
            await _api.AddConditionAsync(BasketApi.NewCompanyId(), "Iso45", ConditionTypesEnum.Potential, 50);

            var offer = await _api.CreateAsync(new OfferDto
            {
                CompanyId = companyId,
                Reference = Guid.NewGuid().ToString(),
                DiscountPercentage = 10,
                Items = { new OfferItemDto { ProductType = "Iso45", Quantity = 12, NetPrice = 100 } }
            });

            var item = offer.Items.Single();
            Assert.Equal(new[] { "TradeType", "StepsBySeries", "InvoiceFees" }, item.Discounts.Select(discount => discount.Type));
            // 12 × 100 = 1200. Then × 0.90 (TradeType) = 1080, × 0.93 (StepsBySeries) = 1004.4,
            // and × 0.98 (InvoiceFees) = 984.312. The item value is not rounded.
            Assert.Equal(984.312m, item.DiscountedNetPrice);
            // The sum of positions rounds to 984.31. The offer's 10 percent discount is 98.43,
            // leaving a net of 885.88. VAT at 19 percent is 168.32, and the gross is 1054.20.
            Assert.Equal((984.31m, 98.43m, 885.88m, 168.32m, 1054.20m),
                (offer.TotalSumOfPositions, offer.DiscountValue, offer.TotalNetPrice, offer.TotalVatValue, offer.TotalGrossPrice));
        }
    }
}
