/*
 * Adds an organisation-specific identifier string to the inherited dashboard folder counters.
 */
namespace Module.Parapheur.TableauDeBord.Modeles
{
    public class DossierParOrganisation : DossierTableauDeBord
    {
        public string IdentifiantSpecifique { get; set; }
    }
}
