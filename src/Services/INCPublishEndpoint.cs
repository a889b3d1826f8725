/*
 * Publishes a message of any type asynchronously, with an optional cancellation token.
 */
using MassTransit;
using System.Threading;
using System.Threading.Tasks;

namespace Basket.Services
{
    public interface INCPublishEndpoint
    {
        Task Publish<T>(T message, CancellationToken cancellationToken = default);
    }
}
