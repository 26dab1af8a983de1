// Stand-in for the sales system's lead-intake API, which can't be had here: POST /api/Leads
// writes the posted lead to standard output as one line of JSON and answers 200.
using System.Text.Json;

var app = WebApplication.Create(args);
app.MapPost("/api/Leads", (JsonElement lead) =>
{
    Console.WriteLine(JsonSerializer.Serialize(lead));
    return Results.Ok();
});
app.Run();
