namespace Partage.Composants.TableauDeBord.Modeles;

/// <summary>
/// Option d'un bloc de tableau de bord.
/// </summary>
public interface IOptionTableauDeBord
{
    string Libelle { get; set; }
    string NomOption { get; set; }
    bool DiagrammeCirculaire { get; set; }
}
