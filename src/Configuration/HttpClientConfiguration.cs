/*
 * Settings for an HTTP client: a target URL, a retry count and a retry time span in milliseconds.
 */
namespace Basket.Configuration
{
    public class HttpClientConfiguration
    {
        public string Url { get; set; }
        public int RetryTimes { get; set; }
        public int RetryTimeSpanMilliseconds { get; set; }
    }
}
