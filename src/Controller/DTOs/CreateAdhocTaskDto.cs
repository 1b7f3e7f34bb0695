/*
 * Request body for creating an adhoc task; CreateTask copies each property into
 * CreateAdhocTaskCommand and takes the creator from a separate parameter. Title and Description
 * default to empty strings rather than null.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Synergy.Task.Domain.Enums;

 
namespace Synergy.Task.Controller.DTOs;

public class CreateAdhocTaskDto
{
    public string Title { get; set; } = string.Empty;
    public string Description { get; set; } = string.Empty;
    public AdhocTaskPriority Priority { get; set; }
    /// <summary>
    /// ParentId and AssignedTo are non-nullable, unlike TeamId and the dates.
    /// </summary>
    public   Guid ParentId { get; set; }
    public   Guid AssignedTo { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? DueDate { get; set; }
    public Guid? TeamId { get; set; }
    public string? Udf1 { get; set; }
    public string? Udf2 { get; set; }
    public string? Udf3 { get; set; }
    public string? Udf4 { get; set; }
    public string? Udf5 { get; set; }
}
