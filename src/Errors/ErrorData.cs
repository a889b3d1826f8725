using System.Net;

namespace Basket.Errors
{
    /// <summary>
    /// One error of a JSON:API error body.
    /// </summary>
    public class ErrorData
    {
        public string Id { get; set; }
        public HttpStatusCode Status { get; set; }
        public string Detail { get; set; }
        public string Title { get; set; }
    }
}
