/*
 * Integration tests for the basket API's create, list, read, update, delete and submit paths, for
 * both offers and orders, run through the shared BasketApi fixture. Each test makes its own
 * baskets with a fresh Guid reference, and usually a new company id, so data from other tests in
 * the same fixture cannot match. The checks cover item renumbering, discounts taken from company
 * conditions, derived totals, JSON:API error bodies, and the message published when an order is
 * submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Models.Entities;
using Basket.Types;
using MassTransit.Testing;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Basket.Tests
{
    /// <summary>
    /// Puts the class in the xUnit collection named after BasketApi, so its tests never run in
    /// parallel with other classes in that collection, and the fixture reaches them through the
    /// constructor.
    /// </summary>
    [Collection(nameof(BasketApi))]
    public class BasketsTests
    {
        private readonly BasketApi _api;

        public BasketsTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Theory data with one offer and one order holding the same two items. The first item has
        /// Index 7 and the second keeps the default, yet the test expects 0 and 1 back, so the
        /// server assigns the indexes itself.
        /// </summary>
        public static IEnumerable<object[]> Baskets()
        {
            yield return new object[] { new OfferDto { Items = { new OfferItemDto { ProductType = "Iso45", Quantity = 2, NetPrice = 100, Index = 7 }, new OfferItemDto { ProductType = "Iso20", Quantity = 1, NetPrice = 50 } } } };
            yield return new object[] { new OrderDto { Items = { new OrderItemDto { ProductType = "Iso45", Quantity = 2, NetPrice = 100, Index = 7 }, new OrderItemDto { ProductType = "Iso20", Quantity = 1, NetPrice = 50 } } } };
        }

        [Theory]
        [MemberData(nameof(Baskets))]
        public async Task Creating_a_basket_numbers_its_items_and_prices_them_from_the_company_conditions<T>(T basket) where T : BasketDto
        {
            basket.CompanyId = BasketApi.NewCompanyId();
            basket.Reference = Guid.NewGuid().ToString();
            // Gives the new company a 10 percent TradeType condition for Iso45 only, so the Iso20
            // item stays at full price.
            await _api.AddConditionAsync(basket.CompanyId, "Iso45", ConditionTypesEnum.TradeType, 10);

            var created = await _api.CreateAsync(basket);

            // Worked totals: Iso45 is 2 × 100 = 200, and 10 percent off gives 180. Iso20 is 1 × 50
            // = 50. The net total is 180 + 50 = 230, and 19 percent VAT gives a gross of 273.70.
            Assert.Equal(new[] { 0, 1 }, created.Items.Select(item => item.Index));
            Assert.Equal("Handelsrabatt", Assert.Single(created.Items.First().Discounts).Description);
            Assert.Equal(180m, created.Items.First().DiscountedNetPrice);
            Assert.Equal(230m, created.TotalNetPrice);
            Assert.Equal(273.70m, created.TotalGrossPrice);
            Assert.Equal(19, created.VatPercentage);
            // Reads the list route for the basket type. The Assert.Single predicate requires
            // exactly one listed basket with the created id.
            var listed = await _api.CreateClient().GetFromJsonAsync<List<T>>(BasketApi.Route<T>());
            Assert.Equal(230m, Assert.Single(listed, stored => stored.Id == created.Id).TotalNetPrice);
        }

        [Fact]
        public async Task Reading_an_unknown_basket_answers_404_with_a_json_api_error()
        {
            // A random Guid finds no offer. The test expects 404, the JSON:API media type, and
            // exactly one error entry that also carries 404.
            var response = await _api.CreateClient().GetAsync($"api/Offers/{Guid.NewGuid()}");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.Equal("application/vnd.api+json", response.Content.Headers.ContentType.MediaType);
            var error = (await response.Content.ReadFromJsonAsync<JsonApiResponses.RootErrorJsonApi>()).errors.data.Single();
            Assert.Equal(HttpStatusCode.NotFound, error.Status);
        }

        [Fact]
        public async Task Updating_a_basket_replaces_its_items_and_keeps_a_blank_reference()
        {
            // Creates an offer with a single item, then sends it back with a blank reference (" ")
            // and an entirely new item list.
            var offer = await _api.CreateAsync(new OfferDto { CompanyId = BasketApi.NewCompanyId(), Reference = Guid.NewGuid().ToString(), Items = { new OfferItemDto { Name = "old", Quantity = 1, NetPrice = 10 } } });
            var reference = offer.Reference;
            offer.Reference = " ";
            offer.Items = new List<OfferItemDto> { new OfferItemDto { Name = "new", Quantity = 3, NetPrice = 20 } };

            var response = await _api.CreateClient().PatchAsync($"api/Offers/{offer.Id}", BasketApi.Json(offer));

            response.EnsureSuccessStatusCode();
            var stored = await _api.GetAsync<OfferDto>(offer.Id);
            // The blank reference does not overwrite the stored one. The item list is replaced,
            // not merged, so only "new" remains, at 3 × 20 = 60.
            Assert.Equal(reference, stored.Reference);
            Assert.Equal("new", Assert.Single(stored.Items).Name);
            Assert.Equal(60m, stored.TotalNetPrice);
        }

        [Fact]
        public async Task Updating_a_basket_refuses_another_baskets_reference_and_another_id_in_the_body()
        {
            var companyId = BasketApi.NewCompanyId();
            var taken = await _api.CreateAsync(new OrderDto { CompanyId = companyId, Reference = Guid.NewGuid().ToString() });
            var order = await _api.CreateAsync(new OrderDto { CompanyId = companyId, Reference = Guid.NewGuid().ToString() });
            var client = _api.CreateClient();

            // Gives this order the reference already used by the other order of the same company;
            // the test expects 422.
            var sameReference = await client.PatchAsync($"api/Orders/{order.Id}", BasketApi.Json(new OrderDto { Id = order.Id, Reference = taken.Reference }));
            // The URL names the taken order while the body carries the other order's id; the test
            // expects 500.
            var otherId = await client.PatchAsync($"api/Orders/{taken.Id}", BasketApi.Json(new OrderDto { Id = order.Id, Reference = "other" }));

            Assert.Equal(HttpStatusCode.UnprocessableEntity, sameReference.StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, otherId.StatusCode);
            // Neither rejected PATCH may change a stored reference.
            Assert.Equal(order.Reference, (await _api.GetAsync<OrderDto>(order.Id)).Reference);
            Assert.Equal(taken.Reference, (await _api.GetAsync<OrderDto>(taken.Id)).Reference);
        }

        [Fact]
        public async Task Deleting_a_basket_removes_it()
        {
            // Deleting answers 204, and a later GET of the same id answers 404.
            var offer = await _api.CreateAsync(new OfferDto { Reference = Guid.NewGuid().ToString(), Items = { new OfferItemDto { Quantity = 1 } } });
            var client = _api.CreateClient();

            var response = await client.DeleteAsync($"api/Offers/{offer.Id}");

            Assert.Equal(HttpStatusCode.NoContent, response.StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"api/Offers/{offer.Id}")).StatusCode);
        }

        [Fact]
        public async Task Submitting_an_order_publishes_it_with_the_request_id_as_correlation_id()
        {
            // Submitting means PATCHing the order with Submitted set to true.
            var order = await _api.CreateAsync(new OrderDto { Reference = Guid.NewGuid().ToString() });
            var requestId = Guid.NewGuid();
            order.Submitted = true;
            var client = _api.CreateClient();
            // The RequestId header is set on the client defaults so the PATCH sends it; the test
            // expects it back as the message's correlation id.
            client.DefaultRequestHeaders.Add("RequestId", requestId.ToString());

            (await client.PatchAsync($"api/Orders/{order.Id}", BasketApi.Json(order))).EnsureSuccessStatusCode();

            // Takes the MassTransit test harness from the app's service provider and looks for a
            // published OrderDto whose id and CorrelationId both match.
            var harness = _api.Services.GetRequiredService<ITestHarness>();
            Assert.True(await harness.Published.Any<OrderDto>(message => message.Context.Message.Id == order.Id && message.Context.CorrelationId == requestId));
        }
    }
}
