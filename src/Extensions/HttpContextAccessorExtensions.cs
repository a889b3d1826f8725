using System;
using Microsoft.AspNetCore.Http;

namespace Basket.Extensions
{
    public static class HttpContextAccessorExtensions
    {
        /// <summary>
        /// The request's "RequestId" header as a Guid; null without a request or a Guid in it.
        /// </summary>
        public static Guid? GetRequestIdAsGuid(this IHttpContextAccessor httpContextAccessor) =>
            Guid.TryParse(httpContextAccessor.HttpContext?.Request.Headers["RequestId"], out var requestId) ? requestId : null;
    }
}
