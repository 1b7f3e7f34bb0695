/*
 * Drives each task operation end to end over HTTP against one running service. Each test checks
 * the result where it lands: in the task view fetched back, in the notifications the fixture
 * collects, or in the task's event stream in Marten. The read view is kept by an asynchronous
 * projection, so a read straight after a write may still show the old state; that is why most
 * checks pass a predicate to WaitForTaskAsync instead of reading once. All tests in the collection
 * share one store, so each test makes fresh task, user and team ids and filters by them rather
 * than expecting an empty store.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;
using Marten;
using Synergy.Task.Domain.Events;
using Synergy.Task.Domain.ReadModels;

namespace Synergy.Task.Tests;

/// <summary>
/// One test a job of shared/JOBS.md, through HTTP, MediatR, the handlers, the in-memory bus, the
/// consumers, Marten and the async projection.
/// </summary>
[Collection(ServiceCollection.Name)]
public class AdhocTaskJobTests
{
    private const string Route = ServiceFixture.Route;
    private readonly ServiceFixture _service;

    /// <summary>
    /// xUnit hands every test class in the collection the same fixture, so all tests here share one
    /// service, one client and one store.
    /// </summary>
    public AdhocTaskJobTests(ServiceFixture service) => _service = service;

    private HttpClient Client => _service.Client;

    /// <summary>
    /// The null-forgiving operator assumes every task answer carries an id.
    /// </summary>
    private static string Id(JsonElement task) => task.GetProperty("id").GetString()!;

    /// <summary>
    /// Tells a missing property from a present one. Null fields are left out of the answers, so a
    /// cleared date or team shows up as an absent property, not as null.
    /// </summary>
    private static bool Has(JsonElement task, string name) => task.TryGetProperty(name, out _);

    [Fact]
    public async System.Threading.Tasks.Task Create_ListsPendingTaskWithNumber_AndNotifiesAssignee()
    {
        var assignee = Guid.NewGuid();
        // The user is stored first so that the notification can carry this e-mail and name.
        // Without it the recipient fields checked below could not match.
        await _service.StoreDocumentAsync(new UserDetails { Id = assignee, Email = "ann@example.com", Username = "ann" });

        var task = await _service.CreateTaskAsync(new { title = "Write report" }, assignee);

        Assert.Equal("Write report", task.GetProperty("title").GetString());
        Assert.StartsWith("TSK-", task.GetProperty("task_no").GetString());
        // A new task starts in status 1, the same status that the list filter in
        // List_FiltersByEachParameter expects for freshly created tasks.
        Assert.Equal(1, task.GetProperty("status").GetInt32());
        // The notification is produced by a consumer on the bus after the create call has
        // answered, so the test waits for it. The match uses this task's id, so notifications from
        // other tests do not count.
        await ServiceFixture.WaitUntilAsync(() => System.Threading.Tasks.Task.FromResult(_service.Notifications.Any(n =>
            n.RelatedEntityId == Guid.Parse(Id(task)) && n.TemplateName == "TaskTemplate"
            && n.RecipientEmail == "ann@example.com" && n.RecipientName == "ann")));
    }

    [Fact]
    public async System.Threading.Tasks.Task GetOne_AnswersSnakeCaseDetailsWithTeamName()
    {
        var teamId = Guid.NewGuid();
        // The team document must exist before the read, because team_name is looked up from
        // TeamDetails and is not stored on the task.
        await _service.StoreDocumentAsync(new TeamDetails { TeamId = teamId, TeamName = "Blue" });
        var created = await _service.CreateTaskAsync(new { team_id = teamId, udf1 = "ignored on create" });

        var task = await Client.GetFromJsonAsync<JsonElement>($"{Route}/{Id(created)}");

        Assert.Equal(created.GetProperty("task_no").GetString(), task.GetProperty("task_no").GetString());
        Assert.Equal(teamId, task.GetProperty("team_id").GetGuid());
        Assert.Equal("Blue", task.GetProperty("team_name").GetString());
    }

    [Fact]
    public async System.Threading.Tasks.Task List_FiltersByEachParameter_AndFillsTeamNames()
    {
        var assignee = Guid.NewGuid();
        var teamId = Guid.NewGuid();
        await _service.StoreDocumentAsync(new TeamDetails { TeamId = teamId, TeamName = "Red" });
        // Both tasks share one assignee, but only the low-priority one gets the team. That lets
        // each filter below pick out a different subset.
        var low = await _service.CreateTaskAsync(new { priority = 0, team_id = teamId }, assignee);
        var high = await _service.CreateTaskAsync(new { priority = 2 }, assignee);

        // Returns the ids from the list answer for a query string, in the order they were
        // answered.
        async System.Threading.Tasks.Task<string[]> Ids(string query) =>
            (await Client.GetFromJsonAsync<JsonElement[]>($"{Route}{query}"))!.Select(Id).ToArray();

        // With no filter the list holds tasks from every test, so the check is only that both of
        // these are in it.
        var all = await Ids("");
        Assert.Contains(Id(low), all);
        Assert.Contains(Id(high), all);
        // Both tasks are still in status 1, so this filter returns both. The order is not fixed,
        // so both sides are sorted before comparing.
        Assert.Equal(new[] { Id(low), Id(high) }.Order(), (await Ids($"?assignedTo={assignee}&status=1")).Order());
        Assert.Equal(new[] { Id(high) }, await Ids($"?assignedTo={assignee}&priority=2"));
        // Neither task has reached status 3, so the filter must answer an empty list, not an
        // error.
        Assert.Empty(await Ids($"?assignedTo={assignee}&status=3"));
        var ofTeam = await Client.GetFromJsonAsync<JsonElement[]>($"{Route}?teamId={teamId}");
        // Only the low-priority task has the team, so the team filter returns exactly that one,
        // with its name filled from the Red team document.
        Assert.Equal(Id(low), Id(Assert.Single(ofTeam!)));
        Assert.Equal("Red", ofTeam![0].GetProperty("team_name").GetString());
    }

    [Fact]
    public async System.Threading.Tasks.Task Update_ReplacesDetailsAndUdfs()
    {
        // The task starts with a due date, so the null sent in the PUT shows whether the date is
        // actually cleared.
        var task = await _service.CreateTaskAsync(new { due_date = "2027-01-01T00:00:00Z" });

        var response = await Client.PutAsJsonAsync($"{Route}/{Id(task)}", new
        {
            title = "New title", description = "New description", priority = 3, due_date = (DateTime?)null,
            udf1 = "u1", udf2 = "u2", udf3 = "u3", udf4 = "u4", udf5 = "u5"
        });

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // Every field comes from the same update, so once the new title shows up, the other fields
        // below are in the view too.
        var updated = await _service.WaitForTaskAsync(task, t => t.GetProperty("title").GetString() == "New title");
        Assert.Equal("New description", updated.GetProperty("description").GetString());
        Assert.Equal(3, updated.GetProperty("priority").GetInt32());
        // Sending a null due_date clears the date, and the cleared date is left out of the answer.
        Assert.False(Has(updated, "due_date"));
        Assert.Equal(new[] { "u1", "u2", "u3", "u4", "u5" },
            Enumerable.Range(1, 5).Select(i => updated.GetProperty($"udf{i}").GetString()));
    }

    [Fact]
    public async System.Threading.Tasks.Task ChangeStatus_SetsStatus_AndCompletedStampsCompletedAt()
    {
        var task = await _service.CreateTaskAsync();

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/status", new { new_status = 2 });
        var inProgress = await _service.WaitForTaskAsync(task, t => t.GetProperty("status").GetInt32() == 2);
        // Status 2 sets no completion time, so completed_at stays absent.
        Assert.False(Has(inProgress, "completed_at"));

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/status", new { new_status = 3 });
        // The test waits for the status and the stamp together, so a view that already has status
        // 3 but no completed_at does not pass.
        var completed = await _service.WaitForTaskAsync(task, t => t.GetProperty("status").GetInt32() == 3 && Has(t, "completed_at"));

        // The completion time is the event's, so a rebuild gives the same one.
        await Client.PostAsync($"{Route}/rebuild-projection?clearFirst=true", null);
        var rebuilt = await _service.WaitForTaskAsync(task, t => Has(t, "completed_at"));
        // The times are compared as strings, so even a sub-second difference between the two
        // stamps fails the test.
        Assert.Equal(completed.GetProperty("completed_at").GetString(), rebuilt.GetProperty("completed_at").GetString());
    }

    [Fact]
    public async System.Threading.Tasks.Task Assign_ChangesAssignee()
    {
        var task = await _service.CreateTaskAsync();
        var user = Guid.NewGuid();

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/assign", new { user_id = user });

        // The wait is the only check that the assignee changed.
        await _service.WaitForTaskAsync(task, t => t.GetProperty("assigned_to").GetGuid() == user);
    }

    [Fact]
    public async System.Threading.Tasks.Task AssignToTeam_SetsAndClearsTeam()
    {
        var task = await _service.CreateTaskAsync();
        var teamId = Guid.NewGuid();

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/team", new { team_id = teamId });
        // The Has check comes first because GetProperty throws when the property is absent, which
        // it is until the team is set.
        await _service.WaitForTaskAsync(task, t => Has(t, "team_id") && t.GetProperty("team_id").GetGuid() == teamId);

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/team", new { team_id = (Guid?)null });
        // Sending a null team_id takes the task off its team, and team_id then disappears from the
        // answer.
        await _service.WaitForTaskAsync(task, t => !Has(t, "team_id"));
    }

    [Fact]
    public async System.Threading.Tasks.Task UpdatePriority_SetsPriority()
    {
        var task = await _service.CreateTaskAsync();

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/priority", new { priority = 3 });

        await _service.WaitForTaskAsync(task, t => t.GetProperty("priority").GetInt32() == 3);
    }

    [Fact]
    public async System.Threading.Tasks.Task UpdateDueDate_SetsAndClearsDueDate()
    {
        var task = await _service.CreateTaskAsync();

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/due-date", new { due_date = "2027-01-31T00:00:00Z" });
        // Has guards GetProperty here for the same reason: due_date is absent until it is set.
        await _service.WaitForTaskAsync(task, t => Has(t, "due_date")
            && t.GetProperty("due_date").GetDateTime() == new DateTime(2027, 1, 31, 0, 0, 0, DateTimeKind.Utc));

        await Client.PatchAsJsonAsync($"{Route}/{Id(task)}/due-date", new { due_date = (DateTime?)null });
        await _service.WaitForTaskAsync(task, t => !Has(t, "due_date"));
    }

    [Fact]
    public async System.Threading.Tasks.Task Approve_CompletesAtGivenDate_OrNowWhenLeftOut()
    {
        var dated = await _service.CreateTaskAsync();
        var undated = await _service.CreateTaskAsync();
        // The time is taken before either request is sent, so it is a lower bound for the default
        // completion time.
        var before = DateTime.UtcNow;

        await Client.PostAsJsonAsync($"{Route}/{Id(dated)}/approve", new { completed_date = "2026-12-01T10:00:00Z" });
        // An empty body leaves completed_date out, so the completion time defaults to the moment
        // of approval.
        await Client.PostAsJsonAsync($"{Route}/{Id(undated)}/approve", new { });

        var approved = await _service.WaitForTaskAsync(dated, t => t.GetProperty("status").GetInt32() == 3);
        // ToUniversalTime turns whatever offset the answer carries into UTC before comparing it
        // with the UTC value that was sent.
        Assert.Equal(new DateTime(2026, 12, 1, 10, 0, 0, DateTimeKind.Utc), approved.GetProperty("completed_at").GetDateTime().ToUniversalTime());
        var approvedNow = await _service.WaitForTaskAsync(undated, t => t.GetProperty("status").GetInt32() == 3);
        // The range allows a one-second margin below the start and ends at the moment of the
        // check.
        Assert.InRange(approvedNow.GetProperty("completed_at").GetDateTime().ToUniversalTime(), before.AddSeconds(-1), DateTime.UtcNow);
    }

    [Fact]
    public async System.Threading.Tasks.Task Deny_CancelsWithReasonAndDate()
    {
        var task = await _service.CreateTaskAsync();

        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/deny", new { reason = "Out of scope" });

        // A denied task reaches status 4, and the reason and the denial time are both recorded.
        var denied = await _service.WaitForTaskAsync(task, t => t.GetProperty("status").GetInt32() == 4);
        Assert.Equal("Out of scope", denied.GetProperty("reject_reason").GetString());
        Assert.True(Has(denied, "rejected_date"));
    }

    [Fact]
    public async System.Threading.Tasks.Task MarkCompleted_CompletesAndNotifies()
    {
        var task = await _service.CreateTaskAsync();

        // Completing needs no body. Like approval, it moves the task to status 3 and stamps
        // completed_at.
        await Client.PostAsync($"{Route}/{Id(task)}/complete", null);

        var completed = await _service.WaitForTaskAsync(task, t => t.GetProperty("status").GetInt32() == 3);
        Assert.True(Has(completed, "completed_at"));
        // Completion sends its own notification under TaskCompletedTemplate, matched by this
        // task's id.
        await ServiceFixture.WaitUntilAsync(() => System.Threading.Tasks.Task.FromResult(_service.Notifications.Any(n =>
            n.RelatedEntityId == Guid.Parse(Id(task)) && n.TemplateName == "TaskCompletedTemplate")));
    }

    [Fact]
    public async System.Threading.Tasks.Task AddComment_AnswersCommentId_AndStoresEventInStream()
    {
        var task = await _service.CreateTaskAsync();
        var author = Guid.NewGuid();

        // The author id comes from the query string, and only the message goes in the body.
        var response = await Client.PostAsJsonAsync($"{Route}/{Id(task)}/comments?authorUserId={author}", new { message = "Looks good" });

        var commentId = (await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("comment_id").GetGuid();
        // The task view has no comments field, so the test reads the event stream directly. The
        // stream id is the task id.
        await using var session = _service.Store.QuerySession();
        var stream = await session.Events.FetchStreamAsync(Guid.Parse(Id(task)));
        // Assert.Single also proves that adding one comment recorded exactly one comment event.
        var comment = Assert.Single(stream.Select(e => e.Data).OfType<AdhocTaskCommentAdded>());
        Assert.Equal((commentId, author, "Looks good"), (comment.CommentId, comment.CommentedBy, comment.Message));
    }

    [Fact]
    public async System.Threading.Tasks.Task AddAttachment_ListsItOnce()
    {
        var task = await _service.CreateTaskAsync();
        var attachment = Guid.NewGuid();

        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/attachments", new { attachment_id = attachment });
        // The repeated add must not list the attachment twice. That leaves two distinct ids after
        // three calls.
        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/attachments", new { attachment_id = attachment });
        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/attachments", new { attachment_id = Guid.NewGuid() });

        var listed = await _service.WaitForTaskAsync(task, t => t.GetProperty("attachment_ids").GetArrayLength() == 2);
        // The first id added stays first, so the list keeps the order of insertion.
        Assert.Equal(attachment, listed.GetProperty("attachment_ids")[0].GetGuid());
    }

    [Fact]
    public async System.Threading.Tasks.Task RemoveAttachment_TakesItOffTheList()
    {
        var task = await _service.CreateTaskAsync();
        var kept = Guid.NewGuid();
        var removed = Guid.NewGuid();
        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/attachments", new { attachment_id = kept });
        await Client.PostAsJsonAsync($"{Route}/{Id(task)}/attachments", new { attachment_id = removed });

        var response = await Client.DeleteAsync($"{Route}/{Id(task)}/attachments/{removed}");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        // The test first waits for the removal event in the stream, then for the view. The stream
        // and the projection are updated at different times.
        await ServiceFixture.WaitUntilAsync(async () =>
        {
            await using var session = _service.Store.QuerySession();
            var stream = await session.Events.FetchStreamAsync(Guid.Parse(Id(task)));
            return stream.Any(e => e.Data is AdhocTaskAttachmentRemoved);
        });
        var listed = await _service.WaitForTaskAsync(task, t => t.GetProperty("attachment_ids").GetArrayLength() == 1);
        Assert.Equal(kept, listed.GetProperty("attachment_ids")[0].GetGuid());
    }

    [Fact]
    public async System.Threading.Tasks.Task Delete_MarksTaskDeletedAndKeepsIt()
    {
        var task = await _service.CreateTaskAsync(new { title = "Kept" });

        // Delete takes the task id as a query parameter, not as a path segment like the other
        // calls.
        var response = await Client.DeleteAsync($"{Route}?id={Id(task)}");

        Assert.True((await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("success").GetBoolean());
        var deleted = await _service.WaitForTaskAsync(task, t => t.GetProperty("is_deleted").GetBoolean());
        // The title survives deletion, showing that the task is only marked deleted.
        Assert.Equal("Kept", deleted.GetProperty("title").GetString());
    }

    [Fact]
    public async System.Threading.Tasks.Task RebuildProjection_CountsMatchTheStoredTasks()
    {
        var active = await _service.CreateTaskAsync();
        var deleted = await _service.CreateTaskAsync();
        await Client.DeleteAsync($"{Route}?id={Id(deleted)}");
        // The test waits for the deletion to reach the view before rebuilding, so both tasks are
        // in a settled state.
        await _service.WaitForTaskAsync(deleted, t => t.GetProperty("is_deleted").GetBoolean());

        var response = await Client.PostAsync($"{Route}/rebuild-projection?clearFirst=true", null);

        var answer = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.True(answer.GetProperty("success").GetBoolean());
        await using var session = _service.Store.QuerySession();
        // The expected counts cover the whole store, because the rebuild counts tasks from every
        // test. Deletions are counted by distinct task id, so a task deleted twice counts once.
        var created = await session.Events.QueryRawEventDataOnly<AdhocTaskCreated>().CountAsync();
        var deletedIds = (await session.Events.QueryRawEventDataOnly<AdhocTaskDeleted>().ToListAsync()).Select(e => e.Id).Distinct().Count();
        Assert.Equal(created, answer.GetProperty("total_records").GetInt32());
        Assert.Equal(deletedIds, answer.GetProperty("deleted_records").GetInt32());
        Assert.Equal(created - deletedIds, answer.GetProperty("active_records").GetInt32());
        // After the rebuild the active task must still read as not deleted.
        Assert.False((await Client.GetFromJsonAsync<JsonElement>($"{Route}/{Id(active)}")).GetProperty("is_deleted").GetBoolean());

        // The running projection goes on after the rebuild.
        await Client.PatchAsJsonAsync($"{Route}/{Id(active)}/priority", new { priority = 3 });
        await _service.WaitForTaskAsync(active, t => t.GetProperty("priority").GetInt32() == 3);
    }

    [Fact]
    public async System.Threading.Tasks.Task HealthAndRoot_Answer()
    {
        Assert.Equal("OK", await Client.GetStringAsync("/health"));
        Assert.Contains("Synergy.Task API is running", await Client.GetStringAsync("/"));
    }

    [Fact]
    public async System.Threading.Tasks.Task Swagger_ListsEveryEndpoint_AndServesUi()
    {
        var document = await Client.GetFromJsonAsync<JsonElement>("/swagger/v1/swagger.json");

        // This counts operations, not paths. Each method entry under a path counts once, so a path
        // with GET and DELETE adds two.
        var paths = document.GetProperty("paths").EnumerateObject()
            .Sum(p => p.Value.EnumerateObject().Count());
        // Adding or removing an endpoint changes this total.
        Assert.Equal(19, paths);
        Assert.Contains("swagger-ui", await Client.GetStringAsync("/swagger/index.html"));
    }
}
