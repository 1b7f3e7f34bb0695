/*
 * Reassigns a task to a user. The aggregate is loaded, AssignToUser records an AdhocTaskAssigned
 * change, and only that change is published to the topic producer.
 */
using Marten;
using MassTransit;
using MediatR;
using Synergy.Task.Application.Commands;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Application.Handlers;

public class AssignAdhocTaskCommandHandler : IRequestHandler<AssignAdhocTaskCommand>
{
    private readonly IDocumentSession _session;
    private readonly ITopicProducer<AdhocTaskAssigned> _producer;

    public AssignAdhocTaskCommandHandler(IDocumentSession session, ITopicProducer<AdhocTaskAssigned> producer)
    {
        _session = session;
        _producer = producer;
    }

    public async System.Threading.Tasks.Task Handle(AssignAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // task.AssignedTo is read before AssignToUser runs, so it is the previous assignee passed
        // alongside the new one.
        task.AssignToUser(request.TaskId, task.AssignedTo, request.UserId);
        // Single throws unless Changes holds exactly one AdhocTaskAssigned.
        await _producer.Produce(task.Changes.OfType<AdhocTaskAssigned>().Single(), cancellationToken);
    }
}
