/*
 * Describes one dashboard tile for sent folders: a title, an icon, an optional link, the state
 * codes it covers and a settable folder count.
 */
namespace Module.Parapheur.TableauDeBord.Modeles
{
    public class DossierEmis
    {
        public List<int> Etats { get; set; }

        public string Icone { get; set; }

        public int NombreDossier { get; set; }

        public string Titre { get; set; }

        public string Url { get; set; }

        public DossierEmis(string titre, string icon, List<int> etats, string url = "")
        {
            Titre = titre;
            Icone = icon;
            Etats = etats;
            Url = url;
        }

        /// <summary>
        /// Wraps the single state in a one-element list and delegates to the list constructor, so
        /// Etats is never null when built this way.
        /// </summary>
        public DossierEmis(string titre, string icone, int etat, string url = "") : this(titre, icone, [etat], url)
        {
        }
    }
}
