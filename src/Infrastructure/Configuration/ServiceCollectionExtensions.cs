using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Synergy.Task.Domain.Repositories;
using Synergy.Task.Infrastructure.Messaging.Consumers;
using Synergy.Task.Infrastructure.Repository;

namespace Synergy.Task.Infrastructure.Configuration;

public static class ServiceCollectionExtensions
{
    // Registers the repository, the topic producers and MassTransit with every consumer of
    // Messaging/Consumers. The topics run on the in-memory transport through the Kafka stand-in
    // of stubs/, so no setting of configuration is read yet.
    public static IServiceCollection AddSynergyTask(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddScoped<IAdhocTaskRepository, AdhocTaskRepository>();
        services.AddScoped(typeof(ITopicProducer<>), typeof(InMemoryTopicProducer<>));

        services.AddMassTransit(x =>
        {
            x.AddConsumersFromNamespaceContaining<AdhocTaskCreatedConsumer>();
            x.UsingInMemory((context, cfg) => cfg.ConfigureEndpoints(context));
        });
        return services;
    }
}
