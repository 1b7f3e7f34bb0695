using MediatR;
using Synergy.Task.Application.Commands;

namespace Synergy.Task.Application.Handlers;

/// <summary>
/// Found by the assembly scan in AddSynergyTaskApplication; it needs no separate registration.
/// </summary>
public class AddAdhocTaskCommentCommandHandler : IRequestHandler<AddAdhocTaskCommentCommand>
{
    public System.Threading.Tasks.Task Handle(AddAdhocTaskCommentCommand request, CancellationToken cancellationToken)
    {
        return System.Threading.Tasks.Task.CompletedTask;
    }
}
