/*
 * Adds IsLocal, true when the hosting environment name is "Local", compared as IsEnvironment does.
 */
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;

namespace Basket.Extensions
{
    public static class EnvironmentExtensions
    {
        public static bool IsLocal(this IWebHostEnvironment environment) => environment.IsEnvironment("Local");
    }
}
