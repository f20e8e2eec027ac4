namespace Partage.Composants.Modeles;

/// <summary>
/// Dossier affiché dans les listes et tableaux des modules.
/// </summary>
public interface IDossier
{
    int Identifiant { get; }
    string Libelle { get; }
    int Etat { get; }
    string EtatLibelle { get; }
    bool Selectionne { get; set; }
}
