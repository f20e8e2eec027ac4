/*
 * Text tests and conversions. The Est… checks return false rather than throw for null, blank or
 * unparsable text, and ConvertToDouble falls back to 0.
 */
using System.Globalization;
using System.Xml.Linq;

namespace Partage.Helpers.Extensions;

/// <summary>
/// Tests et conversions de textes.
/// </summary>
public static class ExtensionsTexte
{
    public static bool EstBase64(this string texte)
    {
        if (string.IsNullOrWhiteSpace(texte))
            return false;
        // For a data URL such as "data:image/png;base64,...", only the part after "base64," (7
        // characters) is tested. A buffer of contenu.Length bytes is always big enough, because
        // base64 decodes to fewer bytes than it has characters.
        string contenu = texte.Contains("base64,") ? texte[(texte.IndexOf("base64,") + 7)..] : texte;
        return Convert.TryFromBase64String(contenu, new Span<byte>(new byte[contenu.Length]), out _);
    }

    public static bool EstXml(this string texte)
    {
        // Checking the first non-blank character lets plain text return false at once, without
        // throwing and catching. The full parse runs only when the text starts with "<".
        if (string.IsNullOrWhiteSpace(texte) || !texte.TrimStart().StartsWith('<'))
            return false;
        try
        {
            XDocument.Parse(texte);
            return true;
        }
        catch (System.Xml.XmlException)
        {
            return false;
        }
    }

    /// <summary>
    /// Vrai si le texte est un JSON lisible comme T.
    /// </summary>
    public static bool EstJson<T>(this string texte)
    {
        // Content that cannot be mapped onto T throws a JsonException subclass, which is caught
        // here. The answer therefore depends on T as well as on the syntax.
        if (string.IsNullOrWhiteSpace(texte) || !(texte.TrimStart().StartsWith('{') || texte.TrimStart().StartsWith('[')))
            return false;
        try
        {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(texte) != null;
        }
        catch (Newtonsoft.Json.JsonException)
        {
            return false;
        }
    }

    /// <summary>
    /// Surrounding whitespace and quotes are removed, so "\"true\"" and " False " both pass, and
    /// bool.TryParse ignores case.
    /// </summary>
    public static bool EstBool(this string texte) => bool.TryParse(texte?.Trim().Trim('"'), out _);

    /// <summary>
    /// Nombre écrit avec une virgule ou un point ; 0 s'il n'en est pas un.
    /// </summary>
    public static double ConvertToDouble(this string texte) =>
        double.TryParse(texte?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double valeur) ? valeur : 0;

    /// <summary>
    /// Only the first character changes, upper-cased with the current culture. Null and empty text
    /// are returned unchanged.
    /// </summary>
    public static string FirstLetterToUpper(this string texte) =>
        string.IsNullOrEmpty(texte) ? texte : char.ToUpper(texte[0]) + texte[1..];
}
