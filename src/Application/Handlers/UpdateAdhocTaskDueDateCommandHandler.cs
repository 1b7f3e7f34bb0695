/*
 * Changes a task's due date. The aggregate is loaded through the session, UpdateDueDate gets the
 * old and new dates, and the pending changes are appended back through the session.
 */
using Marten;
using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

public class UpdateAdhocTaskDueDateCommandHandler : IRequestHandler<UpdateAdhocTaskDueDateCommand>
{
    private readonly IDocumentSession _session;

    public UpdateAdhocTaskDueDateCommandHandler(IDocumentSession session) => _session = session;

    public async System.Threading.Tasks.Task Handle(UpdateAdhocTaskDueDateCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // task.DueDate is read before the call, so it is the previous due date.
        task.UpdateDueDate(request.TaskId, task.DueDate, request.DueDate);
        await _session.AppendChangesAsync(task, cancellationToken);
    }
}
