namespace Partage.Helpers;

/// <summary>
/// Taille de fichier lisible (octets, Ko, Mo, Go).
/// </summary>
public static class TailleFormat
{
    public static string BytesToString(long octets)
    {
        string[] unites = ["o", "Ko", "Mo", "Go", "To"];
        double valeur = octets;
        int unite = 0;
        while (Math.Abs(valeur) >= 1024 && unite < unites.Length - 1)
        {
            valeur /= 1024;
            unite++;
        }
        return $"{Math.Round(valeur, 1)} {unites[unite]}";
    }
}
