/*
 * Approves a task. The aggregate is loaded from the session, Approve records an AdhocTaskApproved
 * change, and that one change is published through a topic producer; the session is not asked to
 * append anything here.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class ApproveAdhocTaskCommandHandler : IRequestHandler<ApproveAdhocTaskCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskApproved> _producer;

    public ApproveAdhocTaskCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskApproved> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(ApproveAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // An omitted completion date becomes DateTime.UtcNow, so a request with only a TaskId
        // stamps the approval with the current UTC time.
        task.Approve(request.TaskId, request.CompletedDate ?? DateTime.UtcNow);
        // Single throws if Changes holds zero or more than one AdhocTaskApproved.
        await _producer.Produce(task.Changes.OfType<AdhocTaskApproved>().Single(), cancellationToken);
    }
}
