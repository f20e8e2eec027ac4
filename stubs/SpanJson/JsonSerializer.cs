// Remplacement de SpanJson (bibliothèque de sérialisation JSON), limité aux membres que le code appelle :
// JsonSerializer.Generic.Utf8.Serialize / Deserialize. Le travail est fait par System.Text.Json ;
// un résultat dynamic (object) est rendu en ExpandoObject, dont les membres portent les noms du JSON, ses listes en
// tableaux (Length), ses nombres en int, long ou double.
using System.Dynamic;
using System.Text.Json;

namespace SpanJson;

public static class JsonSerializer
{
    public static class Generic
    {
        public static class Utf8
        {
            private static readonly JsonSerializerOptions options = new(JsonSerializerDefaults.Web);

            public static byte[] Serialize<T>(T valeur) => System.Text.Json.JsonSerializer.SerializeToUtf8Bytes<object>(valeur, options);

            public static T Deserialize<T>(byte[] json)
            {
                if (typeof(T) == typeof(object))
                    return (T)Convertir(System.Text.Json.JsonSerializer.Deserialize<JsonElement>(json, options));
                if (typeof(T) == typeof(List<object>))
                    return (T)(object)System.Text.Json.JsonSerializer.Deserialize<List<JsonElement>>(json, options).Select(Convertir).ToList();
                return System.Text.Json.JsonSerializer.Deserialize<T>(json, options);
            }

            private static object Convertir(JsonElement element)
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Object:
                        IDictionary<string, object> objet = new ExpandoObject();
                        foreach (var propriete in element.EnumerateObject())
                            objet[propriete.Name] = Convertir(propriete.Value);
                        return objet;
                    case JsonValueKind.Array:
                        return element.EnumerateArray().Select(Convertir).ToArray();
                    case JsonValueKind.String:
                        return element.GetString();
                    case JsonValueKind.Number:
                        return element.TryGetInt32(out int entier) ? entier : element.TryGetInt64(out long grand) ? (object)grand : element.GetDouble();
                    case JsonValueKind.True:
                        return true;
                    case JsonValueKind.False:
                        return false;
                    default:
                        return null;
                }
            }
        }
    }
}
