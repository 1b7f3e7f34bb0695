/*
 * Marks a task as completed. The aggregate is loaded through the session, MarkAsCompleted records
 * an AdhocTaskMarkedCompleted change, and that one change is published through the topic producer;
 * nothing is appended to the session.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class MarkAdhocTaskAsCompletedCommandHandler : IRequestHandler<MarkAdhocTaskAsCompletedCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskMarkedCompleted> _producer;

    public MarkAdhocTaskAsCompletedCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskMarkedCompleted> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(MarkAdhocTaskAsCompletedCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        task.MarkAsCompleted(request.TaskId);
        // Single throws unless exactly one AdhocTaskMarkedCompleted is in Changes.
        await _producer.Produce(task.Changes.OfType<AdhocTaskMarkedCompleted>().Single(), cancellationToken);
    }
}
