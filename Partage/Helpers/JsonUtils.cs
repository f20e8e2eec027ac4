using Newtonsoft.Json;

namespace Partage.Helpers;

public static class JsonUtils
{
    /// <summary>
    /// Objet lu depuis son JSON (noms de propriétés sans distinction de casse).
    /// </summary>
    public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
}
