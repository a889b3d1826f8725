/*
 * Tests the download of product letters by product type, and that the Swagger JSON and UI are
 * served.
 */
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class DocumentsAndSwaggerTests
    {
        private readonly BasketApi _api;

        public DocumentsAndSwaggerTests(BasketApi api)
        {
            _api = api;
        }

        [Fact]
        public async Task The_letters_of_iso45_and_iso70_download_in_any_case_and_other_types_are_refused()
        {
            var client = _api.CreateClient();

            // The product type in the route is matched in any letter case. The file name is read
            // from the RFC 5987 filename* parameter.
            var iso45 = await client.GetAsync("api/Documents/ISO45");
            var iso70 = await client.GetAsync("api/Documents/iso70");

            Assert.Equal("RC2 Schreiben iso45 20210225.pdf", iso45.Content.Headers.ContentDisposition.FileNameStar);
            Assert.Equal("RC2 Schreiben iso70 20201130.pdf", iso70.Content.Headers.ContentDisposition.FileNameStar);
            // Every PDF file starts with the ASCII bytes "%PDF".
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(await iso70.Content.ReadAsByteArrayAsync()));
            // Iso20 has no letter and is refused with 422.
            Assert.Equal(HttpStatusCode.UnprocessableEntity, (await client.GetAsync("api/Documents/Iso20")).StatusCode);
        }

        [Fact]
        public async Task The_swagger_document_lists_the_routes_and_the_page_loads()
        {
            var client = _api.CreateClient();

            // Parses the generated OpenAPI document so its version and paths can be checked.
            using var document = JsonDocument.Parse(await client.GetStringAsync("swagger/v1/swagger.json"));
            var page = await client.GetAsync("swagger/index.html");

            // The page renders OpenAPI 3.0.0 to 3.0.3 only.
            Assert.Matches(@"^3\.0\.[0-3]$", document.RootElement.GetProperty("openapi").GetString());
            var paths = document.RootElement.GetProperty("paths");
            // Each route must exist with a GET operation. TryGetProperty only reports whether the
            // key is there.
            Assert.True(paths.GetProperty("/api/Orders/{id}/generatePdf").TryGetProperty("get", out _));
            Assert.True(paths.GetProperty("/api/Transactions").TryGetProperty("get", out _));
            Assert.Equal(HttpStatusCode.OK, page.StatusCode);
        }
    }
}
