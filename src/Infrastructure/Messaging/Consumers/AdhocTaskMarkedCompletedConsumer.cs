/*
 * Appends each completion message to the event stream keyed by its TaskId, commits, logs, and only
 * then asks the repository to send a notification; AdhocTaskProjection sets Completed with
 * CompletedAt from the message.
 */
using Marten;
using MassTransit;
using System.Data;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.Repositories;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskMarkedCompletedConsumer : IConsumer<AdhocTaskMarkedCompleted>
{
    private readonly IDocumentStore _store;
    private readonly IAdhocTaskRepository _repository;

    public AdhocTaskMarkedCompletedConsumer(IDocumentStore store, IAdhocTaskRepository repository)
    {
        _store = store;
        _repository = repository;
    }

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskMarkedCompleted> context)
    {
        await using var session = _store.LightweightSession(IsolationLevel.ReadCommitted);
        session.Events.Append(context.Message.TaskId, context.Message);
        
        await session.SaveChangesAsync();

        Console.WriteLine(
            $"Task marked as completed for TaskId: {context.Message.TaskId} at {context.Message.CompletedDate}");
        // The event is already committed here, so a failing notification throws without undoing
        // the stored completion.
        await _repository.SendNotification(context.Message);
    }
} 
