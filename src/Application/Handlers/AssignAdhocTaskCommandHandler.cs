using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// Found by the assembly scan in AddSynergyTaskApplication; it needs no separate registration.
/// </summary>
public class AssignAdhocTaskCommandHandler : IRequestHandler<AssignAdhocTaskCommand>
{
    public System.Threading.Tasks.Task Handle(AssignAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
