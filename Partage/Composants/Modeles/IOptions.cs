namespace Partage.Composants.Modeles;

/// <summary>
/// Options d'affichage d'une liste de dossiers (colonnes visibles), propres à chaque module.
/// </summary>
public interface IOptions
{
    /// <summary>
    /// Case de sélection des dossiers.
    /// </summary>
    bool Selection { get; }
}
