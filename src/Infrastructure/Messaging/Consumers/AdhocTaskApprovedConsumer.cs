/*
 * Appends each approval message to the event stream keyed by its TaskId; AdhocTaskProjection turns
 * it into a Completed status with CompletedAt taken from the message.
 */
using Marten;
using MassTransit;
using System.Data;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskApprovedConsumer : IConsumer<AdhocTaskApproved>
{
    private readonly IDocumentStore _store;

    public AdhocTaskApprovedConsumer(IDocumentStore store) => _store = store;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskApproved> context)
    {
        await using var session = _store.LightweightSession(IsolationLevel.ReadCommitted);
        session.Events.Append(context.Message.TaskId, context.Message);
        
        // Commits before logging, so a failed save throws out of Consume without a log line.
        await session.SaveChangesAsync();

        Console.WriteLine(
            $"Task approved for TaskId: {context.Message.TaskId} at {context.Message.CompletedDate}");
    }
} 
