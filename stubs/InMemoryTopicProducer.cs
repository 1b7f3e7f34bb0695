// Stand-in for the Kafka rider of MassTransit (package MassTransit.Kafka), which the package
// registry here does not serve and which would need a Kafka broker that cannot be installed here.
// Instead of writing to a Kafka topic, it publishes each message on MassTransit's own in-memory
// transport, whose receive endpoints run the consumers of that message type.
namespace MassTransit;

/// <summary>
/// Hands each produced message to the bus of the current scope.
/// </summary>
public class InMemoryTopicProducer<TValue> : ITopicProducer<TValue>
    where TValue : class
{
    private readonly IPublishEndpoint _publishEndpoint;

    public InMemoryTopicProducer(IPublishEndpoint publishEndpoint) => _publishEndpoint = publishEndpoint;

    public System.Threading.Tasks.Task Produce(TValue message, CancellationToken cancellationToken = default)
        => _publishEndpoint.Publish(message, cancellationToken);
}
