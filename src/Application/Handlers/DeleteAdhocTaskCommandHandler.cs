/*
 * Deletes a task. The aggregate is loaded through the session, Delete records an AdhocTaskDeleted
 * change, and that one change is published through the topic producer rather than appended to the
 * session.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class DeleteAdhocTaskCommandHandler : IRequestHandler<DeleteAdhocTaskCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskDeleted> _producer;

    public DeleteAdhocTaskCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskDeleted> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(DeleteAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        task.Delete(request.TaskId);
        // Single throws if Changes has zero or several AdhocTaskDeleted entries.
        await _producer.Produce(task.Changes.OfType<AdhocTaskDeleted>().Single(), cancellationToken);
    }
}
