// Stand-in for the PlayFab client SDK's settings, error type and JSON helper (namespace PlayFab).
using System.Text.Json;

namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }

    public class PlayFabError
    {
        public string ErrorMessage;

        public PlayFabError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string GenerateErrorReport()
        {
            return ErrorMessage;
        }
    }

    /// <summary>Hands on to System.Text.Json, fields included.</summary>
    public static class SimpleJson
    {
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static T DeserializeObject<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }
}
