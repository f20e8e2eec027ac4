namespace Partage.Helpers;

/// <summary>
/// Reconnaissance d'un contenu PDF.
/// </summary>
public static class ExtensionsPdf
{
    /// <summary>
    /// Vrai si les octets commencent par l'en-tête d'un PDF (« %PDF »).
    /// </summary>
    public static bool IsPdf(this byte[] octets) =>
        octets != null && octets.Length >= 4 && octets[0] == (byte)'%' && octets[1] == (byte)'P' && octets[2] == (byte)'D' && octets[3] == (byte)'F';
}
