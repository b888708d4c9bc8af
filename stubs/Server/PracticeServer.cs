// A small working replacement for the practice's web service, which cannot be had here. It
// serves the client app's endpoints on loopback from data/data.json: bearer tokens at "token", a
// security code "e-mailed" to outbox.txt, the nine "api/My..." downloads, the notification read
// mark, appointment saves and attachment files. Posted changes are kept in memory.
using System.Globalization;
using System.Security.Cryptography;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PriviLor.Server
{
    public class PracticeServer
    {
        // The app's SerializerSettings.DateFormatString.
        private const string DateFormat = "dd/MM/yyyy HH:mm";

        private static readonly JsonSerializerOptions s_jsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        private readonly object m_lock = new object();
        private readonly string m_dataFolder;
        // token -> (user name, issue time)
        private readonly Dictionary<string, (string User, DateTime Issued)> m_tokens = new Dictionary<string, (string User, DateTime Issued)>();
        // user name -> last security code sent
        private readonly Dictionary<string, string> m_codes = new Dictionary<string, string>();
        // user name -> appointments posted by the app, served on top of the data file
        private readonly Dictionary<string, List<JsonObject>> m_appointments = new Dictionary<string, List<JsonObject>>();
        // "user/notification ID" -> read time set through api/MyNotificationRead
        private readonly Dictionary<string, string> m_readTimes = new Dictionary<string, string>();
        private JsonObject m_data;
        private DateTime m_dataTime;

        private PracticeServer(string dataFolder)
        {
            m_dataFolder = Path.GetFullPath(dataFolder);
        }

        /// <summary>
        /// dotnet run --project stubs/Server -- --port 5080 --data &lt;folder&gt;
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 5080;
            string dataFolder = null;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port")
                    port = int.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--data")
                    dataFolder = args[i + 1];
            }

            var app = Start(port, dataFolder);
            Console.WriteLine("Practice server listening on " + string.Join(", ", app.Urls) + " (Ctrl+C stops it)");
            app.WaitForShutdown();
        }

        /// <summary>
        /// Builds and starts the server on http://127.0.0.1:port (0 picks a free port; app.Urls
        /// then shows it). The data folder holds data.json and receives outbox.txt; null means the
        /// data folder copied next to this assembly.
        /// </summary>
        public static WebApplication Start(int port, string dataFolder)
        {
            var server = new PracticeServer(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "data"));
            var builder = WebApplication.CreateBuilder();
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.WebHost.UseUrls("http://127.0.0.1:" + port.ToString(CultureInfo.InvariantCulture));
            var app = builder.Build();
            server.Map(app);
            app.StartAsync().GetAwaiter().GetResult();
            return app;
        }

        private void Map(WebApplication app)
        {
            app.MapPost("/token", async (HttpContext ctx) =>
            {
                var form = await ctx.Request.ReadFormAsync();
                lock (m_lock)
                {
                    var user = FindUser(form["username"]);
                    if (string.IsNullOrEmpty(form["client_id"]) || form["grant_type"] != "password"
                        || user == null || (string)user["Password"] != form["password"])
                    {
                        return Json(new JsonObject
                        {
                            ["error"] = "invalid_grant",
                            ["error_description"] = "The user name or password is incorrect."
                        }, 400);
                    }

                    string token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
                    m_tokens[token] = ((string)user["Username"], DateTime.UtcNow);
                    return Json(new JsonObject
                    {
                        ["access_token"] = token,
                        ["token_type"] = "bearer",
                        ["expires_in"] = TokenSeconds()
                    });
                }
            });

            // The app needs a zero-length body here.
            app.MapGet("/api/MySecurityCodeSend", (HttpContext ctx) => Api(ctx, user =>
            {
                string code = RandomNumberGenerator.GetInt32(1000000).ToString("D6", CultureInfo.InvariantCulture);
                m_codes[Name(user)] = code;
                string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)
                    + " To: " + (string)user["Email"] + " Code: " + code;
                Console.WriteLine(line);
                File.AppendAllText(Path.Combine(m_dataFolder, "outbox.txt"), line + Environment.NewLine);
                return Results.Ok();
            }));

            // The app looks for the text "true".
            app.MapGet("/api/MySecurityCodeCheck/{code}", (HttpContext ctx, string code) => Api(ctx, user =>
                Results.Text(m_codes.TryGetValue(Name(user), out var sent) && sent == code ? "true" : "false")));

            // A GET: every unread notification is marked read now, and the whole list is the reply
            // (the app replaces its table with it).
            app.MapGet("/api/MyNotificationRead", (HttpContext ctx) => Api(ctx, user =>
            {
                string now = DateTime.Now.ToString(DateFormat, CultureInfo.InvariantCulture);
                foreach (var notification in List(user, "MyNotifications"))
                {
                    if (notification["ClientReadTime"] == null)
                        m_readTimes[Name(user) + "/" + notification["ID"]] = now;
                }
                return Json(List(user, "MyNotifications"));
            }));

            // MyDetail, MyContacts, MyAntenatals, MyNotes, MyPNVisits, MyCarePlans,
            // MyAppointments, MyNotifications, MyAttachments: the user's list of that name.
            app.MapGet("/api/{list}", (HttpContext ctx, string list) => Api(ctx, user =>
                user[list] is JsonArray ? Json(List(user, list)) : Results.NotFound()));

            // One Av_Appointment object; the reply's Message is its id.
            app.MapPost("/api/Appointment/SaveMyAppointment", async (HttpContext ctx) =>
            {
                string body = await new StreamReader(ctx.Request.Body).ReadToEndAsync();
                return Api(ctx, user =>
                {
                    var appointment = JsonNode.Parse(body).AsObject();
                    int id = (int?)appointment["ID"] ?? 0;
                    if (id <= 0)
                        id = List(user, "MyAppointments").Select(a => (int?)a["ID"] ?? 0).DefaultIfEmpty(0).Max() + 1;

                    // RowId is the phone's own key; the next download gives the row as sent.
                    appointment.Remove("RowId");
                    appointment["ID"] = id;
                    appointment["Local"] = false;

                    if (!m_appointments.TryGetValue(Name(user), out var posted))
                        m_appointments[Name(user)] = posted = new List<JsonObject>();
                    posted.RemoveAll(a => (int?)a["ID"] == id);
                    posted.Add(appointment);

                    return Json(new JsonObject { ["Message"] = id.ToString(CultureInfo.InvariantCulture), ["IsSuccess"] = true });
                });
            });

            // {"Data": base64} of the image file the user's attachment names, in the data folder;
            // a file that is no PNG or JPEG image gives no data (the app shows images only).
            app.MapGet("/api/GetAttachment/{id:int}", (HttpContext ctx, int id) => Api(ctx, user =>
            {
                var attachment = List(user, "MyAttachments").FirstOrDefault(a => (int?)a["AttachmentId"] == id);
                string file = attachment == null ? null : Path.Combine(m_dataFolder, (string)attachment["Location"]);
                if (file == null || !File.Exists(file))
                    return Results.NotFound();

                byte[] bytes = File.ReadAllBytes(file);
                bool image = bytes.AsSpan().StartsWith(new byte[] { 0x89, 0x50, 0x4E, 0x47 }) || bytes.AsSpan().StartsWith(new byte[] { 0xFF, 0xD8, 0xFF });
                return Json(new JsonObject { ["Data"] = image ? Convert.ToBase64String(bytes) : null });
            }));
        }

        /// <summary>
        /// Runs the handler for the user of a live bearer token, else answers 401.
        /// </summary>
        private IResult Api(HttpContext ctx, Func<JsonObject, IResult> handler)
        {
            lock (m_lock)
            {
                string header = ctx.Request.Headers.Authorization;
                if (header == null || !header.StartsWith("Bearer ", StringComparison.Ordinal)
                    || !m_tokens.TryGetValue(header.Substring(7), out var token))
                    return Results.Unauthorized();

                if (DateTime.UtcNow > token.Issued.AddSeconds(TokenSeconds()))
                {
                    m_tokens.Remove(header.Substring(7));
                    return Results.Unauthorized();
                }

                var user = FindUser(token.User);
                return user == null ? Results.Unauthorized() : handler(user);
            }
        }

        /// <summary>
        /// A copy of the user's list from the data file with what was posted laid on top.
        /// </summary>
        private JsonArray List(JsonObject user, string name)
        {
            var items = user[name].DeepClone().AsArray();
            string who = Name(user);

            if (name == "MyAppointments" && m_appointments.TryGetValue(who, out var posted))
            {
                foreach (var appointment in posted)
                {
                    int i = items.Select(a => (int?)a["ID"]).ToList().IndexOf((int?)appointment["ID"]);
                    if (i >= 0)
                        items[i] = appointment.DeepClone();
                    else
                        items.Add(appointment.DeepClone());
                }
            }

            if (name == "MyNotifications")
            {
                foreach (var notification in items)
                {
                    if (m_readTimes.TryGetValue(who + "/" + notification["ID"], out var readTime))
                        notification["ClientReadTime"] = readTime;
                }
            }

            return items;
        }

        /// <summary>
        /// The data file is read again whenever it changes on disk.
        /// </summary>
        private JsonObject Data()
        {
            string file = Path.Combine(m_dataFolder, "data.json");
            var time = File.GetLastWriteTimeUtc(file);
            if (m_data == null || time != m_dataTime)
            {
                m_data = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                m_dataTime = time;
            }
            return m_data;
        }

        private JsonObject FindUser(string userName)
        {
            return Data()["Users"].AsArray().OfType<JsonObject>()
                .FirstOrDefault(u => string.Equals((string)u["Username"], userName, StringComparison.OrdinalIgnoreCase));
        }

        private int TokenSeconds()
        {
            return (int?)Data()["TokenSeconds"] ?? 3600;
        }

        private static string Name(JsonObject user)
        {
            return (string)user["Username"];
        }

        private static IResult Json(JsonNode node, int status = 200)
        {
            return Results.Content(node.ToJsonString(s_jsonOptions), "application/json", System.Text.Encoding.UTF8, status);
        }
    }
}
