/*
 * Search criteria for IRecherche; Clone copies them through a Newtonsoft JSON round trip.
 */
using Newtonsoft.Json;
using Partage.Composants.Modeles;
using Partage.Helpers.Modeles;

namespace Module.Template.Modeles;

public class Recherche : IRecherche
{
    /// <summary>
    /// Excluded from JSON, so Clone leaves this and RefreshProfils at their defaults.
    /// </summary>
    [JsonIgnore]
    public int IdProfil { get; set; }
    [JsonIgnore]
    public bool RefreshProfils { get; set; }

    public int IdPlugin => Template.ObtenirIdentifiant();

    public IRecherche Clone()
        => JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));

    public RechercheConfigurationDate DateCreation { get; set; } = new();
}
