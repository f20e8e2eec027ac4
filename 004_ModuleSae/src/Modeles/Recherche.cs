/*
 * Search criteria implementing IRecherche, copied by a JSON round trip and compared only on
 * creation date and state.
 */
using Newtonsoft.Json;
using Partage.Composants.Modeles;
using Partage.Helpers.Modeles;

namespace Module.Sae.Modeles;

public class Recherche : IRecherche
{
    /// <summary>
    /// Computed on every read, so it is written to JSON but has no setter to restore.
    /// </summary>
    public int IdPlugin => Sae.ObtenirIdentifiant();

    /// <summary>
    /// Left out of JSON, so a clone comes back with 0.
    /// </summary>
    [JsonIgnore] 
    public int IdProfil { get; set; }

    /// <summary>
    /// Also skipped by JSON, so a clone always reads false.
    /// </summary>
    [JsonIgnore] 
    public bool RefreshProfils { get; set; } = false;
    
    public RechercheConfigurationDate DateCreation { get; set; } = new();
    public EtatDossier Etat { get; set; } = EtatDossier.EnAttente;

    public IRecherche Clone()
    {
        string json = JsonConvert.SerializeObject(this);
        return JsonConvert.DeserializeObject<Recherche>(json);
    }

    /// <summary>
    /// IdProfil, RefreshProfils and IdPlugin play no part in equality.
    /// </summary>
    public override bool Equals(object? obj)
    {
        Recherche recherche = obj as Recherche;
        if (recherche == null)
        {
            return false;
        }

        if (!recherche.DateCreation.Equals(this.DateCreation))
        {
            return false;
        }

        if (recherche.Etat != this.Etat)
        {
            return false;
        }

        return true;
    }
}
