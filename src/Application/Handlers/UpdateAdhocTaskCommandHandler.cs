/*
 * Edits a task's main fields. The aggregate is loaded, UpdateTask records an AdhocTaskUpdated
 * change from the request's title, description, priority, due date and five Udf values, and that
 * one change is published through the topic producer.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class UpdateAdhocTaskCommandHandler : IRequestHandler<UpdateAdhocTaskCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskUpdated> _producer;

    public UpdateAdhocTaskCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskUpdated> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(UpdateAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // Values are positional, so the order of the Udf1 to Udf5 arguments must match
        // UpdateTask's parameters.
        task.UpdateTask(request.TaskId, request.Title, request.Description, request.Priority, request.DueDate,
            request.Udf1, request.Udf2, request.Udf3, request.Udf4, request.Udf5);
        // Single throws if Changes holds zero or several AdhocTaskUpdated entries.
        await _producer.Produce(task.Changes.OfType<AdhocTaskUpdated>().Single(), cancellationToken);
    }
}
