/*
 * Contract for persisting adhoc-task changes and sending notifications, with each operation taking
 * a domain event rather than an entity. Every method is asynchronous and returns no value.
 */
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Domain.Repositories;

public interface IAdhocTaskRepository
{
    /// <summary>
    /// Task is fully qualified because inside Synergy.Task the bare name would resolve to that
    /// namespace.
    /// </summary>
    System.Threading.Tasks.Task CreateAdhocTask(AdhocTaskCreated @event);
    System.Threading.Tasks.Task UpdateAdhocTask(AdhocTaskUpdated @event);
    System.Threading.Tasks.Task DeleteAdhocTask(AdhocTaskDeleted @event);
    /// <summary>
    /// SendNotification is overloaded by event type, and the argument's compile-time type selects
    /// the overload.
    /// </summary>
    System.Threading.Tasks.Task SendNotification(AdhocTaskCreated @event);
    System.Threading.Tasks.Task SendNotification(AdhocTaskMarkedCompleted @event);
}
