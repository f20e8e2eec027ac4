using System.Xml;

namespace Partage.Helpers.Extensions;

/// <summary>
/// Nature d'une chaîne reçue (XML, booléen).
/// </summary>
public static class ChaineExtensions
{
    public static bool EstXml(this string texte)
    {
        if (string.IsNullOrWhiteSpace(texte) || !texte.TrimStart().StartsWith('<'))
            return false;
        try
        {
            new XmlDocument().LoadXml(texte);
            return true;
        }
        catch (XmlException)
        {
            return false;
        }
    }

    public static bool EstBool(this string texte) => bool.TryParse(texte?.Trim().Trim('"'), out _);
}
