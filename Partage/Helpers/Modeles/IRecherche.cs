namespace Partage.Helpers.Modeles;

/// <summary>
/// Critères de recherche d'un module, enregistrables en profil.
/// </summary>
public interface IRecherche
{
    int IdPlugin { get; }
    int IdProfil { get; set; }
    bool RefreshProfils { get; set; }
    IRecherche Clone();
}
