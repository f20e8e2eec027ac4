/*
 * Group of dashboard entries with an optional label and alternative labels.
 */
namespace Module.Helios.TableauDeBord.Modeles;

public class Stats
{
    public List<HeliosTableauDeBord> Etats { get; set; } = default!;

    public string? Libelle { get; set; }

    public List<string>? ListeLibellesAlternatifs { get; set; }
}
