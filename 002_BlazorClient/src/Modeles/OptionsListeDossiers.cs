/*
 * Five boolean options implementing IOptions, each defaulting to true, so a new instance has every
 * option switched on.
 */
using Partage.Composants.Modeles;

namespace Module.Template.Modeles;

public class OptionsListeDossiers : IOptions
{
    public bool DateCreation { get; set; } = true;
    public bool Etat { get; set; } = true;
    public bool Libelle { get; set; } = true;
    public bool Selection { get; set; } = true;
    public bool Informations { get; set; } = true;
}
