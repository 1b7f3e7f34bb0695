using Marten;
using MassTransit;
using System.Data;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskStatusChangedConsumer : IConsumer<AdhocTaskStatusChanged>
{
    private readonly IDocumentStore _store;

    public AdhocTaskStatusChangedConsumer(IDocumentStore store) => _store = store;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskStatusChanged> context)
    {
        await using var session = _store.LightweightSession(IsolationLevel.ReadCommitted);
        // OldStatus appears only in the log. When NewStatus is Completed, the projection stamps
        // CompletedAt with the time this event is stored.
        session.Events.Append(context.Message.TaskId, context.Message);
        
        // If saving fails, the exception propagates and the log line is skipped.
        await session.SaveChangesAsync();

        Console.WriteLine(
            $"Task status changed for TaskId: {context.Message.TaskId} from {context.Message.OldStatus} to {context.Message.NewStatus}");
    }
} 
