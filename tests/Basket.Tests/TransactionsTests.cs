/*
 * Tests the Transactions list, which is scoped by the UserId and CompanyId request headers and
 * returns the offers and orders of that company.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using Basket.Types;
using Xunit;

namespace Basket.Tests
{
    [Collection(nameof(BasketApi))]
    public class TransactionsTests
    {
        private readonly BasketApi _api;

        public TransactionsTests(BasketApi api)
        {
            _api = api;
        }

        /// <summary>
        /// Builds a fresh GET request for each call, with both headers set on that request rather
        /// than on the client.
        /// </summary>
        private HttpRequestMessage Transactions(string userId, string companyId)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, "api/Transactions");
            request.Headers.Add("UserId", userId);
            request.Headers.Add("CompanyId", companyId);
            return request;
        }

        [Fact]
        public async Task Transactions_list_the_offers_and_orders_of_the_company()
        {
            var companyId = BasketApi.NewCompanyId();
            var offer = await _api.CreateAsync(new OfferDto { CompanyId = companyId, Reference = Guid.NewGuid().ToString() });
            var order = await _api.CreateAsync(new OrderDto { CompanyId = companyId, Reference = Guid.NewGuid().ToString() });
            // A basket of another company, which must not show up in the list.
            await _api.CreateAsync(new OrderDto { CompanyId = BasketApi.NewCompanyId(), Reference = Guid.NewGuid().ToString() });

            var response = await _api.CreateClient().SendAsync(Transactions(Guid.NewGuid().ToString(), companyId.ToString()));

            var transactions = await response.Content.ReadFromJsonAsync<List<BasketTransactionListItemDto>>();
            // Both sides are sorted by reference, so only membership is compared, not the order of
            // the list.
            Assert.Equal(new[] { offer.Reference, order.Reference }.OrderBy(r => r), transactions.Select(t => t.Reference).OrderBy(r => r));
        }

        /// <summary>
        /// Cases: no UserId header value with company "7", and a well-formed Guid user with company
        /// "0". The test expects both to be refused with 403 and a JSON:API body.
        /// </summary>
        [Theory]
        [InlineData(null, "7")]
        [InlineData("5f0c2a7e-3b59-4c8f-9f4e-2b1d6f0e8a11", "0")]
        public async Task Transactions_without_a_valid_user_or_company_header_answer_403(string userId, string companyId)
        {
            var response = await _api.CreateClient().SendAsync(Transactions(userId, companyId));

            Assert.Equal(HttpStatusCode.Forbidden, response.StatusCode);
            Assert.Equal("application/vnd.api+json", response.Content.Headers.ContentType.MediaType);
        }
    }
}
