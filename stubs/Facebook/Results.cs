// Stand-in for the Facebook Unity SDK's delegates and result types: one plain result class answers every call.
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IShareResult : IResult { }
    public interface IAppRequestResult : IResult { }

    public interface IAppLinkResult : IResult
    {
        string Url { get; }
    }

    /// <summary>
    /// The answer the stand-in gives: a success carries a dictionary (RawResult is its JSON), a failure an Error text.
    /// </summary>
    internal sealed class FBResult : IGraphResult, ILoginResult, IShareResult, IAppRequestResult, IAppLinkResult
    {
        public string Url { get; set; }
        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public Texture2D Texture { get; private set; }

        public FBResult(Dictionary<string, object> result, Texture2D texture = null)
        {
            ResultDictionary = result;
            RawResult = JsonSerializer.Serialize(result);
            Cancelled = result.ContainsKey("cancelled");
            Texture = texture;
        }

        /// <summary>
        /// Error is set only here: a dictionary given to the constructor, even one holding an
        /// "error" key, leaves Error null, while the SDK's results read Error from the response's
        /// error field.
        /// </summary>
        public static FBResult Failed(string error)
        {
            var result = new FBResult(new Dictionary<string, object> { { "error", error } });
            result.Error = error;
            return result;
        }

        public override string ToString()
        {
            return "Error: " + (Error ?? "none") + ", Cancelled: " + Cancelled + ", RawResult: " + RawResult;
        }
    }
}
