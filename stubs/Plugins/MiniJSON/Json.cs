// Stand-in for MiniJSON: parsing is handed on to Newtonsoft.Json, giving MiniJSON's Dictionary/List/long/double/bool/string values.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MiniJSON
{
	public static class Json
	{
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			try
			{
				using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None, FloatParseHandling = FloatParseHandling.Double })
					return ToPlain(JToken.ReadFrom(reader));
			}
			catch (JsonException) { return null; }
		}

		static object ToPlain(JToken token)
		{
			switch (token.Type)
			{
				case JTokenType.Object: return ((JObject)token).Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
				case JTokenType.Array: return token.Select(ToPlain).ToList();
				case JTokenType.Integer: return token.Value<long>();
				// Here 1e5 gives the double 100000, unlike MiniJSON.
				case JTokenType.Float: return token.Value<double>();
				case JTokenType.Boolean: return token.Value<bool>();
				case JTokenType.String: return token.Value<string>();
				default: return null;
			}
		}
	}
}
