/*
 * Keeps the state of an ad hoc task as an event-sourced aggregate. Each public command builds one
 * event object, hands it to AddChange from the base class, and passes it to the private Apply
 * overload chosen by the event's type; only those overloads write the task's properties. Commands
 * do no validation of their own. The task id and any old values they receive travel in the events,
 * while Apply reads only the new values and never compares the id with Id.
 */
using Synergy.Task.Domain.Common;
using Synergy.Task.Domain.Enums;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.ValueObjects;

namespace Synergy.Task.Domain.Aggregate;

public class AdhocTaskAggregateRoot : AggregateBase
{
    public TaskNumber TaskNumber { get; private set; }
    public string Title { get; private set; }
    public string Description { get; private set; }
    public AdhocTaskPriority Priority { get; private set; }
    public Guid AssignedTo { get; private set; }
    public Guid CreatedBy { get; private set; }
    public DateTime? StartDate { get; private set; }
    public DateTime? DueDate { get; private set; }
    public Guid? TeamId { get; private set; }
    public AdhocTaskStatus Status { get; private set; }
    public DateTime CreatedAt { get; private set; }
    public DateTime? CompletedDate { get; private set; }
    public string DenialReason { get; private set; }
    public List<Guid> AttachmentIds { get; private set; } = new();
    public List<Guid> CommentIds { get; private set; } = new();
    public Guid ParentId { get; private set; }

    /// <summary>
    /// Gives each new instance a fresh identity before any event exists, and CreateTask copies that
    /// identity into the created event.
    /// </summary>
    public AdhocTaskAggregateRoot()
    {
        Id = Guid.NewGuid();
    }

    /// <summary>
    /// Unlike the other commands, this one applies its event before handing it to AddChange.
    /// CreatedAt comes from the UTC clock here rather than from a parameter.
    /// </summary>
    public void CreateTask(string title, string description, AdhocTaskPriority priority, Guid assignedTo, Guid createdBy, Guid parentId, DateTime? startDate, DateTime? dueDate, Guid? teamId)
    {
        // The generated number is carried in the event as its string form and rebuilt from that
        // string in Apply, so the state depends only on the event's text.
        var taskNumber = new TaskNumber();

        var @event = new AdhocTaskCreated
        {
            Id = Id,
            TaskNo = taskNumber.ToString(),
            Title = title,
            Description = description,
            Priority = priority,
            AssignedTo = assignedTo,
            CreatedBy = createdBy,
            ParentId = parentId,
            CreatedAt = DateTime.UtcNow,
            StartDate = startDate,
            DueDate = dueDate,
            TeamId = teamId
        };

        Apply(@event);
        AddChange(@event);
    }

    /// <summary>
    /// Only title, description, priority and due date reach the state; the id and the five udf
    /// values are kept in the event alone.
    /// </summary>
    public void UpdateTask(Guid id, string title, string description, AdhocTaskPriority priority, DateTime? dueDate, string? udf1, string udf2, string udf3, string udf4, string udf5)
    {
        var @event = new AdhocTaskUpdated(id, title, description, priority, dueDate, udf1, udf2, udf3, udf4, udf5);
        AddChange(@event);
        Apply(@event);
    }

    /// <summary>
    /// oldStatus is only recorded in the event, and Apply sets Status from newStatus without
    /// looking at the current value. The assignment, priority and due-date commands below follow
    /// the same pattern.
    /// </summary>
    public void ChangeStatus(Guid taskId, AdhocTaskStatus oldStatus, AdhocTaskStatus newStatus)
    {
        var @event = new AdhocTaskStatusChanged(taskId, oldStatus, newStatus);
        AddChange(@event);
        Apply(@event);
    }

    public void AssignToUser(Guid taskId, Guid oldAssigneeId, Guid newAssigneeId)
    {
        var @event = new AdhocTaskAssigned(taskId, oldAssigneeId, newAssigneeId);
        AddChange(@event);
        Apply(@event);
    }

    public void AssignToTeam(Guid taskId, Guid? oldTeamId, Guid? newTeamId)
    {
        var @event = new AdhocTaskTeamAssigned(taskId, oldTeamId, newTeamId);
        AddChange(@event);
        Apply(@event);
    }

    public void AddAttachment(Guid taskId, Guid attachmentId)
    {
        var @event = new AdhocTaskAttachmentAdded(taskId, attachmentId);
        AddChange(@event);
        Apply(@event);
    }

    public void RemoveAttachment(Guid taskId, Guid attachmentId)
    {
        var @event = new AdhocTaskAttachmentRemoved(taskId, attachmentId);
        AddChange(@event);
        Apply(@event);
    }

    /// <summary>
    /// Uses the aggregate's own Id rather than a parameter and stamps the time in UTC. The message
    /// stays in the event, while the state keeps only the comment id.
    /// </summary>
    public void AddComment(Guid commentId, Guid commentedBy, string message)
    {
        var @event = new AdhocTaskCommentAdded(Id, commentId, commentedBy, message, DateTime.UtcNow);
        AddChange(@event);
        Apply(@event);
    }

    /// <summary>
    /// Sets CompletedDate from the given date but leaves Status as it was; only MarkAsCompleted
    /// also sets Status to Completed.
    /// </summary>
    public void Approve(Guid taskId, DateTime completedDate)
    {
        var @event = new AdhocTaskApproved(taskId, completedDate);
        AddChange(@event);
        Apply(@event);
    }

    public void Deny(Guid taskId, string reason)
    {
        var @event = new AdhocTaskDenied(taskId, reason, DateTime.UtcNow);
        AddChange(@event);
        Apply(@event);
    }

    public void MarkAsCompleted(Guid taskId)
    {
        var @event = new AdhocTaskMarkedCompleted(taskId, DateTime.UtcNow);
        AddChange(@event);
        Apply(@event);
    }

    public void Delete(Guid id)
    {
        var @event = new AdhocTaskDeleted(id);
        AddChange(@event);
        Apply(@event);
    }

    public void UpdatePriority(Guid taskId, AdhocTaskPriority oldPriority, AdhocTaskPriority newPriority)
    {
        var @event = new AdhocTaskPriorityUpdated(taskId, oldPriority, newPriority);
        AddChange(@event);
        Apply(@event);
    }

    public void UpdateDueDate(Guid taskId, DateTime? oldDueDate, DateTime? newDueDate)
    {
        var @event = new AdhocTaskDueDateUpdated(taskId, oldDueDate, newDueDate);
        AddChange(@event);
        Apply(@event);
    }


    #region Private Methods

    /// <summary>
    /// Id is overwritten with the event's Id, so an instance fed this event takes the identity the
    /// event carries instead of its constructor Guid. Status always starts as Pending because the
    /// event has no status field.
    /// </summary>
    private void Apply(AdhocTaskCreated @event)
    {
        Id = @event.Id;
        TaskNumber = new TaskNumber(@event.TaskNo);
        Title = @event.Title;
        Description = @event.Description;
        Priority = @event.Priority;
        AssignedTo = @event.AssignedTo;
        CreatedBy = @event.CreatedBy;
        StartDate = @event.StartDate;
        DueDate = @event.DueDate;
        TeamId = @event.TeamId;
        Status = AdhocTaskStatus.Pending;
        CreatedAt = @event.CreatedAt;
        ParentId = @event.ParentId;
    }

    private void Apply(AdhocTaskUpdated @event)
    {
        Title = @event.Title;
        Description = @event.Description;
        Priority = @event.Priority;
        DueDate = @event.DueDate;
    }

    private void Apply(AdhocTaskStatusChanged @event)
    {
        Status = @event.NewStatus;
    }

    private void Apply(AdhocTaskAssigned @event)
    {
        AssignedTo = @event.NewAssigneeId;
    }

    private void Apply(AdhocTaskTeamAssigned @event)
    {
        TeamId = @event.NewTeamId;
    }

    private void Apply(AdhocTaskAttachmentAdded @event)
    {
        // Duplicate adds are ignored: applying the same attachment id twice leaves a single entry.
        if (!AttachmentIds.Contains(@event.AttachmentId))
            AttachmentIds.Add(@event.AttachmentId);
    }

    private void Apply(AdhocTaskAttachmentRemoved @event)
    {
        // Removes the first matching entry; an id that is not in the list leaves it unchanged.
        AttachmentIds.Remove(@event.AttachmentId);
    }

    private void Apply(AdhocTaskCommentAdded @event)
    {
        // As with attachments, a repeated comment id is stored only once.
        if (!CommentIds.Contains(@event.CommentId))
            CommentIds.Add(@event.CommentId);
    }

    private void Apply(AdhocTaskApproved @event)
    {
        CompletedDate = @event.CompletedDate;
    }

    /// <summary>
    /// Records only the reason; Status and CompletedDate stay as they were, and the event's
    /// timestamp is not kept in the state.
    /// </summary>
    private void Apply(AdhocTaskDenied @event)
    {
        DenialReason = @event.Reason;
    }

    /// <summary>
    /// Example: a Pending task marked completed ends with Status Completed and a CompletedDate
    /// equal to the UTC time taken in MarkAsCompleted.
    /// </summary>
    private void Apply(AdhocTaskMarkedCompleted @event)
    {
        Status = AdhocTaskStatus.Completed;
        CompletedDate = @event.CompletedDate;
    }

    /// <summary>
    /// Deletion changes no property, so the event is only recorded through AddChange.
    /// </summary>
    private void Apply(AdhocTaskDeleted @event)
    {
    }

    private void Apply(AdhocTaskPriorityUpdated @event)
    {
        Priority = @event.NewPriority;
    }

    private void Apply(AdhocTaskDueDateUpdated @event)
    {
        DueDate = @event.NewDueDate;
    }

    #endregion
}
