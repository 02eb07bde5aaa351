// Stand-in for Codeplex.Data.DynamicJson, an outside JSON library that no package registry serves.
// Only the members TwitterApi calls: DynamicJson.Parse, members read by name, foreach over arrays
// and IsDefined(name). The parsing itself is handed to Newtonsoft.Json.
using System.Collections;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Codeplex.Data
{
    public class DynamicJson : DynamicObject
    {
        private readonly JToken token;

        private DynamicJson(JToken token)
        {
            this.token = token;
        }

        /// <summary>
        /// Parses JSON text. Objects and arrays come back as DynamicJson, other values as their
        /// plain .NET value (string, long, double, bool or null).
        /// </summary>
        public static dynamic Parse(string json)
        {
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            return ToValue(JsonConvert.DeserializeObject<JToken>(json, settings));
        }

        private static object ToValue(JToken token)
        {
            if (token is JObject || token is JArray)
            {
                return new DynamicJson(token);
            }
            return ((JValue)token).Value;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            var obj = token as JObject;
            JToken member;
            if (obj == null || !obj.TryGetValue(binder.Name, out member))
            {
                result = null;
                return false;
            }
            result = ToValue(member);
            return true;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            if (binder.Name == "IsDefined" && args.Length == 1)
            {
                var obj = token as JObject;
                result = obj != null && obj[(string)args[0]] != null;
                return true;
            }
            result = null;
            return false;
        }

        public override bool TryConvert(ConvertBinder binder, out object result)
        {
            if (binder.Type == typeof(IEnumerable) && token is JArray)
            {
                result = token.Select(ToValue).ToList();
                return true;
            }
            result = null;
            return false;
        }
    }
}
