/*
 * Passes each update message to the repository's UpdateAdhocTask and logs its TaskId; unlike the
 * status, approval and denial consumers, it opens no Marten session itself.
 */
using MassTransit;
using Marten;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.Repositories;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskUpdatedConsumer : IConsumer<AdhocTaskUpdated>
{
    private readonly IAdhocTaskRepository _repository;

    public AdhocTaskUpdatedConsumer(IAdhocTaskRepository repository) => _repository = repository;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskUpdated> context)
    {
        await _repository.UpdateAdhocTask(context.Message);
        Console.WriteLine($"Task updated for TaskId: {context.Message.TaskId}");
    }
} 
