/*
 * Publishes messages through MassTransit with the current HTTP request id set as the correlation
 * id, so messages published while handling one request share that id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MassTransit;
using Microsoft.AspNetCore.Http;
using Basket.Extensions;

namespace Basket.Services
{
    public class NCPublishEndpoint : INCPublishEndpoint
    {
        private readonly IPublishEndpoint _publishEndpointImplementation;

        private readonly IHttpContextAccessor _httpContextAccessor;

        public NCPublishEndpoint(IPublishEndpoint publishEndpointImplementation, IHttpContextAccessor httpContextAccessor)
        {
            _publishEndpointImplementation = publishEndpointImplementation;
            _httpContextAccessor = httpContextAccessor;
        }

        public Task Publish<T>(T message, CancellationToken cancellationToken = default)
        {
            return _publishEndpointImplementation.Publish(message, context =>
            {
                // When no request id is available as a Guid, the correlation id falls back to
                // Guid.Empty.
                context.CorrelationId = _httpContextAccessor.GetRequestIdAsGuid() ?? Guid.Empty;
            }, cancellationToken);
        }
    }
}
