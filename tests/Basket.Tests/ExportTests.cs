/*
 * Tests exporting a basket as a PDF, in German by default and in English when Accept-Language asks
 * for it, the PDF's error responses, and the door list exported as an .xlsm workbook. PDF content
 * is checked as plain text from the external pdftotext tool, which must be on the PATH. The
 * workbook is opened with ClosedXML.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Basket.Types;
using ClosedXML.Excel;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class ExportTests
    {
        private readonly BasketApi _api;

        public ExportTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Pipes the PDF into pdftotext, where "- -" means read from stdin and write to stdout, and
        /// returns the extracted text. Redirection works because UseShellExecute defaults to false
        /// on .NET Core.
        /// </summary>
        private static async Task<string> PdfTextAsync(HttpResponseMessage response)
        {
            using var pdftotext = Process.Start(new ProcessStartInfo("pdftotext", "- -") { RedirectStandardInput = true, RedirectStandardOutput = true });
            await pdftotext.StandardInput.BaseStream.WriteAsync(await response.Content.ReadAsByteArrayAsync());
            // Closing stdin signals end of input. Without it pdftotext keeps waiting and
            // ReadToEndAsync never completes.
            pdftotext.StandardInput.Close();
            return await pdftotext.StandardOutput.ReadToEndAsync();
        }

        [Fact]
        public async Task The_pdf_of_a_basket_shows_it_in_german_unless_english_is_asked_for()
        {
            // One item at 2 × 1000 = 2000 EUR; 19 percent VAT gives 2380 gross.
            var order = await _api.CreateAsync(new OrderDto
            {
                Reference = "PDF-" + Guid.NewGuid(),
                ShippingAddress = "Hauptstraße 1, Berlin",
                Items = { new OrderItemDto { Name = "Sektionaltor", Quantity = 2, NetPrice = 1000, Currency = "EUR" } }
            });
            var client = _api.CreateClient();
            // Only this client asks for English. The second client sends no Accept-Language and
            // gets German.
            client.DefaultRequestHeaders.Add("Accept-Language", "en-GB,en;q=0.9");
            var english = await client.GetAsync($"api/Orders/{order.Id}/generatePdf");
            var german = await _api.CreateClient().GetAsync($"api/Orders/{order.Id}/generatePdf");

            Assert.Equal("application/pdf", german.Content.Headers.ContentType.MediaType);
            // The file name is built from today's date, so this check compares against the test
            // machine's clock.
            Assert.Equal(DateTime.Now.ToString("yyyy_MM_dd") + "_Basket.pdf", german.Content.Headers.ContentDisposition.FileName);
            var text = await PdfTextAsync(german);
            // German formatting uses "." for thousands and "," for decimals, the reverse of the
            // English check below.
            foreach (var expected in new[] { "Bestellung", order.Reference, DateTime.Now.ToString("dd.MM.yyyy"), "Lieferadresse: Hauptstraße 1, Berlin", "Sektionaltor", "2.000,00 EUR", "Summe brutto: 2.380,00 EUR" })
            {
                Assert.Contains(expected, text);
            }

            text = await PdfTextAsync(english);
            foreach (var expected in new[] { "Order", "Shipping address: Hauptstraße 1, Berlin", "2,000.00 EUR", "Total gross: 2,380.00 EUR" })
            {
                Assert.Contains(expected, text);
            }
        }

        [Fact]
        public async Task The_pdf_of_an_unknown_basket_answers_404_and_of_one_without_shipping_address_422()
        {
            // An offer with no shipping address cannot be rendered and gets 422 with a JSON:API
            // body. An unknown id gets 404.
            var offer = await _api.CreateAsync(new OfferDto { Reference = Guid.NewGuid().ToString() });
            var client = _api.CreateClient();

            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"api/Offers/{Guid.NewGuid()}/generatePdf")).StatusCode);
            var response = await client.GetAsync($"api/Offers/{offer.Id}/generatePdf");
            Assert.Equal(HttpStatusCode.UnprocessableEntity, response.StatusCode);
            Assert.Equal("application/vnd.api+json", response.Content.Headers.ContentType.MediaType);
        }

        [Fact]
        public async Task The_door_list_has_a_row_per_configured_item()
        {
            // Only items with a Configuration produce rows. Their JSON is flattened into dotted
            // column names, in order of first appearance.
            var offer = await _api.CreateAsync(new OfferDto
            {
                Reference = "DOORS-" + Guid.NewGuid(),
                Items =
                {
                    new OfferItemDto { Quantity = 1, Configuration = "{\"door\":{\"width\":1000,\"color\":\"RAL 9016\"}}" },
                    new OfferItemDto { Quantity = 1 },
                    new OfferItemDto { Quantity = 1, Configuration = "{\"door\":{\"width\":1250}}" }
                }
            });

            var response = await _api.CreateClient().GetAsync($"api/Offers/{offer.Id}/xlsm");

            response.EnsureSuccessStatusCode();
            using var workbook = new XLWorkbook(new MemoryStream(await response.Content.ReadAsByteArrayAsync()));
            // Reads columns 1 and 2 of every used row on the first sheet. Row 1 is the header, and
            // the third item lacks door.color, so its cell is empty.
            var rows = workbook.Worksheet(1).RowsUsed().Select(row => row.Cells(1, 2).Select(cell => cell.GetString()).ToArray()).ToArray();
            Assert.Equal(new[] { new[] { "door.width", "door.color" }, new[] { "1000", "RAL 9016" }, new[] { "1250", "" } }, rows);
            Assert.Equal(HttpStatusCode.NotFound, (await _api.CreateClient().GetAsync($"api/Offers/{Guid.NewGuid()}/xlsm")).StatusCode);
        }
    }
}
