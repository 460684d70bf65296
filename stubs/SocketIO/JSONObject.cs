// Stand-in for the socket.io plug-in's JSONObject (a global type, so that it does not clash with
// SimpleJSON.JSONObject): a read-only JSON value over System.Text.Json. ToString gives compact JSON
// text in which strings stay quoted and numbers stay bare.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    private static readonly JsonSerializerOptions Options = new JsonSerializerOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    // The value held; null stands for JSON null.
    internal readonly JsonNode node;

    /// <summary>
    /// An object whose every value is a JSON string, as the game sends its requests.
    /// </summary>
    public JSONObject(Dictionary<string, string> dic)
    {
        JsonObject obj = new JsonObject();
        if (dic != null)
        {
            foreach (KeyValuePair<string, string> pair in dic)
            {
                obj[pair.Key] = pair.Value;
            }
        }
        node = obj;
    }

    internal JSONObject(JsonNode node)
    {
        this.node = node;
    }

    /// <summary>
    /// Reads JSON text, e.g. JSONObject.Parse("{\"room\":\"123456\",\"position\":2}").
    /// </summary>
    public static JSONObject Parse(string json)
    {
        return new JSONObject(JsonNode.Parse(json));
    }

    /// <summary>
    /// An item of an array (the ack's arguments); throws when this is not an array or the index is
    /// out of range.
    /// </summary>
    public JSONObject this[int index]
    {
        get { return new JSONObject(node.AsArray()[index]); }
    }

    /// <summary>
    /// The value under key, or null when this is not an object or has no such key.
    /// </summary>
    public JSONObject GetField(string name)
    {
        if (node is JsonObject obj && obj.TryGetPropertyValue(name, out JsonNode value))
        {
            return new JSONObject(value);
        }
        return null;
    }

    public bool HasField(string name)
    {
        return node is JsonObject obj && obj.ContainsKey(name);
    }

    public override string ToString()
    {
        return node == null ? "null" : node.ToJsonString(Options);
    }
}
