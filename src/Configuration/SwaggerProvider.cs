/*
 * Serves the Swagger document from a prebuilt openapi.json instead of generating it from the
 * controllers. Each call re-reads and re-parses the file from the process's current working
 * directory, so that directory must contain it.
 */
using System.IO;
using Microsoft.OpenApi.Models;
using Microsoft.OpenApi.Readers;
using Swashbuckle.AspNetCore.Swagger;

namespace Basket.Configuration
{
    public class SwaggerProvider : ISwaggerProvider
    {
        public OpenApiDocument GetSwagger(string documentName, string host = null, string basePath = null)
        {
            string currentDirectory = Directory.GetCurrentDirectory();
            string json = File.ReadAllText(currentDirectory + "/openapi.json");
            
            OpenApiStringReader reader = new OpenApiStringReader();
            OpenApiDocument swagger = reader.Read(json, out var diagnostic);

            return swagger;
        }
    }
}
