/*
 * Hands each creation message to the repository and then asks it to send a notification, logging
 * the task number between the two calls.
 */
using System;
using System.Threading.Tasks;
using MassTransit;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.Repositories;

namespace Synergy.Task.Infrastructure.Messaging.Consumers;

public class AdhocTaskCreatedConsumer  : IConsumer<AdhocTaskCreated>
{
    private readonly IAdhocTaskRepository _repository;

    public AdhocTaskCreatedConsumer(IAdhocTaskRepository repository)
    {
        _repository = repository;
    }

    public async System.Threading.Tasks.Task Consume(ConsumeContext<AdhocTaskCreated> context)
    {
        await _repository.CreateAdhocTask(context.Message);
        Console.WriteLine("Task created for "+ context.Message.TaskNo);
        
        // Runs only after CreateAdhocTask completes; if creation throws, no notification goes out.
        await _repository.SendNotification(context.Message);
    }
} 
