/*
 * Sets or clears a task's team. The aggregate is loaded through the session, AssignToTeam gets
 * both the current and the requested team, and the resulting changes are appended back through the
 * session.
 */
using Marten;
using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

public class AssignAdhocTaskToTeamCommandHandler : IRequestHandler<AssignAdhocTaskToTeamCommand>
{
    private readonly IDocumentSession _session;

    public AssignAdhocTaskToTeamCommandHandler(IDocumentSession session) => _session = session;

    public async System.Threading.Tasks.Task Handle(AssignAdhocTaskToTeamCommand request, CancellationToken cancellationToken)
    {
        var task = await _session.LoadAdhocTaskAsync(request.TaskId, cancellationToken);
        // task.TeamId is read before the call, so it is the old team; a null request TeamId is
        // passed through unchanged.
        task.AssignToTeam(request.TaskId, task.TeamId, request.TeamId);
        await _session.AppendChangesAsync(task, cancellationToken);
    }
}
