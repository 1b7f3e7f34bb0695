/*
 * Checks how the API answers failures. Every task operation on an id with no stream answers 404
 * with a message. Deleting such a task answers 500 with success false and the id in its message. A
 * status body whose value cannot bind answers 400, naming the bad JSON path.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text.Json;

namespace Synergy.Task.Tests;

/// <summary>
/// The answers for an unknown task and for a body that does not bind.
/// </summary>
[Collection(ServiceCollection.Name)]
public class ErrorPathTests
{
    private const string Route = ServiceFixture.Route;
    private readonly HttpClient _client;

    public ErrorPathTests(ServiceFixture service) => _client = service.Client;

    [Fact]
    public async System.Threading.Tasks.Task UnknownTask_AnswersNotFoundWithMessage_AndDeleteAnswers500()
    {
        // A fresh id has no event stream, so loading the task fails before any command runs.
        var id = Guid.NewGuid();
        var calls = new Func<System.Threading.Tasks.Task<HttpResponseMessage>>[]
        {
            () => _client.GetAsync($"{Route}/{id}"),
            () => _client.PutAsJsonAsync($"{Route}/{id}", new { title = "t", description = "d", priority = 0 }),
            () => _client.PatchAsJsonAsync($"{Route}/{id}/team", new { team_id = Guid.NewGuid() }),
            () => _client.PatchAsJsonAsync($"{Route}/{id}/priority", new { priority = 3 }),
            () => _client.PatchAsJsonAsync($"{Route}/{id}/due-date", new { due_date = (DateTime?)null }),
            () => _client.PostAsJsonAsync($"{Route}/{id}/comments?authorUserId={Guid.NewGuid()}", new { message = "m" }),
            () => _client.PostAsJsonAsync($"{Route}/{id}/attachments", new { attachment_id = Guid.NewGuid() }),
            () => _client.DeleteAsync($"{Route}/{id}/attachments/{Guid.NewGuid()}"),
        };
        // Each call is checked on its own, so a failing assertion points to the first endpoint
        // that answers differently.
        foreach (var call in calls)
        {
            var response = await call();
            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.False(string.IsNullOrEmpty((await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("message").GetString()));
        }

        var delete = await _client.DeleteAsync($"{Route}?id={id}");
        // Unlike the calls above, an unknown id on delete answers 500, not 404.
        Assert.Equal(HttpStatusCode.InternalServerError, delete.StatusCode);
        var answer = await delete.Content.ReadFromJsonAsync<JsonElement>();
        Assert.False(answer.GetProperty("success").GetBoolean());
        Assert.Contains(id.ToString(), answer.GetProperty("message").GetString());
    }

    [Fact]
    public async System.Threading.Tasks.Task BodyThatDoesNotBind_AnswersBadRequest()
    {
        // A string where a status number is expected fails JSON binding, so the request is
        // rejected before any handler runs, whatever the task id.
        var response = await _client.PatchAsync($"{Route}/{Guid.NewGuid()}/status",
            new StringContent("""{"new_status":"x"}""", System.Text.Encoding.UTF8, "application/json"));

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        // The error key is the JSON path of the property that failed to bind.
        Assert.True((await response.Content.ReadFromJsonAsync<JsonElement>()).GetProperty("errors").TryGetProperty("$.new_status", out _));
    }
}
