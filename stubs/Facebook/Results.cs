// Stand-in for the Facebook SDK's result types, delegates and helpers (Facebook.Unity).
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    /// <summary>
    /// This IResult has no RawResult, which the Facebook SDK's IResult has.
    /// </summary>
    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IAccessTokenRefreshResult : IResult { }
    public interface IGraphResult : IResult { }
    public interface IAppInviteResult : IResult { }

    public interface IShareResult : IResult
    {
        string PostId { get; }
    }

    internal sealed class Result : ILoginResult, IAccessTokenRefreshResult, IGraphResult, IAppInviteResult, IShareResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string PostId { get; set; }
        public Dictionary<string, object> ResultDictionary { get; } = new Dictionary<string, object>();
        IDictionary<string, object> IResult.ResultDictionary { get { return ResultDictionary; } }
    }

    public static class Utilities
    {
        /// <summary>True when the key is there and its value is a T.</summary>
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
