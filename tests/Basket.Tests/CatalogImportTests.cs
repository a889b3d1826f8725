/*
 * Tests importing a catalog cart into an existing offer through POST
 * api/OfferItems/OpenCatalogXml/{offerId}/Iso45, once as indexed form fields and once as an XML
 * body. ImportAsync creates an empty offer, posts the cart, requires 201 Created, and reads the
 * offer back. Items reduces the offer to comparable tuples.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Threading.Tasks;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class CatalogImportTests
    {
        private readonly BasketApi _api;

        public CatalogImportTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Returns the offer as stored after the import, not the POST's response body.
        /// </summary>
        private async Task<OfferDto> ImportAsync(HttpContent cart)
        {
            var offer = await _api.CreateAsync(new OfferDto { Reference = Guid.NewGuid().ToString() });
            var response = await _api.CreateClient().PostAsync($"api/OfferItems/OpenCatalogXml/{offer.Id}/Iso45", cart);
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return await _api.GetAsync<OfferDto>(offer.Id);
        }

        /// <summary>
        /// Sorts by name so the order of import does not matter. Details become "Key=Value" joined
        /// with "|", and an item with no details gives "".
        /// </summary>
        private static IEnumerable<(string, int, decimal, string)> Items(OfferDto offer) =>
            offer.Items.OrderBy(item => item.Name).Select(item => (item.Name, item.Quantity, item.NetPrice, string.Join("|", item.Details.Select(detail => $"{detail.Key}={detail.Value}"))));

        [Fact]
        public async Task A_form_post_imports_an_item_per_index()
        {
            // Fields are grouped by the bracketed index, one item per index. Prices are accepted
            // with either separator: "1234,50" becomes 1234.50 and "10.5" becomes 10.5. The CUST_
            // fields end up in one Variants detail, and the empty UNIT of item 2 adds no detail.
            var offer = await ImportAsync(new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["NEW_ITEM-DESCRIPTION[1]"] = "Sektionaltor", ["NEW_ITEM-QUANTITY[1]"] = "2", ["NEW_ITEM-CUST_PRICE[1]"] = "1234,50",
                ["NEW_ITEM-MATNR[1]"] = "M-100", ["NEW_ITEM-UNIT[1]"] = "PCE", ["NEW_ITEM-CUST_COLOR[1]"] = "red", ["NEW_ITEM-CUST_SIZE[1]"] = "L",
                ["NEW_ITEM-DESCRIPTION[2]"] = "Zubehör", ["NEW_ITEM-QUANTITY[2]"] = "1", ["NEW_ITEM-CUST_PRICE[2]"] = "10.5", ["NEW_ITEM-UNIT[2]"] = ""
            }));

            Assert.Equal(new[]
            {
                ("Sektionaltor", 2, 1234.50m, "MaterialNumber=M-100|Unit=PCE|Variants=COLOR: red; SIZE: L"),
                ("Zubehör", 1, 10.5m, "")
            }, Items(offer));
            // 2 × 1234.50 + 1 × 10.5 = 2479.50.
            Assert.Equal(2479.50m, offer.TotalNetPrice);
        }

        [Fact]
        public async Task An_xml_body_imports_its_cart()
        {
            // In the XML form, Value becomes the MaterialNumber detail, and the comma price
            // "99,90" is read as 99.90, so the total is 3 × 99.90 = 299.70.
            var offer = await ImportAsync(new StringContent(
                "<Cart><Items><CartItem><PartName>Tor</PartName><Quantity>3</Quantity><Price>99,90</Price><Value>M-7</Value></CartItem></Items></Cart>",
                Encoding.UTF8, "application/xml"));

            Assert.Equal(new[] { ("Tor", 3, 99.90m, "MaterialNumber=M-7") }, Items(offer));
            Assert.Equal(299.70m, offer.TotalNetPrice);
        }
    }
}
