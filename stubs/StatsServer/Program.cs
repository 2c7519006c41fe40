// Stand-in for the analytics server JALNEBEXProc posts to. It listens on 127.0.0.1 at the port given as
// the first argument, takes the game's multipart posts on any host and path (they arrive through
// http_proxy), answers an XML result, keeps installs and events in memory and prints one line per post.
using System.Xml.Linq;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.Net.Http.Headers;

string[] installFields = { "app", "appVersion", "appName", "platform", "platformVersion", "deviceID", "deviceName", "deviceModel", "deviceLanguage" };
string[] eventFields = { "deviceID", "app", "appVersion", "appName", "proc", "par1", "par2" };
HashSet<string> installs = new HashSet<string>();
List<Dictionary<string, string>> events = new List<Dictionary<string, string>>();

WebApplicationBuilder builder = WebApplication.CreateBuilder();
builder.Logging.ClearProviders();
WebApplication app = builder.Build();

app.Run(async context =>
{
	// The form's fields in the order they were sent.
	List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
	string boundary = null;
	if (MediaTypeHeaderValue.TryParse(context.Request.ContentType, out MediaTypeHeaderValue type))
		boundary = HeaderUtilities.RemoveQuotes(type.Boundary).Value;
	if (!string.IsNullOrEmpty(boundary))
	{
		MultipartReader reader = new MultipartReader(boundary, context.Request.Body);
		MultipartSection section;
		while ((section = await reader.ReadNextSectionAsync()) != null)
		{
			ContentDispositionHeaderValue.TryParse(section.ContentDisposition, out ContentDispositionHeaderValue disposition);
			string name = disposition == null ? "" : HeaderUtilities.RemoveQuotes(disposition.Name).Value ?? "";
			fields.Add(new KeyValuePair<string, string>(name, await section.ReadAsStringAsync()));
		}
	}
	Dictionary<string, string> form = new Dictionary<string, string>();
	foreach (KeyValuePair<string, string> field in fields)
		form[field.Key] = field.Value;

	string message = null;
	string line;
	if (boundary == null)
		message = "not a multipart form";
	else if (!context.Request.Headers.ContainsKey("classVersion"))
		message = "missing classVersion header";
	else if (fields.Count == 0 || fields[0].Key != "p")
		message = "missing p";
	else if (fields[fields.Count - 1].Key != "last" || fields[fields.Count - 1].Value != "last")
		message = "missing last";
	else if (form["p"] != "jalnebex_sendInstall" && form["p"] != "jalnebex_sendProcess")
		message = "unknown p " + form["p"];
	else
	{
		string missing = (form["p"] == "jalnebex_sendInstall" ? installFields : eventFields).FirstOrDefault(f => !form.ContainsKey(f));
		if (missing != null)
			message = "missing " + missing;
	}

	lock (installs)
	{
		if (message != null)
			line = "refused: " + message;
		else if (form["p"] == "jalnebex_sendInstall")
		{
			bool added = installs.Add(form["deviceID"] + "\n" + form["appVersion"]);
			line = "install device=" + form["deviceID"] + " version=" + form["appVersion"] + (added ? " new" : " repeated") + " (" + installs.Count + " installs)";
		}
		else
		{
			events.Add(form);
			line = "event #" + events.Count + " proc=" + form["proc"] + " par1=" + form["par1"] + " par2=" + form["par2"] + " device=" + form["deviceID"];
		}
		Console.WriteLine(line);
		Console.Out.Flush();
	}

	XElement result = new XElement("result", new XElement("resultcode", message == null ? 1 : 0));
	if (message != null)
		result.Add(new XElement("message", message));
	context.Response.ContentType = "text/xml; charset=utf-8";
	await context.Response.WriteAsync(result.ToString(SaveOptions.DisableFormatting));
});

app.Urls.Add("http://127.0.0.1:" + args[0]);
await app.StartAsync();
Console.WriteLine("stats server listening on http://127.0.0.1:" + args[0]);
await app.WaitForShutdownAsync();
