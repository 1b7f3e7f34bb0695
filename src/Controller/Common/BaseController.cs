/*
 * Base for API controllers routed at api/[controller]. It gives subclasses the MediatR sender and
 * the Marten session and store, each resolved from the request's services on first use and cached
 * in a field.
 */
using MediatR;
using Marten;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;

namespace Synergy.Task.Controller.Common;

[ApiController]
[Route("api/[controller]")]
public abstract class BaseController : ControllerBase
{
    private ISender? _mediator;
    private IDocumentSession? _session;
    private IDocumentStore? _store;

    /// <summary>
    /// HttpContext must be set, so these cannot be used from a constructor.
    /// </summary>
    protected IDocumentSession Session => _session ??= HttpContext.RequestServices.GetRequiredService<IDocumentSession>();
    protected IDocumentStore Store => _store ??= HttpContext.RequestServices.GetRequiredService<IDocumentStore>();
    protected ISender Mediator => _mediator ??= HttpContext.RequestServices.GetRequiredService<ISender>();
}
