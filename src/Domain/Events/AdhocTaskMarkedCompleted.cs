/*
 * Immutable event record pairing a task id with its completion time, which is never null.
 */
using System;

namespace Synergy.Task.Domain.Events;

public record AdhocTaskMarkedCompleted(Guid TaskId, DateTime CompletedDate);
