using Newtonsoft.Json;

namespace Partage.Helpers;

/// <summary>
/// Lecture JSON (Newtonsoft) ; null si le texte est vide.
/// </summary>
public static class JsonUtils
{
    public static T Deserialize<T>(string json) => string.IsNullOrWhiteSpace(json) ? default : JsonConvert.DeserializeObject<T>(json);
}
