/*
 * Exercises the order and offer item endpoints through the shared BasketApi fixture: adding one
 * item or a list, refusing items for baskets that do not exist, re-pricing after a quantity
 * change, deleting and reordering. Each discount test takes a fresh company id and inserts its
 * conditions for it, so one test's conditions never reach another's baskets. CreateOrderAsync
 * makes Iso70 doors at a net price of 100 each, one per given quantity. Totals are checked on the
 * order read back from the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class BasketItemsTests
    {
        private readonly BasketApi _api;

        public BasketItemsTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// The quantity doubles as a label: the move test tells the items apart by it.
        /// </summary>
        private Task<OrderDto> CreateOrderAsync(int companyId, params int[] quantities) => _api.CreateAsync(new OrderDto
        {
            CompanyId = companyId,
            Reference = Guid.NewGuid().ToString(),
            Items = quantities.Select(quantity => new OrderItemDto { Name = $"door {quantity}", ProductType = "Iso70", Quantity = quantity, NetPrice = 100 }).ToList()
        });

        [Fact]
        public async Task Adding_items_puts_them_after_the_last_one_and_recomputes_the_basket()
        {
            var companyId = BasketApi.NewCompanyId();
            // The 10 percent Potential condition for Iso70 applies to the typed items only.
            await _api.AddConditionAsync(companyId, "Iso70", ConditionTypesEnum.Potential, 10);
            var order = await CreateOrderAsync(companyId, 1);
            var client = _api.CreateClient();

            var added = await client.PostAsync("api/OrderItems", BasketApi.Json(new OrderItemDto { BasketId = order.Id, ProductType = "Iso70", Quantity = 2, NetPrice = 100 }));
            // The two listed items have no product type, so the Iso70 condition does not reach
            // them.
            var listed = await client.PostAsync("api/OrderItems/List", BasketApi.Json(new List<OrderItemDto>
            {
                new OrderItemDto { BasketId = order.Id, Quantity = 1, NetPrice = 5 },
                new OrderItemDto { BasketId = order.Id, Quantity = 1, NetPrice = 5 }
            }));

            Assert.Equal(HttpStatusCode.Created, added.StatusCode);
            var item = await added.Content.ReadFromJsonAsync<OrderItemDto>();
            // The order already holds one item at index 0, so the added one takes 1.
            Assert.Equal(1, item.Index);
            // Reading the item by id shows it was stored, not just echoed back.
            Assert.Equal(item.Id, (await client.GetFromJsonAsync<OrderItemDto>($"api/OrderItems/{item.Id}")).Id);
            Assert.Equal(HttpStatusCode.Created, listed.StatusCode);
            var stored = await _api.GetAsync<OrderDto>(order.Id);
            // Indexes are sorted before comparing, so the order Items come back in does not
            // matter; the two listed items take 2 and 3.
            Assert.Equal(new[] { 0, 1, 2, 3 }, stored.Items.Select(i => i.Index).OrderBy(i => i));
            // 280 is 100 and 200 less 10 percent, so 90 + 180, plus 5 + 5 for the untyped items;
            // without the discount the total would be 310.
            Assert.Equal(280m, stored.TotalNetPrice);
        }

        [Fact]
        public async Task Adding_items_to_an_unknown_basket_answers_422()
        {
            var client = _api.CreateClient();
            // A fresh GUID matches no basket, for both the single and the list endpoint.
            var response = await client.PostAsync("api/OfferItems", BasketApi.Json(new OfferItemDto { BasketId = Guid.NewGuid(), Quantity = 1 }));
            var listed = await client.PostAsync("api/OfferItems/List", BasketApi.Json(new List<OfferItemDto> { new OfferItemDto { BasketId = Guid.NewGuid(), Quantity = 1 } }));

            // Both endpoints must answer 422 Unprocessable Entity, not 404 or any other failure.
            Assert.Equal(HttpStatusCode.UnprocessableEntity, response.StatusCode);
            Assert.Equal(HttpStatusCode.UnprocessableEntity, listed.StatusCode);
        }

        [Fact]
        public async Task Updating_an_item_to_a_higher_step_replaces_its_discounts()
        {
            var companyId = BasketApi.NewCompanyId();
            // Two steps: 5 percent from quantity 5 and 8 percent from quantity 10, so the item is
            // created with the 5 percent one.
            await _api.AddConditionAsync(companyId, "Iso70", ConditionTypesEnum.StepsMin, 5, threshold: 5);
            await _api.AddConditionAsync(companyId, "Iso70", ConditionTypesEnum.StepsMin, 8, threshold: 10);
            var item = (await CreateOrderAsync(companyId, 5)).Items.Single();
            // The DTO from creation is reused, so the patch body carries the item's own id and
            // basket id.
            item.Quantity = 10;

            (await _api.CreateClient().PatchAsync($"api/OrderItems/{item.Id}", BasketApi.Json(item))).EnsureSuccessStatusCode();

            var stored = await _api.GetAsync<OrderDto>(item.BasketId);
            // Assert.Single fails if the 5 percent discount was kept next to the 8 percent one.
            Assert.Equal(8m, Assert.Single(stored.Items.Single().Discounts).Value);
            // 10 × 100 = 1000, less 8 percent, is 920.
            Assert.Equal(920m, stored.TotalNetPrice);
        }

        [Fact]
        public async Task Deleting_an_item_recomputes_the_totals()
        {
            // A fresh company has no conditions, so the total is plainly 100 + 200 = 300.
            var order = await CreateOrderAsync(BasketApi.NewCompanyId(), 1, 2);

            var response = await _api.CreateClient().DeleteAsync($"api/OrderItems/{order.Items.First().Id}");

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            // Deleting the quantity-1 item leaves the other item's 200.
            Assert.Equal(200m, (await _api.GetAsync<OrderDto>(order.Id)).TotalNetPrice);
            // The same id a second time is 404, so the first delete really removed the row.
            Assert.Equal(HttpStatusCode.NotFound, (await _api.CreateClient().DeleteAsync($"api/OrderItems/{order.Items.First().Id}")).StatusCode);
        }

        [Fact]
        public async Task Moving_an_item_shifts_the_ones_between()
        {
            // Quantities 1 to 4 start at indexes 0 to 3, and Items[3] is the quantity-4 item.
            var order = await CreateOrderAsync(BasketApi.NewCompanyId(), 1, 2, 3, 4);
            var client = _api.CreateClient();

            (await client.PatchAsync($"api/OrderItems/{order.Items[3].Id}/index/1", null)).EnsureSuccessStatusCode();
            (await client.PatchAsync($"api/OrderItems/{order.Items[0].Id}/index/2", null)).EnsureSuccessStatusCode();

            var stored = await _api.GetAsync<OrderDto>(order.Id);
            // Moving 4 to index 1 gives 1, 4, 2, 3. Then moving 1 to index 2 takes it out, leaving
            // 4, 2, 3, and puts it back between 2 and 3, so 4, 2, 1, 3.
            Assert.Equal(new[] { 4, 2, 1, 3 }, stored.Items.OrderBy(item => item.Index).Select(item => item.Quantity));
        }
    }
}
