/*
 * Exposes HTTP endpoints for adhoc tasks, with writes and reads handled separately. Each write
 * action builds a command from route values and the request body, hands it to Mediator, and
 * returns a fixed confirmation message rather than the changed task. Reads go straight to the
 * Marten session for AdhocTaskDetails documents and fill in TeamName from TeamDetails documents.
 * Several writes turn an InvalidOperationException raised during the send into a 404, Delete turns
 * any exception into a 500, and the rebuild action replays events through a projection daemon to
 * recreate the read model.
 */
using MediatR;
using Microsoft.AspNetCore.Mvc;
using Marten;
using Serilog;
using Synergy.Task.Application.Commands;
using Synergy.Task.Controller.Common;
using Synergy.Task.Controller.DTOs;
using Synergy.Task.Domain.Enums;
using Synergy.Task.Domain.ReadModels;
 

namespace Synergy.Task.Controller;

/// <summary>
/// Mediator, Session and Store used by every action below are inherited from BaseController.
/// </summary>
public class AdhocTaskController : BaseController
{
    /// <summary>
    /// Create a new adhoc task
    /// </summary>
    [HttpPost]
    public async Task<IActionResult> CreateTask([FromBody] CreateAdhocTaskDto dto, Guid createdBy)
    {
        // Returns 400 with the validation errors before any command is built, so nothing is sent
        // to Mediator when binding or validation fails.
        if (!ModelState.IsValid) return BadRequest(ModelState);

        // createdBy is a separate action parameter, not part of the body; the other values are
        // copied from the DTO in the order the command's constructor takes them. The response
        // carries no id for the new task.
        var command = new CreateAdhocTaskCommand(
        dto.Title,
        dto.Description,
        dto.Priority,
        dto.AssignedTo,
        createdBy,
        dto.ParentId,
        dto.StartDate,
        dto.DueDate,
        dto.TeamId,
        dto.Udf1,
        dto.Udf2,
        dto.Udf3,
        dto.Udf4,
        dto.Udf5
        );

        await Mediator.Send(command);

        return Ok(new { Message = "Adhoc task created successfully" });
    }

   

    /// <summary>
    /// Update an existing adhoc task
    /// </summary>
    [HttpPut("{taskId}")]
    public async Task<IActionResult> UpdateTask(Guid taskId, [FromBody] UpdateAdhocTaskDto dto)
    {
        // An InvalidOperationException thrown while the command is handled becomes a 404 carrying
        // the exception's message; any other exception is not caught by this action.
        try
        {
            var command = new UpdateAdhocTaskCommand(
                taskId,
                dto.Title,
                dto.Description,
                dto.Priority,
                dto.DueDate,
                dto.Udf1,
                dto.Udf2,
                dto.Udf3,
                dto.Udf4,
                dto.Udf5
            );

            await Mediator.Send(command);
            // Only a message is returned, so a caller that needs the new state has to read the
            // task again through GetTask or GetAllTasks.
            return Ok(new { Message = "Task update request submitted successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Change task status (e.g., Draft to Active)
    /// </summary>
    [HttpPatch("{taskId}/status")]
    public async Task<IActionResult> ChangeStatus(Guid taskId, [FromBody] ChangeTaskStatusDto dto)
    {
        // Same validation guard as CreateTask: an invalid body yields 400 and no command is sent.
        if (!ModelState.IsValid) return BadRequest(ModelState);

        var command = new ChangeAdhocTaskStatusCommand(taskId, dto.NewStatus);

        await Mediator.Send(command);
        return Ok(new { Message = "Task status change request submitted successfully" });
    }

    /// <summary>
    /// Assign task to a user
    /// </summary>
    [HttpPatch("{taskId}/assign")]
    public async Task<IActionResult> AssignTask(Guid taskId, [FromBody] AssignTaskDto dto)
    {
        if (!ModelState.IsValid) return BadRequest(ModelState);

        var command = new AssignAdhocTaskCommand(taskId, dto.UserId);

        await Mediator.Send(command);
        return Ok(new { Message = "Task assignment request submitted successfully" });
    }

    /// <summary>
    /// Get task details by ID
    /// </summary>
    [HttpGet("{taskId}")]
    public async Task<IActionResult> GetTask(Guid taskId)
    {
        // Loads the read-model document by id; a null result means no document with that id exists
        // and the action answers 404.
        var task = await Session.LoadAsync<AdhocTaskDetails>(taskId);

        if (task == null)
            return NotFound(new { Message = "Task not found" });

        // Enrich task with team name if assigned to a team
        if (task.TeamId.HasValue)
        {
            // A missing team document leaves TeamName null instead of failing. TeamName is set
            // only on the returned object, and this action never calls SaveChangesAsync.
            var team = await Session.LoadAsync<TeamDetails>(task.TeamId.Value);
            task.TeamName = team?.TeamName;
        }

        return Ok(task);
    }

    /// <summary>
    /// Get all tasks with optional filtering
    /// </summary>
    [HttpGet]
    public async Task<IActionResult> GetAllTasks(
        Guid? assignedTo = null,
        AdhocTaskStatus? status = null,
        AdhocTaskPriority? priority = null,
        Guid? teamId = null)
    {
        // Each filter passes every row when its parameter is null, so omitted parameters add no
        // condition; for example, status=Active alone returns all active tasks whatever their
        // assignee, priority or team. Rows are not filtered on IsDeleted here.
        var tasks = await Session.Query<AdhocTaskDetails>()
            .Where(t => !assignedTo.HasValue || t.AssignedTo == assignedTo)
            .Where(t => !status.HasValue || t.Status == status)
            .Where(t => !priority.HasValue || t.Priority == priority)
            .Where(t => !teamId.HasValue || t.TeamId == teamId)
            .ToListAsync();

        // Enrich tasks with team names
        var teamIds = tasks
            .Where(t => t.TeamId.HasValue && !t.IsDeleted)
            .Select(t => t.TeamId!.Value)
            .Distinct()
            .ToList();

        // Team ids are gathered only from non-deleted tasks that have a team and are
        // de-duplicated, so tasks sharing a team need one lookup; when no ids remain, the team
        // query is skipped entirely.
        if (teamIds.Any())
        {
            // A single query fetches every needed team at once instead of one load per task.
            var teams = await Session.Query<TeamDetails>()
                .Where(t => teamIds.Contains(t.TeamId))
                .ToListAsync();

            // Maps team id to team name for the loop below; ToDictionary throws if two returned
            // team documents share the same TeamId.
            var teamDict = teams.ToDictionary(t => t.TeamId, t => t.TeamName);

            // Visits every task with a team, deleted ones included, but a deleted task's team is
            // in the dictionary only if a non-deleted task shares it; tasks whose team is not
            // found keep their TeamName unchanged.
            foreach (var task in tasks.Where(t => t.TeamId.HasValue))
            {
                if (teamDict.TryGetValue(task.TeamId!.Value, out var teamName))
                {
                    task.TeamName = teamName;
                }
            }
        }

        return Ok(tasks);
    }

    /// <summary>
    /// Update task priority
    /// </summary>
    [HttpPatch("{taskId}/priority")]
    public async Task<IActionResult> UpdatePriority(Guid taskId, [FromBody] UpdateTaskPriorityDto dto)
    {
        // Same 404 mapping for InvalidOperationException as UpdateTask.
        try
        {
            var command = new UpdateAdhocTaskPriorityCommand(taskId, dto.Priority);
            await Mediator.Send(command);
            return Ok(new { Message = "Task priority update request submitted successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Update task due date
    /// </summary>
    [HttpPatch("{taskId}/due-date")]
    public async Task<IActionResult> UpdateDueDate(Guid taskId, [FromBody] UpdateTaskDueDateDto dto)
    {
        // Same 404 mapping as UpdateTask; a null DueDate in the body is passed on unchanged.
        try
        {
            var command = new UpdateAdhocTaskDueDateCommand(taskId, dto.DueDate);
            await Mediator.Send(command);
            return Ok(new { Message = "Task due date update request submitted successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Approve a completed task
    /// </summary>
    [HttpPost("{taskId}/approve")]
    public async Task<IActionResult> ApproveTask(Guid taskId, [FromBody] ApproveTaskDto dto)
    {
        if (!ModelState.IsValid) return BadRequest(ModelState);

        // CompletedDate is nullable and passed through as is; this action supplies no default for
        // it.
        var command = new ApproveAdhocTaskCommand(taskId, dto.CompletedDate);

        await Mediator.Send(command);
        return Ok(new { Message = "Task approval request submitted successfully" });
    }

    /// <summary>
    /// Deny a completed task (return to WorkInProgress)
    /// </summary>
    [HttpPost("{taskId}/deny")]
    public async Task<IActionResult> DenyTask(Guid taskId, [FromBody] DenyTaskDto dto)
    {
        if (!ModelState.IsValid) return BadRequest(ModelState);

        // The denial reason from the body is passed on unchanged, after the same validation guard.
        var command = new DenyAdhocTaskCommand(taskId, dto.Reason);

        await Mediator.Send(command);
        return Ok(new { Message = "Task denial request submitted successfully" });
    }

    /// <summary>
    /// Mark task as completed
    /// </summary>
    [HttpPost("{taskId}/complete")]
    public async Task<IActionResult> MarkAsCompleted(Guid taskId)
    {
        // Takes no body and does no model validation; only the route id reaches the command.
        var command = new MarkAdhocTaskAsCompletedCommand(taskId);

        await Mediator.Send(command);
        return Ok(new { Message = "Task completion request submitted successfully" });
    }

    /// <summary>
    /// Add a comment to a task
    /// </summary>
    [HttpPost("{taskId}/comments")]
    public async Task<IActionResult> AddComment(Guid taskId, [FromBody] AddTaskCommentDto dto, Guid authorUserId)
    {
        try
        {
            // The comment id is generated here so it can be returned in the response without
            // reading the task back.
            var commentId = Guid.NewGuid();
            var command = new AddAdhocTaskCommentCommand(taskId, commentId, authorUserId, dto.Message);
            await Mediator.Send(command);

            return Ok(new { CommentId = commentId, Message = "Comment added successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Add an attachment to a task
    /// </summary>
    [HttpPost("{taskId}/attachments")]
    public async Task<IActionResult> AddAttachment(Guid taskId, [FromBody] AddTaskAttachmentDto dto)
    {
        // Same 404 mapping as UpdateTask; the attachment id comes from the body.
        try
        {
            var command = new AddAdhocTaskAttachmentCommand(taskId, dto.AttachmentId);

            await Mediator.Send(command);
            return Ok(new { Message = "Attachment added successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Remove an attachment from a task
    /// </summary>
    [HttpDelete("{taskId}/attachments/{attachmentId}")]
    public async Task<IActionResult> RemoveAttachment(Guid taskId, Guid attachmentId)
    {
        // Same 404 mapping as UpdateTask; both ids come from the route.
        try
        {
            var command = new RemoveAdhocTaskAttachmentCommand(taskId, attachmentId);

            await Mediator.Send(command);
            return Ok(new { Message = "Attachment removed successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Assign task to a team
    /// </summary>
    [HttpPatch("{taskId}/team")]
    public async Task<IActionResult> AssignToTeam(Guid taskId, [FromBody] AssignTaskToTeamDto dto)
    {
        try
        {
            // TeamId may be null and is passed to the command unchanged.
            var command = new AssignAdhocTaskToTeamCommand(taskId, dto.TeamId);

            await Mediator.Send(command);
            return Ok(new { Message = "Task team assignment request submitted successfully" });
        }
        catch (InvalidOperationException ex)
        {
            return NotFound(new { Message = ex.Message });
        }
    }

    /// <summary>
    /// Delete an adhoc task
    /// </summary>
    [HttpDelete]
    public async Task<IActionResult> Delete(
        [FromQuery] Guid id)
    {
        // Unlike the other writes, every exception is caught and returned as a 500 with
        // success=false and the exception message, matching the success/message shape of the 200
        // response.
        try
        { 
            var command = new DeleteAdhocTaskCommand(id);
            await Mediator.Send(command);
            return new OkObjectResult(new
            {
                success = true,
                message = "Adhoc task deleted successfully"
            });
            
        }
        catch (Exception ex)
        {
            return new ObjectResult(new
            {
                success = false,
                message = ex.Message
            })
            {
                StatusCode = 500
            };
        }
    }



    /// <summary>
    /// Rebuild the AdhocTask projection (admin diagnostic tool)
    /// This will recreate the AdhocTask read model from all events
    /// </summary>
    /// <param name="clearFirst">If true, deletes all existing AdhocTask records before rebuilding</param>
    [HttpPost("rebuild-projection")]
    [ProducesResponseType(200)]
    [ProducesResponseType(500)]
    public async Task<IActionResult> RebuildProjection([FromQuery] bool clearFirst = false, CancellationToken cancellationToken = default)
    {
        try
        {
            Log.Information("Starting AdhocTask projection rebuild. ClearFirst: {ClearFirst}", clearFirst);

            // With clearFirst, all AdhocTaskDetails documents are loaded into memory, each is
            // queued for deletion, and one SaveChangesAsync commits them together before the
            // rebuild starts.
            if (clearFirst)
            {
                // Delete all existing AdhocTask records
                var existingTasks = await Session.Query<AdhocTaskDetails>().ToListAsync(cancellationToken);
                foreach (var task in existingTasks)
                {
                    Session.Delete(task);
                }
                await Session.SaveChangesAsync(cancellationToken);
                Log.Information("Cleared {Count} existing AdhocTask records before rebuild", existingTasks.Count);
            }

            // Build a projection daemon
            Log.Information("Building projection daemon...");
            // The using declaration disposes the daemon when the method returns, which is after
            // the counts below are taken.
            using var daemon = await Store.BuildProjectionDaemonAsync();

            // Rebuild the AdhocTaskProjection
            Log.Information("Rebuilding AdhocTaskProjection...");
            // Replays stored events through AdhocTaskProjection to recreate the AdhocTaskDetails
            // documents; the cancellation token is passed so the caller can abort the rebuild.
            await daemon.RebuildProjectionAsync<Infrastructure.Persistence.Projections.AdhocTaskProjection>(cancellationToken);

            Log.Information("Projection rebuild completed successfully");

            // Count the records after rebuild
            var activeCount = await Session.Query<AdhocTaskDetails>()
                .Where(t => !t.IsDeleted)
                .CountAsync(cancellationToken);

            // Both counts are taken after the rebuild, and deletedRecords is their difference: for
            // example, 10 total and 7 not deleted gives 3.
            var totalCount = await Session.Query<AdhocTaskDetails>().CountAsync(cancellationToken);

            Log.Information("AdhocTask projection rebuilt successfully. Total records: {Total}, Active: {Active}", totalCount, activeCount);

            return Ok(new
            {
                success = true,
                message = "AdhocTask projection rebuilt successfully",
                clearedFirst = clearFirst,
                totalRecords = totalCount,
                activeRecords = activeCount,
                deletedRecords = totalCount - activeCount
            });
        }
        catch (Exception ex)
        {
            Log.Error(ex, "Failed to rebuild AdhocTask projection");
            // The exception text is written to the log and also returned in the response's error
            // field.
            return StatusCode(500, new
            {
                success = false,
                message = "Failed to rebuild projection",
                error = ex.Message
            });
        }
    }
}
