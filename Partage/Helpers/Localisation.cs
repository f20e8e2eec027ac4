/*
 * Supplies fixed code-and-label lists of countries and languages, and checks mobile numbers per
 * country code using matching dialling prefixes. CodeLibelle prints its label through ToString.
 * Pays and Langues return the shared static lists themselves, so editing a result edits them for
 * every caller.
 */
namespace Partage.Helpers;

/// <summary>
/// Code et libellé (pays, langue).
/// </summary>
public class CodeLibelle
{
    public string Code { get; set; }
    public string Libelle { get; set; }

    public override string ToString() => Libelle;
}

/// <summary>
/// Pays et langues proposés pour les acteurs externes.
/// </summary>
public static class Localisation
{
    public static readonly CodeLibelle PAYS_DEFAUT = new() { Code = "FR", Libelle = "France" };

    private static readonly List<CodeLibelle> pays =
    [
        PAYS_DEFAUT, new() { Code = "BE", Libelle = "Belgique" }, new() { Code = "CH", Libelle = "Suisse" },
        new() { Code = "LU", Libelle = "Luxembourg" }, new() { Code = "DE", Libelle = "Allemagne" }, new() { Code = "ES", Libelle = "Espagne" },
        new() { Code = "IT", Libelle = "Italie" }, new() { Code = "GB", Libelle = "Royaume-Uni" }
    ];

    private static readonly List<CodeLibelle> langues =
    [
        new() { Code = "fr", Libelle = "Français" }, new() { Code = "en", Libelle = "Anglais" },
        new() { Code = "de", Libelle = "Allemand" }, new() { Code = "es", Libelle = "Espagnol" }, new() { Code = "it", Libelle = "Italien" }
    ];

    public static List<CodeLibelle> Pays() => pays;

    public static List<CodeLibelle> Langues() => langues;
}

public static class Telephone
{
    private static readonly Dictionary<string, string> indicatifs = new() { ["FR"] = "33", ["BE"] = "32", ["CH"] = "41", ["LU"] = "352", ["DE"] = "49", ["ES"] = "34", ["IT"] = "39", ["GB"] = "44" };

    /// <summary>
    /// Numéro de mobile plausible pour le pays : national (0 puis 9 chiffres en France) ou international (+indicatif).
    /// </summary>
    public static bool VerifierTelehpone(string telephone, string codePays)
    {
        // Keeps only digits and plus signs, so "06 12-34 56 78" becomes "0612345678", ten
        // characters.
        string chiffres = new string((telephone ?? string.Empty).Where(c => char.IsDigit(c) || c == '+').ToArray());
        if (chiffres.StartsWith('+'))
            return indicatifs.TryGetValue(codePays ?? "FR", out string indicatif) && chiffres.StartsWith("+" + indicatif) && chiffres.Length >= 10 && chiffres.Length <= 16;
        // National form: France needs exactly ten digits starting with 0, while other countries
        // only need 6 to 14 characters.
        return codePays is null or "FR" ? chiffres.Length == 10 && chiffres.StartsWith('0') : chiffres.Length >= 6 && chiffres.Length <= 14;
    }
}
