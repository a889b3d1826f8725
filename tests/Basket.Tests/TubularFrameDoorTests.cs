/*
 * Tests that TFD item details are taken from the item's configuration JSON when read, through both
 * the item and the basket routes, and that a configuration without an outer frame leaves stored
 * details as they are. Configuration is public so ItemDescriptionTests can reuse it.
 */
using System;
using System.Linq;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class TubularFrameDoorTests
    {
        /// <summary>
        /// Attributes with dinDirection, lvPosition and two input dimensions. Only the
        /// OuterFrameDimension entry has a height.
        /// </summary>
        public const string Configuration = "{\"data\":{\"base\":{\"data\":{\"attributes\":{\"dinDirection\":\"LEFT\",\"lvPosition\":\"12\","
            + "\"inputDimensions\":[{\"dimensionType\":\"ClearWidth\",\"width\":900},{\"dimensionType\":\"OuterFrameDimension\",\"width\":1000,\"height\":2100}]}}}}}";

        private readonly BasketApi _api;

        public TubularFrameDoorTests(BasketApi api)
        {
            _api = api;
        }

        [Fact]
        public async Task Tfd_items_are_read_with_the_details_of_their_configuration()
        {
            var offer = await _api.CreateAsync(new OfferDto { Reference = Guid.NewGuid().ToString(), Items = { new OfferItemDto { ProductType = "TFD", Quantity = 1, Configuration = Configuration } } });

            var item = await _api.CreateClient().GetFromJsonAsync<OfferItemDto>($"api/OfferItems/{offer.Items.Single().Id}");

            // Expected details: the outer frame as "width mm x height mm" (1000mm x 2100mm), with
            // the ClearWidth entry left out. dinDirection comes back as "dindirection" with value
            // "left", and lvPosition unchanged. Order matters.
            var expected = new[] { ("outerFrameDimension", "1000mm x 2100mm"), ("dindirection", "left"), ("lvPosition", "12") };
            Assert.Equal(expected, item.Details.Select(detail => (detail.Key, detail.Value)));
            // The basket read must give the same details, in the same order, as the single item
            // read.
            Assert.Equal(expected, (await _api.GetAsync<OfferDto>(offer.Id)).Items.Single().Details.Select(detail => (detail.Key, detail.Value)));
        }

        [Fact]
        public async Task A_tfd_configuration_without_an_outer_frame_leaves_the_item_as_stored()
        {
            // "{\"data\":{}}" has no outer frame dimension, so the stored Note detail is returned
            // unchanged.
            var order = await _api.CreateAsync(new OrderDto
            {
                Reference = Guid.NewGuid().ToString(),
                Items = { new OrderItemDto { ProductType = "TFD", Quantity = 1, Configuration = "{\"data\":{}}", Details = { new OrderItemDetailDto { Key = "Note", Value = "kept" } } } }
            });

            Assert.Equal("kept", (await _api.GetAsync<OrderDto>(order.Id)).Items.Single().Details.Single().Value);
        }
    }
}
