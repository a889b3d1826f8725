/*
 * Tests the GetItemDescription endpoints, which turn a basket item into a BasketItemDescription:
 * groups of caption and value elements, plus the item's currency and prices. The last test calls
 * the description modifier registry directly, without HTTP, to show the lines it adds to an Iso45
 * group.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Overview;
using Basket.Overview.PostProcessing;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class ItemDescriptionTests
    {
        private readonly BasketApi _api;

        public ItemDescriptionTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Posts the item as JSON to the given route, requires a success status, and deserializes
        /// the description.
        /// </summary>
        private async Task<BasketItemDescription> DescribeAsync<T>(string route, T item) where T : BasketItemDto
        {
            var response = await _api.CreateClient().PostAsJsonAsync(route, item);
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadFromJsonAsync<BasketItemDescription>();
        }

        private static IEnumerable<(string, string)> Elements(BasketItemDescriptionGroup group) =>
            group.Elements.Select(element => (element.Caption, element.Value));

        [Fact]
        public async Task A_door_is_described_from_its_details_discounts_and_prices()
        {
            // The first group is captioned with the item Name and priced from BasicPrice (1200),
            // not NetPrice.
            var description = await DescribeAsync("api/OfferItems/GetItemDescription", new OfferItemDto
            {
                ProductType = "Iso45", Name = "Sektionaltor", BasicPrice = 1200, NetPrice = 1000, DiscountedNetPrice = 900, Currency = "EUR",
                Details = { new OfferItemDetailDto { Key = "Width", Value = "2500", Price = 10 }, new OfferItemDetailDto { Key = "Color", Value = "RAL 9016" } },
                Discounts = { new BasketDiscountDto { Id = 3, Type = "TradeType", Description = "Handelsrabatt", Value = 10 } }
            });

            var article = description.Groups.First();
            Assert.Equal(("Sektionaltor", 1200m), (article.Caption, article.Price));
            // The test expects Color before Width, the reverse of input order, followed by the
            // LockHandle and Operator default lines. Width, at index 1, keeps its detail price of
            // 10.
            Assert.Equal(new[] { ("Color", "RAL 9016"), ("Width", "2500"), ("LockHandle", "Ohne Schloss und Griff"), ("Operator", "Ohne Antrieb") }, Elements(article));
            Assert.Equal(10m, article.Elements[1].Price);
            var discount = description.Groups.Last().Elements.First();
            // The last group lists the discounts: the numeric Id comes back as the string "3" and
            // Description becomes the caption.
            Assert.Equal(("3", "TradeType", "Handelsrabatt"), (discount.Id, discount.Type, discount.Caption));
            Assert.Equal(("EUR", 1200m, 1000m, 900m), (description.Currency, description.BasicPrice, description.NetPrice, description.DiscountedNetPrice));
        }

        [Fact]
        public async Task A_tfd_is_described_by_the_configurator_from_its_configuration()
        {
            // For TFD the first group is read from the Configuration JSON attributes, not from
            // Details. The configuration is the one shared with TubularFrameDoorTests.
            var description = await DescribeAsync("api/OrderItems/GetItemDescription", new OrderItemDto
            {
                ProductType = "TFD", NetPrice = 700, Configuration = TubularFrameDoorTests.Configuration,
                Discounts = { new BasketDiscountDto { Type = "Potential", Description = "Potentialrabatt", Value = 5 } }
            });

            Assert.Equal(new[] { ("dinDirection", "LEFT"), ("lvPosition", "12") }, Elements(description.Groups.First()).Take(2));
            Assert.Equal("Potentialrabatt", description.Groups.Last().Elements.Single().Caption);
            Assert.Equal(700m, description.NetPrice);
        }

        /// <summary>
        /// Both an Assembled item and an unknown product type answer 500 with the generic detail
        /// text.
        /// </summary>
        [Theory]
        [InlineData("Assembled")]
        [InlineData("NoSuchDoor")]
        public async Task Assembled_and_unknown_product_types_are_not_described(string productType)
        {
            var response = await _api.CreateClient().PostAsJsonAsync("api/OfferItems/GetItemDescription", new OfferItemDto { ProductType = productType });

            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("\"Detail\":\"An unexpected error occurred.\"", await response.Content.ReadAsStringAsync());
        }

        [Fact]
        public void A_whole_description_gets_the_group_lines_of_its_item()
        {
            var description = new BasketItemDescription();
            var group = description.AddGroup("Sektionaltor");

            // IncludeModifiers fills the registry. Process then applies its modifiers to the
            // description for the Iso45 item in the context, adding two lines to the group created
            // above.
            new BasketItemDescriptionModifiersRegistry().IncludeModifiers()
                .Process(description, new BasketItemDescriptionModifierProcessingContext { BasketItem = new OfferItemDto { ProductType = "Iso45" } });

            Assert.Equal(new[] { ("LockHandle", "Ohne Schloss und Griff"), ("Operator", "Ohne Antrieb") }, Elements(group));
        }
    }
}
