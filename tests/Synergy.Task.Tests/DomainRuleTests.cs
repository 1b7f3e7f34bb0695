/*
 * Checks domain rules directly on the types, with no service running. It confirms that a task
 * number reads back from its string form, that replaying an aggregate's recorded changes rebuilds
 * the same state without recording anything new, and how the projection handles creation, removal
 * of an unknown attachment and deletion.
 */
using Synergy.Task.Domain.Aggregate;
using Synergy.Task.Domain.Enums;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.ValueObjects;
using Synergy.Task.Infrastructure.Persistence.Projections;

namespace Synergy.Task.Tests;

/// <summary>
/// The rules under the jobs: the task number's stored form, the aggregate's replay, and the
/// projection's rules that the job tests do not reach.
/// </summary>
public class DomainRuleTests
{
    [Fact]
    public void TaskNumber_ReadsBackItsStoredForm_AndNewNumbersDiffer()
    {
        var number = new TaskNumber();

        // Record equality compares Value, so a number rebuilt from its string equals the original.
        Assert.Equal(number, new TaskNumber(number.ToString()));
        Assert.Equal(number.ToString(), new TaskNumber(number.ToString()).ToString());
        // Two numbers made in a row differ because of the random hex part; on the same day the
        // date part is shared.
        Assert.NotEqual(number, new TaskNumber());
    }

    [Fact]
    public void Replay_RebuildsTheSameFields_WithoutRecordingChanges()
    {
        var task = new AdhocTaskAggregateRoot();
        var (kept, removed, team) = (Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid());
        // Every public mutator is called at least once, so replay runs each Apply overload.
        task.CreateTask("Title", "Description", AdhocTaskPriority.Low, Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(),
            DateTime.UtcNow, null, null);
        task.UpdateTask(task.Id, "New", "Changed", AdhocTaskPriority.High, DateTime.UtcNow.AddDays(3), "u1", "u2", "u3", "u4", "u5");
        task.ChangeStatus(task.Id, task.Status, AdhocTaskStatus.InProgress);
        task.AssignToUser(task.Id, task.AssignedTo, Guid.NewGuid());
        task.AssignToTeam(task.Id, task.TeamId, team);
        task.AddAttachment(task.Id, kept);
        // The repeated add and the later add-then-remove make replay follow the same attachment
        // rules as the live calls.
        task.AddAttachment(task.Id, kept);
        task.AddAttachment(task.Id, removed);
        task.RemoveAttachment(task.Id, removed);
        task.AddComment(Guid.NewGuid(), Guid.NewGuid(), "Comment");
        task.UpdatePriority(task.Id, task.Priority, AdhocTaskPriority.Critical);
        task.UpdateDueDate(task.Id, task.DueDate, DateTime.UtcNow.AddDays(7));
        // Deny runs before Approve, so replay must apply the events in order to end with the same
        // status and denial reason.
        task.Deny(task.Id, "Reason");
        task.Approve(task.Id, DateTime.UtcNow);

        var replayed = new AdhocTaskAggregateRoot();
        // Replay goes through the private Apply overloads and never through AddChange, so the
        // replayed aggregate records no changes.
        replayed.Replay(task.Changes);

        Assert.Empty(replayed.Changes);
        Assert.Equal(
            (task.Id, task.TaskNumber, task.Title, task.Description, task.Priority, task.AssignedTo, task.CreatedBy, task.ParentId),
            (replayed.Id, replayed.TaskNumber, replayed.Title, replayed.Description, replayed.Priority, replayed.AssignedTo, replayed.CreatedBy, replayed.ParentId));
        Assert.Equal(
            (task.StartDate, task.DueDate, task.TeamId, task.Status, task.CreatedAt, task.CompletedDate, task.DenialReason),
            (replayed.StartDate, replayed.DueDate, replayed.TeamId, replayed.Status, replayed.CreatedAt, replayed.CompletedDate, replayed.DenialReason));
        // kept appears once even though it was added twice, and removed is gone.
        Assert.Equal(new[] { kept }, replayed.AttachmentIds);
        Assert.Equal(task.CommentIds, replayed.CommentIds);
    }

    [Fact]
    public void Projection_StartsPending_IgnoresAbsentAttachment_AndDeletesSoftly()
    {
        var projection = new AdhocTaskProjection();
        var attachment = Guid.NewGuid();
        var details = projection.Create(new AdhocTaskCreated { Id = Guid.NewGuid(), Title = "Title", TaskNo = "TSK-1" });
        projection.Apply(new AdhocTaskAttachmentAdded(details.Id, attachment), details);

        // Removing an id that was never added leaves the list as it was.
        projection.Apply(new AdhocTaskAttachmentRemoved(details.Id, Guid.NewGuid()), details);
        // Deleting only sets IsDeleted; the title and the number checked below remain.
        projection.Apply(new AdhocTaskDeleted(details.Id), details);

        Assert.Equal(AdhocTaskStatus.Pending, details.Status);
        Assert.Equal(details.Id, details.TaskId);
        Assert.Equal(new[] { attachment }, details.AttachmentIds);
        Assert.True(details.IsDeleted);
        Assert.Equal(("Title", "TSK-1"), (details.Title, details.TaskNo));
    }
}
