/*
 * Middleware that turns an exception thrown further down the pipeline into a JSON:API error body
 * carrying a fresh Guid id. HandleExceptionAsync picks the HTTP status by exception type, Log
 * writes at a level that depends on that type, and CreatePayload sets the content type and status
 * before the body is written. Known exception types keep their own message as title and detail.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Basket.Errors;
using Basket.Exceptions;
using Basket.JsonApiResponses;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Basket.Extensions
{
    public class HttpExceptionHandlerMiddleware
    {
        private readonly RequestDelegate _next;
        private readonly ILogger<HttpExceptionHandlerMiddleware> _logger;

        public HttpExceptionHandlerMiddleware(RequestDelegate next, ILogger<HttpExceptionHandlerMiddleware> logger)
        {
            _next = next;
            _logger = logger;
        }

        public async Task Invoke(HttpContext context)
        {
            try
            {
                // Only exceptions from later middleware and the endpoint are caught; components
                // placed before this one in the pipeline are unaffected.
                await _next(context);
            }
            catch (Exception e)
            {
                await HandleExceptionAsync(context, e);
            }
        }

        /// <summary>
        /// Virtual so a subclass can map more exception types; the default branch overwrites the
        /// title and the detail, so unknown exceptions never expose their message.
        /// </summary>
        protected virtual Task HandleExceptionAsync(HttpContext context, Exception exception)
        {
            // Starts as a 500 carrying the exception message; each case below replaces only what
            // it assigns.
            var response = new ErrorData
            {
                Id = Guid.NewGuid().ToString(),
                Status = HttpStatusCode.InternalServerError,
                Detail = exception.Message,
                Title = exception.Message
            };

            switch (exception)
            {
                case ResourceNotFoundException _:
                    response.Status = HttpStatusCode.NotFound;
                    break;
                // Both missing-header exceptions map to 403 Forbidden.
                case UserIdHeaderMissingException _:
                    response.Status = HttpStatusCode.Forbidden;
                    break;
                case CompanyIdHeaderMissingException _:
                    response.Status = HttpStatusCode.Forbidden;
                    break;
                case UnprocessableEntityException _:
                    response.Status = HttpStatusCode.UnprocessableEntity;
                    break;
                default:
                    response.Status = HttpStatusCode.InternalServerError;
                    response.Title = "Unknown Error";
                    response.Detail = "An unexpected error occurred.";
                    break;
            }

            // For unknown exceptions the logged title is "Unknown Error", but Log still records
            // the real message and stack trace.
            Log(response.Title, exception);

            var payload = CreatePayload(context, response, response.Status);
            return context.Response.WriteAsync(payload);
        }

        /// <summary>
        /// The status code and content type are set here, before WriteAsync is called, because
        /// headers cannot change once the body has started.
        /// </summary>
        private static string CreatePayload(HttpContext context, ErrorData response, HttpStatusCode statusCode)
        {
            // The single error is wrapped as errors.data, a one-element list.
            var errorResponse = new RootErrorJsonApi
            {
                errors = new ErrorJsonApi
                {
                    data = new System.Collections.Generic.List<ErrorData> { response }
                }
            };

            var result = Newtonsoft.Json.JsonConvert.SerializeObject(errorResponse);

            context.Response.ContentType = "application/vnd.api+json";
            context.Response.StatusCode = (int)statusCode;

            return result;
        }

        private void Log(string title, Exception exception)
        {
            string errorLogMessage;

            // Not-found is logged as a warning without a stack trace; every other exception is
            // logged as an error with its message and stack trace.
            switch (exception)
            {
                case ResourceNotFoundException _:
                    errorLogMessage = $"HttpExceptionHandlerMiddleware: { title }";
                    _logger.LogWarning(errorLogMessage);
                    break;
                default:
                    // The anonymous object's ToString renders as { title = ..., Message = ...,
                    // StackTrace = ... } inside the message.
                    errorLogMessage = $"HttpExceptionHandlerMiddleware: { new { title, exception.Message, exception.StackTrace } }";
                    _logger.LogError(errorLogMessage);
                    break;
            }
        }
    }
}
