// Stand-in for Twitter's REST API v1 server, which is gone: serves what TLBar and its OAuth
// client call, computed from its state, on 127.0.0.1 only.
// Usage: TwitterStandIn <port> <data.json>
// The data file names the OAuth consumer, the users with their keys (pin_user is the one who
// signs in through the PIN), the lists with their members, and the posts and retweets.
using System.Globalization;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

// Answers imitations of Twitter's REST API v1 and its OAuth 1.0a PIN flow on the loopback, one
// request at a time, from users, lists and posts read from the data file at start; posts and
// request tokens added later live only in memory. An exception from Handle becomes a 500 reply
// with its message.
var port = int.Parse(args[0]);
var standIn = new StandIn(JsonNode.Parse(File.ReadAllText(args[1])).AsObject());
var listener = new HttpListener();
listener.Prefixes.Add($"http://127.0.0.1:{port}/");
listener.Start();
Console.WriteLine($"Twitter API stand-in listening on http://127.0.0.1:{port}/");
while (true)
{
    var context = listener.GetContext();
    int status;
    try
    {
        status = standIn.Handle(context);
    }
    catch (Exception e)
    {
        status = StandIn.Reply(context, 500, e.Message);
    }
    Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url.PathAndQuery} -> {status}");
}

class User
{
    public string Id, ScreenName, Name, Token, TokenSecret;
}

class Post
{
    public long Id;
    public string UserId, Text, Source, RetweetOf;
    public DateTime CreatedAt;
}

class TwitterList
{
    public string Id, Owner, Slug, Name, Mode;
    public List<string> Members;
}

class StandIn
{
    readonly string consumerKey, consumerSecret, pinUser;
    readonly List<User> users;
    readonly List<TwitterList> lists;
    readonly List<Post> posts;
    // Request token -> its secret and the PIN its authorize page shows.
    readonly Dictionary<string, (string Secret, string Pin)> requestTokens = new();

    static readonly JsonSerializerOptions JsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public StandIn(JsonObject data)
    {
        consumerKey = (string)data["consumer_key"];
        consumerSecret = (string)data["consumer_secret"];
        pinUser = (string)data["pin_user"];
        users = data["users"].AsArray().Select(u => new User
        {
            Id = (string)u["id"], ScreenName = (string)u["screen_name"], Name = (string)u["name"],
            Token = (string)u["token"], TokenSecret = (string)u["token_secret"],
        }).ToList();
        lists = data["lists"].AsArray().Select(l => new TwitterList
        {
            Id = (string)l["id"], Owner = (string)l["owner"], Slug = (string)l["slug"], Name = (string)l["name"],
            Mode = (string)l["mode"], Members = l["members"].AsArray().Select(m => (string)m).ToList(),
        }).ToList();
        posts = data["posts"].AsArray().Select(p => new Post
        {
            Id = long.Parse((string)p["id"]), UserId = (string)p["user"], Text = (string)p["text"] ?? "",
            Source = (string)p["source"], RetweetOf = (string)p["retweet_of"],
            CreatedAt = DateTime.Parse((string)p["created_at"], CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
        }).ToList();
    }

    public int Handle(HttpListenerContext context)
    {
        var request = context.Request;
        string path = request.Url.AbsolutePath;
        var parameters = ParseForm(request.Url.Query.TrimStart('?'));
        if (request.HttpMethod == "POST")
        {
            using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
            foreach (var p in ParseForm(reader.ReadToEnd()))
                parameters[p.Key] = p.Value;
        }

        if (path.StartsWith("/profile_images/"))
        {
            var owner = users.FirstOrDefault(u => path == $"/profile_images/{u.Id}.bmp");
            return owner == null ? Reply(context, 404, "not found") : Reply(context, 200, ProfileImage(owner.Id), "image/bmp");
        }
        // Twitter made the person sign in and approve the app first; this page shows the PIN at
        // once to anyone holding a known request token.
        if (path == "/oauth/authorize")
        {
            if (!requestTokens.TryGetValue(parameters.GetValueOrDefault("oauth_token", ""), out var pending))
                return Reply(context, 404, "unknown request token");
            return Reply(context, 200, Encoding.UTF8.GetBytes(
                $"<html><body><p>TLBar のアクセスを許可しました。次のPINを入力してください。</p><p>PIN: <code>{pending.Pin}</code></p></body></html>"),
                "text/html; charset=utf-8");
        }

        var oauth = ParseAuthorization(request.Headers["Authorization"]);
        if (oauth == null || oauth.GetValueOrDefault("oauth_consumer_key") != consumerKey)
            return Reply(context, 401, "could not authenticate you");
        string token = oauth.GetValueOrDefault("oauth_token", "");

        if (path == "/oauth/request_token" && request.HttpMethod == "POST")
        {
            if (!Verify(request, oauth, parameters, ""))
                return Reply(context, 401, "invalid signature");
            string newToken = RandomHex(16), secret = RandomHex(16);
            requestTokens[newToken] = (secret, RandomNumberGenerator.GetInt32(1000000, 10000000).ToString());
            Console.WriteLine($"request token {newToken}: PIN {requestTokens[newToken].Pin}");
            return Reply(context, 200, Encoding.ASCII.GetBytes($"oauth_token={newToken}&oauth_token_secret={secret}&oauth_callback_confirmed=true"), "text/plain");
        }
        if (path == "/oauth/access_token" && request.HttpMethod == "POST")
        {
            if (!requestTokens.TryGetValue(token, out var pending) || !Verify(request, oauth, parameters, pending.Secret))
                return Reply(context, 401, "invalid request token");
            if (oauth.GetValueOrDefault("oauth_verifier") != pending.Pin)
                return Reply(context, 401, "invalid PIN");
            requestTokens.Remove(token);
            // The access token is always pin_user's, whoever opened the authorize page; Twitter
            // gave back the token of the account that approved.
            var signedIn = users.First(u => u.Id == pinUser);
            return Reply(context, 200, Encoding.ASCII.GetBytes(
                $"oauth_token={Encode(signedIn.Token)}&oauth_token_secret={Encode(signedIn.TokenSecret)}&user_id={signedIn.Id}&screen_name={Encode(signedIn.ScreenName)}"), "text/plain");
        }

        var user = users.FirstOrDefault(u => u.Token == token);
        if (user == null || !Verify(request, oauth, parameters, user.TokenSecret))
            return Reply(context, 401, "could not authenticate you");

        switch (request.HttpMethod + " " + path)
        {
            case "GET /1/account/verify_credentials.json":
                return Reply(context, UserJson(user, request));
            case "GET /1/statuses/home_timeline.json":
                // Every post in the data goes into the home timeline, where Twitter gave only the
                // user's own posts and those of the accounts it follows.
                return Reply(context, Timeline(posts, parameters, request));
            case "GET /1/lists.json":
                var owned = lists.Where(l => l.Owner == user.Id).Select(l => (JsonNode)new JsonObject
                {
                    ["id_str"] = l.Id, ["name"] = l.Name, ["full_name"] = $"@{user.ScreenName}/{l.Slug}", ["slug"] = l.Slug, ["mode"] = l.Mode,
                });
                return Reply(context, new JsonObject { ["lists"] = new JsonArray(owned.ToArray()) });
            case "GET /1/lists/statuses.json":
                var list = lists.FirstOrDefault(l => l.Id == parameters.GetValueOrDefault("list_id"));
                if (list == null)
                    return Reply(context, 404, "list not found");
                return Reply(context, Timeline(posts.Where(p => list.Members.Contains(p.UserId)), parameters, request));
            case "POST /1/statuses/update.json":
                string status = parameters.GetValueOrDefault("status", "");
                var last = posts.LastOrDefault(p => p.UserId == user.Id && p.RetweetOf == null);
                if (status.Length == 0 || status.Length > 140 || (last != null && last.Text == status))
                    return Reply(context, 403, "status is empty, over 140 characters or a duplicate");
                var post = new Post { Id = posts.Max(p => p.Id) + 1, UserId = user.Id, Text = status, Source = "<a href=\"http://tlbar.example/\" rel=\"nofollow\">TLBar</a>", CreatedAt = DateTime.UtcNow };
                posts.Add(post);
                return Reply(context, PostJson(post, request));
        }
        return Reply(context, 404, "not found");
    }

    /// <summary>Newest first, only those newer than since_id, at most count (default 20).</summary>
    JsonArray Timeline(IEnumerable<Post> source, Dictionary<string, string> parameters, HttpListenerRequest request)
    {
        long sinceId = long.Parse(parameters.GetValueOrDefault("since_id", "0"));
        int count = int.Parse(parameters.GetValueOrDefault("count", "20"));
        return new JsonArray(source.Where(p => p.Id > sinceId).OrderByDescending(p => p.Id).Take(count)
            .Select(p => (JsonNode)PostJson(p, request)).ToArray());
    }

    JsonObject PostJson(Post post, HttpListenerRequest request)
    {
        var json = new JsonObject
        {
            ["id_str"] = post.Id.ToString(),
            ["created_at"] = post.CreatedAt.ToString("ddd MMM dd HH:mm:ss +0000 yyyy", CultureInfo.InvariantCulture),
            ["source"] = post.Source,
            ["text"] = Entities(post.Text),
            ["user"] = UserJson(users.First(u => u.Id == post.UserId), request),
        };
        if (post.RetweetOf != null)
        {
            var original = posts.First(p => p.Id.ToString() == post.RetweetOf);
            json["text"] = Entities($"RT @{users.First(u => u.Id == original.UserId).ScreenName}: {original.Text}");
            json["retweeted_status"] = PostJson(original, request);
        }
        return json;
    }

    // Like Twitter, also writes the vertical tab as its character entity.
    static string Entities(string text) => text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\v", "&#11;");

    static JsonObject UserJson(User user, HttpListenerRequest request) => new()
    {
        ["id_str"] = user.Id, ["name"] = user.Name, ["screen_name"] = user.ScreenName,
        ["profile_image_url"] = $"{request.Url.GetLeftPart(UriPartial.Authority)}/profile_images/{user.Id}.bmp",
    };

    /// <summary>Checks the HMAC-SHA1 signature of OAuth 1.0a over the method, URL and all parameters.</summary>
    bool Verify(HttpListenerRequest request, Dictionary<string, string> oauth, Dictionary<string, string> parameters, string tokenSecret)
    {
        // Only the signature is compared: Twitter also refused a request whose oauth_timestamp was
        // far from its clock or whose nonce repeated, and neither is checked here.
        var all = oauth.Where(p => p.Key != "oauth_signature" && p.Key != "realm").Concat(parameters)
            .Select(p => Encode(p.Key) + "=" + Encode(p.Value)).OrderBy(s => s, StringComparer.Ordinal);
        string baseString = request.HttpMethod + "&" + Encode(request.Url.GetLeftPart(UriPartial.Path)) + "&" + Encode(string.Join("&", all));
        using var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(Encode(consumerSecret) + "&" + Encode(tokenSecret)));
        string expected = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));
        return expected == oauth.GetValueOrDefault("oauth_signature");
    }

    static Dictionary<string, string> ParseAuthorization(string header)
    {
        if (header == null || !header.StartsWith("OAuth "))
            return null;
        return header.Substring(6).Split(',').Select(p => p.Trim().Split('=', 2)).Where(p => p.Length == 2)
            .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1].Trim('"')));
    }

    static Dictionary<string, string> ParseForm(string text) =>
        text.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
            .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => WebUtility.UrlDecode(p.Length > 1 ? p[1] : ""));

    /// <summary>Percent-encoding of RFC 3986, as OAuth signs with it.</summary>
    static string Encode(string value) => Uri.EscapeDataString(value);

    static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

    /// <summary>A 48 x 48 BMP in a colour made from the user's ID, with a lighter disc in it.</summary>
    static byte[] ProfileImage(string userId)
    {
        const int size = 48;
        int hash = userId.Aggregate(17, (h, c) => h * 31 + c) & 0xFFFFFF;
        byte r = (byte)(hash >> 16), g = (byte)(hash >> 8), b = (byte)hash;
        using var stream = new MemoryStream();
        using var writer = new BinaryWriter(stream);
        int imageSize = size * size * 3;
        writer.Write((byte)'B'); writer.Write((byte)'M');
        writer.Write(54 + imageSize); writer.Write(0); writer.Write(54);
        writer.Write(40); writer.Write(size); writer.Write(size); writer.Write((short)1); writer.Write((short)24);
        writer.Write(0); writer.Write(imageSize); writer.Write(2835); writer.Write(2835); writer.Write(0); writer.Write(0);
        for (int y = 0; y < size; y++)
            for (int x = 0; x < size; x++)
            {
                bool disc = (x - 24) * (x - 24) + (y - 24) * (y - 24) < 14 * 14;
                writer.Write(disc ? (byte)(b / 2 + 128) : b);
                writer.Write(disc ? (byte)(g / 2 + 128) : g);
                writer.Write(disc ? (byte)(r / 2 + 128) : r);
            }
        writer.Flush();
        return stream.ToArray();
    }

    public static int Reply(HttpListenerContext context, int status, string error) =>
        Reply(context, status, Encoding.UTF8.GetBytes(new JsonObject { ["error"] = error }.ToJsonString(JsonOptions)), "application/json; charset=utf-8");

    static int Reply(HttpListenerContext context, JsonNode json) =>
        Reply(context, 200, Encoding.UTF8.GetBytes(json.ToJsonString(JsonOptions)), "application/json; charset=utf-8");

    static int Reply(HttpListenerContext context, int status, byte[] body, string contentType)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = contentType;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body);
        context.Response.Close();
        return status;
    }
}
