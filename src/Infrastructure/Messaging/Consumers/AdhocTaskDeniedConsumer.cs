/*
 * Appends each denial message to the event stream keyed by its TaskId, commits, then logs the
 * reason; AdhocTaskProjection records it as a Cancelled status with RejectReason and RejectedDate.
 */
using Marten;
using MassTransit;
using System.Data;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskDeniedConsumer : IConsumer<AdhocTaskDenied>
{
    private readonly IDocumentStore _store;

    public AdhocTaskDeniedConsumer(IDocumentStore store) => _store = store;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskDenied> context)
    {
        await using var session = _store.LightweightSession(IsolationLevel.ReadCommitted);
        session.Events.Append(context.Message.TaskId, context.Message);
        
        // A failed save throws before the log line is written.
        await session.SaveChangesAsync();

        Console.WriteLine(
            $"Task denied for TaskId: {context.Message.TaskId} - Reason: {context.Message.Reason}");
    }
} 
