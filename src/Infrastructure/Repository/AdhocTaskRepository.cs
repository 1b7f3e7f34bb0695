/*
 * Records ad hoc task lifecycle events in a Marten event store and publishes email-style
 * notification messages through a topic producer. Creating a task starts a new event stream, while
 * updates and deletes append to an existing one, and each write commits at once with
 * SaveChangesAsync. The two SendNotification overloads read UserDetails documents from the same
 * session, and for a completion also the AdhocTaskDetails document. From these they build a
 * SendNotificationMessage with template data and produce it.
 */
using Marten;
using MassTransit;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.ReadModels;
using Synergy.Task.Domain.Repositories;

namespace Synergy.Task.Infrastructure.Repository
{
    /// <summary>
    /// SaveChangesAsync commits everything pending in the injected session, so any other unsaved
    /// work the caller queued on that session is saved together with each event.
    /// </summary>
    public class AdhocTaskRepository : IAdhocTaskRepository
    {
        private readonly IDocumentSession _session;
        private readonly ITopicProducer<SendNotificationMessage> _notificationProducer;
        public AdhocTaskRepository(IDocumentSession session, ITopicProducer<SendNotificationMessage> notificationProducer)
        {
            _session = session;
            _notificationProducer = notificationProducer;
        }
        public async System.Threading.Tasks.Task CreateAdhocTask(AdhocTaskCreated @event)
        {
            // Opens a new stream keyed by the event's Id, with this event as its first entry.
            _session.Events.StartStream(@event.Id, @event);
            await _session.SaveChangesAsync(); 
        }

        public async System.Threading.Tasks.Task UpdateAdhocTask(AdhocTaskUpdated @event)
        {
            // Updates are keyed by TaskId, so they land on the stream that CreateAdhocTask opened
            // for that task.
            _session.Events.Append(@event.TaskId, @event);
            await _session.SaveChangesAsync();
        }

        public async System.Threading.Tasks.Task DeleteAdhocTask(AdhocTaskDeleted @event)
        {
            // Deletes are keyed by the event's Id field, not by a TaskId field as updates are.
            _session.Events.Append(@event.Id, @event);
            await _session.SaveChangesAsync();
        }

        public async System.Threading.Tasks.Task SendNotification(AdhocTaskCreated @event)
        {   
            // Query user to get email and name
            var assignee = await _session.Query<UserDetails>()
                .Where(u => u.Id == @event.AssignedTo)
                .FirstOrDefaultAsync();
                
            // If no UserDetails matches AssignedTo, the email and name become empty strings and
            // the message is still produced. Missing dates read "Not set", so a task with no
            // DueDate sends DueDate "Not set".
            var notificationMessage = new SendNotificationMessage
            {
                RecipientId = @event.AssignedTo,
                RecipientEmail = assignee?.Email ?? string.Empty,
                RecipientName = assignee?.Username ?? string.Empty,
                TemplateName = "TaskTemplate",
                TemplateData = new Dictionary<string, object>
                {
                    { "TaskNo", @event.TaskNo },
                    { "Title", @event.Title },
                    { "Description", @event.Description },
                    { "Priority", @event.Priority.ToString() },
                    { "DueDate", @event.DueDate?.ToString("yyyy-MM-dd") ?? "Not set" },
                    { "StartDate", @event.StartDate?.ToString("yyyy-MM-dd") ?? "Not set" }
                },
                Priority = NotificationPriority.Normal,
                SourceSystem = "Synergy.Task",
                RelatedEntityId = @event.Id,
                RelatedEntityType = "AdhocTask"
            };
            
            // The console line only runs if producing did not throw.
            await _notificationProducer.Produce(notificationMessage);
            Console.WriteLine($"Notification sent for task {@event.TaskNo} to user {@event.AssignedTo}");
        }
        
        /// <summary>
        /// Unlike the creation overload, this one takes task details from the stored
        /// AdhocTaskDetails document, because the completion event carries only the TaskId and the
        /// completion time.
        /// </summary>
        public async System.Threading.Tasks.Task SendNotification(AdhocTaskMarkedCompleted @event)
        {   
            // Query task to get details
            var task = await _session.Query<AdhocTaskDetails>()
                .Where(t => t.Id == @event.TaskId)
                .FirstOrDefaultAsync();

            // When no AdhocTaskDetails document exists yet for the TaskId, the method logs and
            // returns, and no notification is sent.
            if (task == null)
            {
                Console.WriteLine($"Task not found for TaskId: {@event.TaskId}");
                return;
            }

            // Query user to get email and name
            var assignee = await _session.Query<UserDetails>()
                .Where(u => u.Id == task.AssignedTo)
                .FirstOrDefaultAsync();
                
            // Every template value except CompletedDate comes from the stored task. CompletedDate
            // keeps the time down to seconds, unlike the date-only values in the creation message.
            var notificationMessage = new SendNotificationMessage
            {
                RecipientId = task.AssignedTo,
                RecipientEmail = assignee?.Email ?? string.Empty,
                RecipientName = assignee?.Username ?? string.Empty,
                TemplateName = "TaskCompletedTemplate",
                TemplateData = new Dictionary<string, object>
                {
                    { "TaskNo", task.TaskNo },
                    { "Title", task.Title },
                    { "Description", task.Description },
                    { "Priority", task.Priority.ToString() },
                    { "CompletedDate", @event.CompletedDate.ToString("yyyy-MM-dd HH:mm:ss") }
                },
                Priority = NotificationPriority.Normal,
                SourceSystem = "Synergy.Task",
                RelatedEntityId = @event.TaskId,
                RelatedEntityType = "AdhocTask"
            };
            
            await _notificationProducer.Produce(notificationMessage);
            Console.WriteLine($"Notification sent for completed task {task.TaskNo} to user {task.AssignedTo}");
        }
    }
}
