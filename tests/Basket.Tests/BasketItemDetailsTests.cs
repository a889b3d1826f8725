/*
 * Exercises the offer item detail endpoints through the shared BasketApi fixture. Each test makes
 * a new offer holding one item with one detail, so it never touches another test's data, and then
 * patches that detail. One test checks that the change is stored and shows up both by id and in
 * the full list. The other checks that a body whose id differs from the route is refused and
 * leaves the stored value as it was.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class BasketItemDetailsTests
    {
        private readonly BasketApi _api;

        public BasketItemDetailsTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Returns the detail as stored, with its real Id. Single fails the test unless exactly one
        /// item and one detail come back. The fresh GUID reference keeps offers apart.
        /// </summary>
        private async Task<OfferItemDetailDto> CreateDetailAsync() => (await _api.CreateAsync(new OfferDto
        {
            Reference = Guid.NewGuid().ToString(),
            Items = { new OfferItemDto { Quantity = 1, Details = { new OfferItemDetailDto { Key = "Color", Value = "RAL 9016" } } } }
        })).Items.Single().Details.Single();

        [Fact]
        public async Task Details_are_listed_read_and_updated()
        {
            var detail = await CreateDetailAsync();
            var client = _api.CreateClient();
            // Value and the unset Price both change, so the read-back shows that the patch stored
            // each field.
            detail.Value = "RAL 7016";
            detail.Price = 12.5m;

            (await client.PatchAsync($"api/OfferItemDetails/{detail.Id}", BasketApi.Json(detail))).EnsureSuccessStatusCode();

            var stored = await client.GetFromJsonAsync<OfferItemDetailDto>($"api/OfferItemDetails/{detail.Id}");
            Assert.Equal(("Color", "RAL 7016", 12.5m), (stored.Key, stored.Value, stored.Price));
            // The list holds the details of every test that has run, so the check looks only for
            // this id with its new value.
            Assert.Contains(await client.GetFromJsonAsync<List<OfferItemDetailDto>>("api/OfferItemDetails"), listed => listed.Id == detail.Id && listed.Value == "RAL 7016");
        }

        [Fact]
        public async Task Updating_a_detail_under_another_id_is_refused()
        {
            var detail = await CreateDetailAsync();
            var client = _api.CreateClient();
            var value = detail.Value;
            detail.Value = "changed";

            // The route names the next id, which may be another test's detail or none; either way
            // the request must fail.
            var response = await client.PatchAsync($"api/OfferItemDetails/{detail.Id + 1}", BasketApi.Json(detail));

            // Only failure is required, not any particular status code.
            Assert.False(response.IsSuccessStatusCode);
            // Reading back by the real id shows that the refused patch changed nothing.
            Assert.Equal(value, (await client.GetFromJsonAsync<OfferItemDetailDto>($"api/OfferItemDetails/{detail.Id}")).Value);
        }
    }
}
