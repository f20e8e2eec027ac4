namespace Partage.Composants.Modeles;

/// <summary>
/// Options d'affichage d'une liste de dossiers (colonnes visibles), propres à chaque module.
/// </summary>
public interface IOptions
{
}
