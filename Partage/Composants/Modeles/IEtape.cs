namespace Partage.Composants.Modeles;

/// <summary>
/// Étape d'un circuit montrée par son avatar (adresse de l'image et info-bulle).
/// </summary>
public interface IEtape
{
    string ParamUrl { get; }
    string Tooltip { get; }
}
