using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// Found by the assembly scan in AddSynergyTaskApplication; it needs no separate registration.
/// </summary>
public class RemoveAdhocTaskAttachmentCommandHandler : IRequestHandler<RemoveAdhocTaskAttachmentCommand>
{
    public System.Threading.Tasks.Task Handle(RemoveAdhocTaskAttachmentCommand request, CancellationToken cancellationToken)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
