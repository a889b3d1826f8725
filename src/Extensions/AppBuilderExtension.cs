/*
 * Adds UseHttpExceptionHandler, which registers HttpExceptionHandlerMiddleware in the pipeline and
 * returns the same builder for chaining.
 */
using Microsoft.AspNetCore.Builder;

namespace Basket.Extensions
{
    public static class AppBuilderExtension
    {
        public static IApplicationBuilder UseHttpExceptionHandler(this IApplicationBuilder builder)
        {
            builder.UseMiddleware<HttpExceptionHandlerMiddleware>();
            return builder;
        }
    }
}
