/*
 * Changes a task's priority. The aggregate is loaded through the session, UpdatePriority gets the
 * current and requested priority, and the pending changes are then appended back through the same
 * session.
 */
using Marten;
using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

public class UpdateAdhocTaskPriorityCommandHandler : IRequestHandler<UpdateAdhocTaskPriorityCommand>
{
    private readonly IDocumentSession _session;

    public UpdateAdhocTaskPriorityCommandHandler(IDocumentSession session) => _session = session;

    public async System.Threading.Tasks.Task Handle(UpdateAdhocTaskPriorityCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // task.Priority is read before UpdatePriority runs, so it is the old value.
        task.UpdatePriority(request.TaskId, task.Priority, request.Priority);
        await _session.AppendChangesAsync(task, cancellationToken);
    }
}
