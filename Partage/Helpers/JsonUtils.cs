using Newtonsoft.Json;

namespace Partage.Helpers;

/// <summary>
/// Lecture JSON (Newtonsoft).
/// </summary>
public static class JsonUtils
{
    public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
}
