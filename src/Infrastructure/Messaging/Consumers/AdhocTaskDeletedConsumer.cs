/*
 * Passes each deletion message to the repository's DeleteAdhocTask and logs its Id.
 */
using MassTransit;
using Marten;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.Repositories;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskDeletedConsumer : IConsumer<AdhocTaskDeleted>
{
    private readonly IAdhocTaskRepository _repository;

    public AdhocTaskDeletedConsumer(IAdhocTaskRepository repository) => _repository = repository;

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskDeleted> context)
    {
        await _repository.DeleteAdhocTask(context.Message);
        // Logs Id, not TaskId; AdhocTaskProjection also keys AdhocTaskDeleted by Id and only sets
        // IsDeleted.
        Console.WriteLine($"Task deleted for TaskId: {context.Message.Id}");
    }
} 
