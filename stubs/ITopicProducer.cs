// Stand-in for the Kafka rider of MassTransit (package MassTransit.Kafka), which the package
// registry here does not serve and which would need a Kafka broker that cannot be installed here.
// It holds only the one member that this service calls.
namespace MassTransit;

/// <summary>
/// Produces messages of one type to its topic.
/// </summary>
public interface ITopicProducer<TValue>
    where TValue : class
{
    System.Threading.Tasks.Task Produce(TValue message, CancellationToken cancellationToken = default);
}
