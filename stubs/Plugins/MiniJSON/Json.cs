// Stand-in for MiniJSON (MiniJSON.Json): Deserialize hands on to Newtonsoft.Json and gives
// objects as Dictionary<string, object>, arrays as List<object>, and values as string, long,
// double, bool or null.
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
			// Date-like strings stay strings.
			using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
				return ToPlain(JToken.ReadFrom(reader));
		}

		static object ToPlain(JToken token)
		{
			var obj = token as JObject;
			if (obj != null) return obj.Properties().ToDictionary(p => p.Name, p => ToPlain(p.Value));
			var array = token as JArray;
			if (array != null) return array.Select(ToPlain).ToList();
			return ((JValue)token).Value;
		}
	}
}
