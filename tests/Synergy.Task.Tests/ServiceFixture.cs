using System.Collections.Concurrent;
using System.Net.Http.Json;
using System.Text.Json;
using Marten;
using MassTransit;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Synergy.Task.Controller;
using Synergy.Task.Domain.Events;

namespace Synergy.Task.Tests;

/// <summary>
/// The whole service in-process, as Program.cs joins it, against the local PostgreSQL database
/// synergy_task_tests (made by scripts/postgres.sh), so that a local run of the service is left alone.
/// </summary>
public class ServiceFixture : WebApplicationFactory<AdhocTaskController>
{
    public const string Route = "api/AdhocTask";

    public static readonly string ConnectionString =
        "Host=localhost;Port=5432;Database=synergy_task_tests;Username=synergy;Password=synergy";

    public HttpClient Client { get; }

    /// <summary>
    /// Every SendNotificationMessage produced while the tests run, taken off the bus by a receive
    /// endpoint of the tests' own, since the notification service is not part of this one.
    /// </summary>
    public ConcurrentQueue<SendNotificationMessage> Notifications { get; } = new();

    public IDocumentStore Store => Services.GetRequiredService<IDocumentStore>();

    public ServiceFixture()
    {
        Client = CreateClient();
        var endpoint = Services.GetRequiredService<IBus>().ConnectReceiveEndpoint("test-notifications", e =>
            e.Handler<SendNotificationMessage>(context =>
            {
                Notifications.Enqueue(context.Message);
                return System.Threading.Tasks.Task.CompletedTask;
            }));
        endpoint.Ready.GetAwaiter().GetResult();
    }

    protected override void ConfigureWebHost(Microsoft.AspNetCore.Hosting.IWebHostBuilder builder)
        => builder.UseSetting("ConnectionStrings:DefaultConnection", ConnectionString);

    /// <summary>
    /// Creates a task through POST, for a new assignee unless one is given, and waits until the
    /// read view lists it.
    /// </summary>
    public async System.Threading.Tasks.Task<JsonElement> CreateTaskAsync(object? overrides = null, Guid? assignee = null)
    {
        var assignedTo = assignee ?? Guid.NewGuid();
        var body = new Dictionary<string, object?>
        {
            ["title"] = "Title", ["description"] = "Description", ["priority"] = 1,
            ["assigned_to"] = assignedTo, ["parent_id"] = Guid.NewGuid(),
        };
        foreach (var property in JsonSerializer.SerializeToElement(overrides ?? new { }).EnumerateObject())
            body[property.Name] = property.Value;

        var listUrl = $"{Route}?assignedTo={assignedTo}";
        var known = (await Client.GetFromJsonAsync<JsonElement[]>(listUrl))!.Select(t => t.GetProperty("id").GetString()).ToList();
        var response = await Client.PostAsJsonAsync($"{Route}?createdBy={Guid.NewGuid()}", body);
        var answer = await response.Content.ReadFromJsonAsync<JsonElement>();
        Assert.Equal("Adhoc task created successfully", answer.GetProperty("message").GetString());

        JsonElement[] added = [];
        await WaitUntilAsync(async () =>
        {
            added = (await Client.GetFromJsonAsync<JsonElement[]>(listUrl))!
                .Where(t => !known.Contains(t.GetProperty("id").GetString())).ToArray();
            return added.Length > 0;
        });
        return added[0];
    }

    /// <summary>
    /// Reads the task's read view until it meets the condition, for at most ten seconds.
    /// </summary>
    public async System.Threading.Tasks.Task<JsonElement> WaitForTaskAsync(JsonElement task, Func<JsonElement, bool> condition)
    {
        JsonElement current = default;
        await WaitUntilAsync(async () =>
        {
            current = await Client.GetFromJsonAsync<JsonElement>($"{Route}/{task.GetProperty("id")}");
            return condition(current);
        });
        return current;
    }

    /// <summary>
    /// Stores a document as the services that own TeamDetails and UserDetails would.
    /// </summary>
    public async System.Threading.Tasks.Task StoreDocumentAsync<T>(T document) where T : notnull
    {
        await using var session = Store.LightweightSession();
        session.Store(document);
        await session.SaveChangesAsync();
    }

    public static async System.Threading.Tasks.Task WaitUntilAsync(Func<System.Threading.Tasks.Task<bool>> condition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!await condition())
        {
            if (DateTime.UtcNow > deadline)
                throw new TimeoutException("The condition was not met within ten seconds.");
            await System.Threading.Tasks.Task.Delay(100);
        }
    }
}
