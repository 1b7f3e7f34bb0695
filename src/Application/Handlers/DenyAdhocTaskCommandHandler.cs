/*
 * Denies a task with a reason. The aggregate is loaded through the session, Deny records an
 * AdhocTaskDenied change carrying the reason, and that change is published through the topic
 * producer.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class DenyAdhocTaskCommandHandler : IRequestHandler<DenyAdhocTaskCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskDenied> _producer;

    public DenyAdhocTaskCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskDenied> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(DenyAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        task.Deny(request.TaskId, request.Reason);
        // Single throws if Changes holds zero or several AdhocTaskDenied entries.
        await _producer.Produce(task.Changes.OfType<AdhocTaskDenied>().Single(), cancellationToken);
    }
}
