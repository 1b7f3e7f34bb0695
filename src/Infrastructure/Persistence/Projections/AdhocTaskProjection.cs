/*
 * Builds one AdhocTaskDetails read model per task by folding task events from any stream into the
 * document whose id each event names. The constructor tells Marten which event field carries that
 * id; Create starts the document from AdhocTaskCreated with status Pending, and each Apply changes
 * it in place for one event type. Three events can end in Completed: a status change stamps
 * CompletedAt from the stored event time, while approval and marked-completed copy CompletedDate
 * from the message.
 */
using JasperFx.Events;
using Marten.Events.Projections;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.ReadModels;
using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Infrastructure.Persistence.Projections;

public class AdhocTaskProjection : MultiStreamProjection<AdhocTaskDetails, Guid>
{
    public AdhocTaskProjection()
    {
        // Created and Deleted route by Id and the rest by TaskId, so a task's later events must
        // carry the same Guid as its creation event's Id.
        Identity<AdhocTaskCreated>(x => x.Id);
        Identity<AdhocTaskUpdated>(x => x.TaskId);
        Identity<AdhocTaskStatusChanged>(x => x.TaskId);
        Identity<AdhocTaskDeleted>(x => x.Id);
        Identity<AdhocTaskAssigned>(x => x.TaskId);
        Identity<AdhocTaskApproved>(x => x.TaskId);
        Identity<AdhocTaskDenied>(x => x.TaskId);
        Identity<AdhocTaskMarkedCompleted>(x => x.TaskId);
        Identity<AdhocTaskTeamAssigned>(x => x.TaskId);
        Identity<AdhocTaskPriorityUpdated>(x => x.TaskId);
        Identity<AdhocTaskDueDateUpdated>(x => x.TaskId);
        Identity<AdhocTaskAttachmentAdded>(x => x.TaskId);
        Identity<AdhocTaskAttachmentRemoved>(x => x.TaskId);
    }

    public AdhocTaskDetails Create(AdhocTaskCreated @event)
    {
        // Id and TaskId are both set from the creation event's Id, so either one matches the value
        // later events route on.
        return new AdhocTaskDetails
        {
            Id = @event.Id,
            TaskId = @event.Id,
            TaskNo = @event.TaskNo,
            Title = @event.Title,
            Description = @event.Description,
            Priority = @event.Priority,
            AssignedTo = @event.AssignedTo,
            CreatedBy = @event.CreatedBy,
            CreatedAt = @event.CreatedAt,
            StartDate = @event.StartDate,
            DueDate = @event.DueDate,
            TeamId = @event.TeamId,
            Status = AdhocTaskStatus.Pending
        };
    }

    public void Apply(AdhocTaskDeleted @event, AdhocTaskDetails projection)
    {
        // Soft delete: the document stays and only IsDeleted flips, and later events still apply
        // to it.
        projection.IsDeleted = true;
    }

    public void Apply(AdhocTaskUpdated @event, AdhocTaskDetails projection)
    {
        // Every listed field is overwritten from the event, not merged, so whatever the event
        // holds replaces the stored value, empty or not.
        projection.Title = @event.Title;
        projection.Description = @event.Description;
        projection.Priority = @event.Priority;
        projection.DueDate = @event.DueDate;
        projection.Udf1 = @event.Udf1;
        projection.Udf2 = @event.Udf2;
        projection.Udf3 = @event.Udf3;
        projection.Udf4 = @event.Udf4;
        projection.Udf5 = @event.Udf5;
    }

    public void Apply(IEvent<AdhocTaskStatusChanged> @event, AdhocTaskDetails projection)
    {
        projection.Status = @event.Data.NewStatus;
        if (@event.Data.NewStatus == AdhocTaskStatus.Completed)
        {
            // Stamped with the time the event was stored, so a rebuild or replay gives the same
            // CompletedAt.
            projection.CompletedAt = @event.Timestamp.UtcDateTime;
        }
    }

    public void Apply(AdhocTaskAssigned @event, AdhocTaskDetails projection)
    {
        projection.AssignedTo = @event.NewAssigneeId;
    }

    public void Apply(AdhocTaskTeamAssigned @event, AdhocTaskDetails projection)
    {
        projection.TeamId = @event.NewTeamId;
    }

    public void Apply(AdhocTaskPriorityUpdated @event, AdhocTaskDetails projection)
    {
        projection.Priority = @event.NewPriority;
    }

    public void Apply(AdhocTaskDueDateUpdated @event, AdhocTaskDetails projection)
    {
        projection.DueDate = @event.NewDueDate;
    }

    public void Apply(AdhocTaskApproved @event, AdhocTaskDetails projection)
    {
        // Approval and marked-completed both set Completed using the message's CompletedDate,
        // unlike a status change, which uses the store time.
        projection.Status = AdhocTaskStatus.Completed;
        projection.CompletedAt = @event.CompletedDate;
    }

    public void Apply(AdhocTaskDenied @event, AdhocTaskDetails projection)
    {
        // Denial maps to Cancelled, and the reason and date are kept on the document.
        projection.Status = AdhocTaskStatus.Cancelled;
        projection.RejectReason = @event.Reason;
        projection.RejectedDate = @event.RejectedDate;
    }

    public void Apply(AdhocTaskMarkedCompleted @event, AdhocTaskDetails projection)
    {
        projection.Status = AdhocTaskStatus.Completed;
        projection.CompletedAt = @event.CompletedDate;
    }

    public void Apply(AdhocTaskAttachmentAdded @event, AdhocTaskDetails projection)
    {
        // Skips ids already present, so adding attachment X twice leaves one X.
        if (!projection.AttachmentIds.Contains(@event.AttachmentId))
        {
            projection.AttachmentIds.Add(@event.AttachmentId);
        }
    }

    public void Apply(AdhocTaskAttachmentRemoved @event, AdhocTaskDetails projection)
    {
        projection.AttachmentIds.Remove(@event.AttachmentId);
    }
}
