using Newtonsoft.Json;

namespace Partage.Helpers.Extensions;

/// <summary>
/// Copies de listes : les éléments sont copiés aussi, pour comparer une liste modifiée à son original.
/// </summary>
public static class ListExtensions
{
    public static List<T> Clone<T>(this List<T> liste) =>
        liste is null ? null : JsonConvert.DeserializeObject<List<T>>(JsonConvert.SerializeObject(liste));
}
