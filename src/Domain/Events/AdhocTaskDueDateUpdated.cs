/*
 * Immutable event record pairing a task id with its old and new due dates, either of which may be
 * null.
 */
using System;

namespace Synergy.Task.Domain.Events;

public record AdhocTaskDueDateUpdated(Guid TaskId, DateTime? OldDueDate, DateTime? NewDueDate);
