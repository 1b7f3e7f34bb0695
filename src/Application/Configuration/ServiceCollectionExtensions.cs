/*
 * Registers MediatR and scans the assembly that holds CreateAdhocTaskCommandHandler for request
 * handlers. Handlers in that assembly can then be reached by sending their command through
 * ISender.
 */
using Microsoft.Extensions.DependencyInjection;
using Synergy.Task.Application.Handlers;

namespace Synergy.Task.Application.Configuration;

public static class ServiceCollectionExtensions
{
    // Ensures application handlers are discovered (e.g., CreateAdhocTaskCommandHandler)
    public static IServiceCollection AddSynergyTaskApplication(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblyContaining<CreateAdhocTaskCommandHandler>());
        return services;
    }
}
