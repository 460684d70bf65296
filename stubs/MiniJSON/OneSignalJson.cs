// Stand-in for the MiniJSON copy shipped with the OneSignal SDK: serializing only, over System.Text.Json.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace OneSignalPush.MiniJSON
{
    public static class Json
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Compact JSON text of a value, list or dictionary, e.g. "[6,2]"; null gives "null".</summary>
        public static string Serialize(object obj)
        {
            return obj == null ? "null" : JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static string toJSONString(this Dictionary<string, object> obj)
        {
            return Serialize(obj);
        }
    }
}
