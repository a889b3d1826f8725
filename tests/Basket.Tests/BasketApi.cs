/*
 * A test fixture that boots the whole web application in memory and gives the tests shared
 * helpers: fresh company ids, JSON:API request bodies, direct inserts of discount conditions, and
 * typed create and read calls on the basket routes. xUnit shares one instance among every test
 * class in the BasketApi collection. Those tests run one after another on a single host and
 * database file. They stay apart only by each using its own company id or basket, never by
 * resetting data.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;
using Basket.Database;
using Basket.Models.Entities;
using Basket.Types;
using MassTransit;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Basket.Tests
{
    /// <summary>
    /// The back end as its start wires it, over a SQLite file of its own and with MassTransit's
    /// test harness on the bus. Each test works in a company of its own.
    /// </summary>
    public class BasketApi : WebApplicationFactory<Program>
    {
        /// <summary>
        /// Static, so ids stay unique across fixture instances; the first id handed out is 1001.
        /// </summary>
        private static int _lastCompanyId = 1000;
        /// <summary>
        /// A GUID file name gives each fixture a database of its own; Dispose deletes the file.
        /// </summary>
        private readonly string _database = Path.Combine(Path.GetTempPath(), $"basket-tests-{Guid.NewGuid()}.db");

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // Overrides the connection string named Basket, so the app's own setup opens this
            // file.
            builder.UseSetting("ConnectionStrings:Basket", $"Data Source={_database}");
            // Puts MassTransit's in-memory test harness on the bus, so published messages stay in
            // the process.
            builder.ConfigureTestServices(services => services.AddMassTransitTestHarness());
        }

        /// <summary>
        /// Interlocked keeps ids unique even when tests call this at the same time.
        /// </summary>
        public static int NewCompanyId() => Interlocked.Increment(ref _lastCompanyId);

        /// <summary>
        /// The body is the DTO as plain JSON, sent under the JSON:API media type.
        /// </summary>
        public static HttpContent Json<T>(T value) => JsonContent.Create(value, new MediaTypeHeaderValue("application/vnd.api+json"));

        /// <summary>
        /// Inserts a condition straight into the Conditions table, so a test can set up discounts
        /// before it makes baskets. ExecuteSqlAsync sends each interpolated value as a parameter,
        /// not as SQL text. The enum goes in as its integer, and the threshold defaults to 0.
        /// </summary>
        public async Task AddConditionAsync(int companyId, string discountTag, ConditionTypesEnum type, decimal value, int threshold = 0)
        {
            // The context comes from a scope of its own, which disposes it once the insert is
            // done.
            using var scope = Services.CreateScope();
            await scope.ServiceProvider.GetRequiredService<BasketContext>().Database.ExecuteSqlAsync(
                $"INSERT INTO Conditions (CompanyId, DiscountTag, ConditionType, Threshold, Value) VALUES ({companyId}, {discountTag}, {(int)type}, {threshold}, {value})");
        }

        /// <summary>
        /// Asserts 201 Created and returns the basket as the server answered it, so the ids of the
        /// basket and its items are the stored ones.
        /// </summary>
        public async Task<T> CreateAsync<T>(T basket) where T : BasketDto
        {
            var response = await CreateClient().PostAsync(Route<T>(), Json(basket));
            Assert.Equal(HttpStatusCode.Created, response.StatusCode);
            return await response.Content.ReadFromJsonAsync<T>();
        }

        /// <summary>
        /// GetFromJsonAsync throws on a non-success status, so a missing basket fails the test
        /// right here.
        /// </summary>
        public async Task<T> GetAsync<T>(Guid id) where T : BasketDto =>
            await CreateClient().GetFromJsonAsync<T>($"{Route<T>()}/{id}");

        /// <summary>
        /// api/Offers for offers, api/Orders for orders.
        /// </summary>
        public static string Route<T>() => "api/" + typeof(T).Name.Replace("Dto", "s");

        protected override void Dispose(bool disposing)
        {
            // The host is disposed first, then the file is removed; File.Delete does not throw
            // when the file is already gone.
            base.Dispose(disposing);
            File.Delete(_database);
        }
    }

    /// <summary>
    /// Test classes marked with this collection share one BasketApi and do not run in parallel with
    /// each other.
    /// </summary>
    [CollectionDefinition(nameof(BasketApi))]
    public class BasketApiCollection : ICollectionFixture<BasketApi>
    {
    }
}
