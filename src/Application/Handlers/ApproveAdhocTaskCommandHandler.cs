using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// Found by the assembly scan in AddSynergyTaskApplication; it needs no separate registration.
/// </summary>
public class ApproveAdhocTaskCommandHandler : IRequestHandler<ApproveAdhocTaskCommand>
{
    public System.Threading.Tasks.Task Handle(ApproveAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
