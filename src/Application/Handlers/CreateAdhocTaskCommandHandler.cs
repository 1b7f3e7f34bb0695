using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// Found by the assembly scan in AddSynergyTaskApplication; it needs no separate registration.
/// </summary>
public class CreateAdhocTaskCommandHandler : IRequestHandler<CreateAdhocTaskCommand>
{
    public System.Threading.Tasks.Task Handle(CreateAdhocTaskCommand request, CancellationToken cancellationToken)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
