// Stand-in for Com.Mirano.Twitter.Auth, an outside OAuth 1.0a client that no package registry
// serves. Only the members TwitterApi calls: the PIN flow (request token, authorize page, access
// token) and signed GET and POST requests with HMAC-SHA1.
// When the environment variable TWITTER_API_BASE is set (for example http://127.0.0.1:8088), every
// https://api.twitter.com address it builds or is handed goes to that base instead.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Com.Mirano.Twitter
{
    public class Auth
    {
        private const string API_ORIGIN = "https://api.twitter.com";
        private const string REQUEST_TOKEN_URL = API_ORIGIN + "/oauth/request_token";
        private const string AUTHORIZE_URL = API_ORIGIN + "/oauth/authorize";
        private const string ACCESS_TOKEN_URL = API_ORIGIN + "/oauth/access_token";

        private readonly string consumerKey;
        private readonly string consumerSecret;
        private string requestToken;
        private string requestTokenSecret;

        public string AccessToken { get; private set; }
        public string AccessTokenSecret { get; private set; }
        public string UserId { get; private set; }
        public string ScreenName { get; private set; }

        public Auth(string consumerKey, string consumerSecret)
        {
            this.consumerKey = consumerKey;
            this.consumerSecret = consumerSecret;
        }

        public Auth(string consumerKey, string consumerSecret, string accessToken, string accessTokenSecret, string userId, string screenName)
            : this(consumerKey, consumerSecret)
        {
            AccessToken = accessToken;
            AccessTokenSecret = accessTokenSecret;
            UserId = userId;
            ScreenName = screenName;
        }

        public void GetRequestToken()
        {
            var reply = ParseReply(Send("POST", REQUEST_TOKEN_URL, new Dictionary<string, string>(), null, null,
                new Dictionary<string, string> { { "oauth_callback", "oob" } }));
            requestToken = reply["oauth_token"];
            requestTokenSecret = reply["oauth_token_secret"];
        }

        public string GetAuthorizeUrl()
        {
            return Resolve(AUTHORIZE_URL) + "?oauth_token=" + UrlEncode(requestToken);
        }

        public void GetAccessToken(string pin)
        {
            var reply = ParseReply(Send("POST", ACCESS_TOKEN_URL, new Dictionary<string, string>(), requestToken, requestTokenSecret,
                new Dictionary<string, string> { { "oauth_verifier", pin } }));
            AccessToken = reply["oauth_token"];
            AccessTokenSecret = reply["oauth_token_secret"];
            UserId = reply["user_id"];
            ScreenName = reply["screen_name"];
        }

        /// <summary>
        /// Signed GET; the parameter values are encoded here. Returns the reply body and throws
        /// WebException on an HTTP error.
        /// </summary>
        public string Get(string url, Dictionary<string, string> parameters)
        {
            var encoded = parameters.ToDictionary(p => p.Key, p => UrlEncode(p.Value));
            return Send("GET", url, encoded, AccessToken, AccessTokenSecret, null);
        }

        /// <summary>
        /// Signed POST; the parameter values are sent as given, already encoded by the caller.
        /// </summary>
        public string Post(string url, Dictionary<string, string> parameters)
        {
            return Send("POST", url, parameters, AccessToken, AccessTokenSecret, null);
        }

        /// <summary>
        /// Percent-encoding of RFC 3986: all but letters, digits and "-._~", as UTF-8 bytes.
        /// </summary>
        public string UrlEncode(string value)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(value ?? ""))
            {
                if ((b >= 'A' && b <= 'Z') || (b >= 'a' && b <= 'z') || (b >= '0' && b <= '9') || b == '-' || b == '.' || b == '_' || b == '~')
                    sb.Append((char)b);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }

        private static string Resolve(string url)
        {
            string apiBase = Environment.GetEnvironmentVariable("TWITTER_API_BASE");
            if (!string.IsNullOrEmpty(apiBase) && url.StartsWith(API_ORIGIN, StringComparison.Ordinal))
                return apiBase.TrimEnd('/') + url.Substring(API_ORIGIN.Length);
            return url;
        }

        private static Dictionary<string, string> ParseReply(string reply)
        {
            return reply.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""));
        }

        /// <summary>
        /// Signs and sends one request. encodedParameters hold encoded values; they are signed
        /// with the oauth_ values and sent as the query (GET) or the form body (POST).
        /// </summary>
        private string Send(string method, string url, IDictionary<string, string> encodedParameters, string token, string tokenSecret, IDictionary<string, string> extraOAuth)
        {
            url = Resolve(url);
            var oauth = new Dictionary<string, string>
            {
                { "oauth_consumer_key", consumerKey },
                { "oauth_nonce", Guid.NewGuid().ToString("N") },
                { "oauth_signature_method", "HMAC-SHA1" },
                { "oauth_timestamp", ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString() },
                { "oauth_version", "1.0" },
            };
            if (!string.IsNullOrEmpty(token))
                oauth["oauth_token"] = token;
            if (extraOAuth != null)
                foreach (var p in extraOAuth)
                    oauth[p.Key] = p.Value;

            var signed = oauth.Select(p => new KeyValuePair<string, string>(UrlEncode(p.Key), UrlEncode(p.Value)))
                .Concat(encodedParameters)
                .OrderBy(p => p.Key, StringComparer.Ordinal).ThenBy(p => p.Value, StringComparer.Ordinal);
            string baseString = method + "&" + UrlEncode(url) + "&" + UrlEncode(string.Join("&", signed.Select(p => p.Key + "=" + p.Value)));
            string key = UrlEncode(consumerSecret) + "&" + UrlEncode(tokenSecret);
            using (var hmac = new HMACSHA1(Encoding.ASCII.GetBytes(key)))
                oauth["oauth_signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.ASCII.GetBytes(baseString)));

            string query = string.Join("&", encodedParameters.Select(p => p.Key + "=" + p.Value));
            var request = (HttpWebRequest)WebRequest.Create(method == "GET" && query != "" ? url + "?" + query : url);
            request.Method = method;
            request.Headers[HttpRequestHeader.Authorization] = "OAuth " + string.Join(", ", oauth.Select(p => UrlEncode(p.Key) + "=\"" + UrlEncode(p.Value) + "\""));
            if (method == "POST")
            {
                byte[] body = Encoding.ASCII.GetBytes(query);
                request.ContentType = "application/x-www-form-urlencoded";
                request.ContentLength = body.Length;
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
            }
            using (var response = request.GetResponse())
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
