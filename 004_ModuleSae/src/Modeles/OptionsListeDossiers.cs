/*
 * Eight boolean flags implementing IOptions; each starts at true, so every option is on until a
 * caller explicitly switches it off.
 */
using Partage.Composants.Modeles;

namespace Module.Sae.Modeles;

public class OptionsListeDossiers : IOptions
{
    public bool DateCreation { get; set; } = true;
    public bool DateModification { get; set; } = true;
    public bool Etat { get; set; } = true;
    public bool IdentifiantExterne { get; set; } = true;
    public bool IdentifiantParapheur { get; set; } = true;
    public bool Libelle { get; set; } = true;
    public bool Selection { get; set; } = true;
    public bool StatutExterne { get; set; } = true;
}
