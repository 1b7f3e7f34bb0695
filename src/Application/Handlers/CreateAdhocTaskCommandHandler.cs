/*
 * Creates a task from the command's fields. A fresh aggregate is built in memory, with no session
 * involved, and CreateTask records an AdhocTaskCreated change that is then published through the
 * topic producer.
 */
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Aggregate;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class CreateAdhocTaskCommandHandler : IRequestHandler<CreateAdhocTaskCommand>
{
    private readonly ITopicProducer<AdhocTaskCreated> _producer;

    public CreateAdhocTaskCommandHandler(ITopicProducer<AdhocTaskCreated> producer) => _producer = producer;

    public async System.Threading.Tasks.Task Handle(CreateAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = new AdhocTaskAggregateRoot();
        // Arguments are positional, so their order must match CreateTask's parameter list.
        task.CreateTask(request.Title, request.Description, request.Priority, request.AssignedTo, request.CreatedBy,
            request.ParentId, request.StartDate, request.DueDate, request.TeamId);
        // Single throws unless CreateTask left exactly one AdhocTaskCreated in Changes.
        await _producer.Produce(task.Changes.OfType<AdhocTaskCreated>().Single(), cancellationToken);
    }
}
