using Synergy.Task.Domain.Enums;

namespace Synergy.Task.Controller.DTOs;

public class UpdateTaskDueDateDto
{
    /// <summary>
    /// Null both when the body omits the field and when it sends null; the two cannot be told apart
    /// here.
    /// </summary>
    public DateTime? DueDate { get; set; }
}

public class UpdateTaskPriorityDto
{
    /// <summary>
    /// Not nullable, so an omitted field binds to the enum's default value rather than failing.
    /// </summary>
    public AdhocTaskPriority Priority { get; set; }
}
