/*
 * Configures and starts the web host. It sets up Serilog console logging, Marten on PostgreSQL as
 * both event store and document store, controllers with snake_case JSON, Swagger,
 * FluentValidation, an open CORS policy, and the project's own infrastructure and application
 * registrations. All services are registered on the builder before Build, and the middleware
 * pipeline is then set up in order on the built app. Run blocks until shutdown, and the
 * surrounding try logs any fatal exception and always flushes the logger.
 */
using FluentValidation;
using FluentValidation.AspNetCore;
using JasperFx.Events.Daemon;
using JasperFx.Events.Projections;
using Marten;
using Marten.Events.Projections;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using Synergy.Task.Application.Configuration;
using Synergy.Task.Domain.ReadModels;
using Synergy.Task.Infrastructure.Configuration;
using Synergy.Task.Infrastructure.Persistence.Projections;
using System.Data.Common;
using System.Text.Json;
using System.Text.Json.Serialization;
internal class Program
{
    private static void Main(string[] args)
    {
        // Configure Serilog
        Log.Logger = new LoggerConfiguration().WriteTo.Console().CreateLogger();
        // The static logger is assigned first so that UseSerilog can route host logging through
        // it.
        var builder = WebApplication.CreateBuilder(args);
        
        builder.Host.UseSerilog();

        // Get Marten connection string
        var martenConnectionString = builder.Configuration.GetConnectionString("DefaultConnection")
            ?? throw new InvalidOperationException("Connection string 'DefaultConnection' not found.");

        // Log the connection string without its password
        var loggedConnectionString = new DbConnectionStringBuilder { ConnectionString = martenConnectionString };
        // Both common key spellings for the password are removed, so neither form reaches the log.
        // The unchanged string is still used for the real connection.
        loggedConnectionString.Remove("Password");
        loggedConnectionString.Remove("Pwd");
        Log.Information("Connecting to PostgreSQL database: {ConnectionString}",
            loggedConnectionString.ConnectionString);

        // Add Marten with PostgreSQL
        builder.Services.AddMarten(options =>
        {
            options.Connection(martenConnectionString);
            // Uses Marten:Schema from configuration when present, otherwise the "task" schema.
            options.DatabaseSchemaName = builder.Configuration["Marten:Schema"] ?? "task";

            // Configure event store
            options.Events.StreamIdentity = JasperFx.Events.StreamIdentity.AsGuid;

            options.Events.AppendMode = JasperFx.Events.EventAppendMode.Quick;

            // Development settings
            options.AutoCreateSchemaObjects = JasperFx.AutoCreate.CreateOrUpdate;

            // Register document types for read models
            options.Schema.For<AdhocTaskDetails>();
            options.Schema.For<TeamDetails>();
            // With CreateOrUpdate, Marten creates or alters the tables for these document types at
            // runtime. The projection registered next is async, so the HotCold daemon updates its
            // documents separately from event appends, with one node running projections while
            // others stand by.
            options.Schema.For<UserDetails>();

            // Async projection from the Infrastructure layer
            options.Projections.Add<AdhocTaskProjection>(ProjectionLifecycle.Async);

        })
        .AddAsyncDaemon(DaemonMode.HotCold)
        .UseLightweightSessions();


        // Add services to the container
        builder.Services.AddControllers()
            .AddJsonOptions(options =>
            {
                // Property names such as TaskNo are written as task_no. Cycles are dropped instead
                // of throwing, and null properties are left out of responses.
                options.JsonSerializerOptions.PropertyNamingPolicy = JsonNamingPolicy.SnakeCaseLower;
                options.JsonSerializerOptions.WriteIndented = true;
                options.JsonSerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles;
                options.JsonSerializerOptions.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            });

        builder.Services.AddEndpointsApiExplorer();
        // The swagger.json document that the UI in Development points at is registered under the
        // name "v1".
        builder.Services.AddSwaggerGen(c =>
        {
            c.SwaggerDoc("v1", new Microsoft.OpenApi.Models.OpenApiInfo
            {
                Title = "Synergy.Task API",
                Version = "v1",
                Description = "Task Service API with DDD, Kafka, MassTransit, and Marten DB"
            });
        });

        // Add Infrastructure services (Kafka, Marten, MassTransit)
        builder.Services.AddSynergyTask(builder.Configuration);

        // Add Application services
        builder.Services.AddSynergyTaskApplication();

        // Add FluentValidation
        builder.Services.AddFluentValidationAutoValidation();
        // Auto-validation runs registered validators on model binding, before controller actions
        // execute.
        builder.Services.AddFluentValidationClientsideAdapters();
        // Add CORS
        builder.Services.AddCors(options =>
        {
            options.AddPolicy("AllowAll", policy =>
            {
                // AllowAnyOrigin cannot be combined with AllowCredentials, so this policy only
                // works for requests without credentials.
                policy.AllowAnyOrigin()
                      .AllowAnyMethod()
                      .AllowAnyHeader();
            });
        });

        var app = builder.Build();

        // Configure the HTTP request pipeline
        if (app.Environment.IsDevelopment())
        {
            // Swagger and its UI are served only in the Development environment.
            app.UseSwagger();
            app.UseSwaggerUI(c =>
            {
                c.SwaggerEndpoint("/swagger/v1/swagger.json", "Synergy.Task API v1");
                c.RoutePrefix = "swagger";
            });
        }

        app.UseHttpsRedirection();
        
        // CORS comes before authentication so that preflight requests get CORS headers before any
        // auth step runs.
        app.UseCors("AllowAll");

        app.UseAuthentication();
        // Authorization must follow authentication so that the user is already established when
        // policies are checked.
        app.UseAuthorization();

        app.MapControllers();

        // Add health check endpoint
        app.MapGet("/", () => "Synergy.Task API is running! Visit /swagger for API documentation.");
        // Returns plain text "OK" without checking the database or the message broker.
        app.MapGet("/health", () => "OK");

        try
        {
            Serilog.Log.Information("Starting Synergy.Task application");
            // Run blocks until the host stops. Startup or hosting exceptions are caught below and
            // logged as fatal, and the finally block flushes buffered log events on every exit
            // path.
            app.Run();
        }
        catch (Exception ex)
        {
            Serilog.Log.Fatal(ex, "Application terminated unexpectedly");
        }
        finally
        {
            Serilog.Log.CloseAndFlush();
        }
    }
}
