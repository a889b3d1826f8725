// Stand-in for the TfdConfigurator server, which is not to be had here. POST /Details takes a
// tubular frame door's configuration and answers its description as a JSON:API document: one
// group with an element per configured attribute.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JsonApiSerializer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

var app = WebApplication.CreateBuilder(args).Build();

app.MapPost("/Details", async (HttpRequest request) =>
{
    var configuration = JObject.Parse(await new StreamReader(request.Body).ReadToEndAsync());
    // The attributes of a configurator document, or the whole object if it is none.
    var attributes = configuration.SelectToken("data.base.data.attributes") as JObject ?? configuration;
    var group = new Group
    {
        Caption = "Tubular frame door",
        Elements = attributes.Properties()
            .Select(attribute => new Element
            {
                Caption = attribute.Name,
                Value = attribute.Value is JValue value ? value.ToString() : attribute.Value.ToString(Formatting.None)
            })
            .ToList()
    };
    var description = new Description { Groups = new List<Group> { group } };
    return Results.Text(JsonConvert.SerializeObject(description, new JsonApiSerializerSettings()), "application/vnd.api+json");
});

app.Run();

public class Description
{
    public List<Group> Groups { get; set; }
}

public class Group
{
    public string Caption { get; set; }
    public List<Element> Elements { get; set; }
}

public class Element
{
    public string Caption { get; set; }
    public string Value { get; set; }
}
