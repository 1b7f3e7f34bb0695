/*
 * Moves a task to a new status. The aggregate is loaded, ChangeStatus is called with the current
 * and the target status, and the single AdhocTaskStatusChanged it records is published through the
 * topic producer.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class ChangeAdhocTaskStatusCommandHandler : IRequestHandler<ChangeAdhocTaskStatusCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskStatusChanged> _producer;

    public ChangeAdhocTaskStatusCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskStatusChanged> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(ChangeAdhocTaskStatusCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // task.Status is read before ChangeStatus runs, so it is the old status; for example, a
        // task in one status moved to another passes both values in that order.
        task.ChangeStatus(request.TaskId, task.Status, request.NewStatus);
        // Single throws if Changes has no AdhocTaskStatusChanged or more than one.
        await _producer.Produce(task.Changes.OfType<AdhocTaskStatusChanged>().Single(), cancellationToken);
    }
}
