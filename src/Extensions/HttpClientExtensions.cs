/*
 * Sends a value as a JSON:API POST body to an endpoint under the client's base address, then reads
 * the reply into TOut with the same serializer settings.
 */
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using JsonApiSerializer;
using Newtonsoft.Json;

namespace Basket.Extensions
{
    public static class HttpClientExtensions
    {
        public static async Task<TOut> PostJsonRequestAsync<TIn, TOut>(this HttpClient client, TIn value, string endpoint, string mediaType) where TIn : class where TOut: class
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            
            // A string counts as an already-serialized body and is sent unchanged.
            var content = value is string typed 
                ? typed 
                : JsonConvert.SerializeObject(value, new JsonApiSerializerSettings());
            
            var httpRequest = new HttpRequestMessage
            {
                Method = HttpMethod.Post,
                RequestUri = new Uri(client.BaseAddress.ToString().TrimEnd('/') + "/" + endpoint.TrimStart('/')),
                Content = new StringContent(content, Encoding.UTF8, mediaType)
            };

            var response = await client.SendAsync(httpRequest).ConfigureAwait(false);
            
            if (response.Content == null)
                throw new Exception("Empty response");
            var responseContent = await response.Content.ReadAsStringAsync();
            // A non-success status throws here, so only successful responses are deserialized.
            response.EnsureSuccessStatusCode();

            return JsonConvert.DeserializeObject<TOut>(responseContent, new JsonApiSerializerSettings()); 
        }
    }
}
