using Module.Actes.Nomenclature.Modeles;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;

namespace Module.Actes.Modeles
{
    /// <summary>
    /// Modèle pour la recherche
    /// </summary>
    public class Recherche : IRecherche
    {
        /// <summary>
        /// Afficher uniquement mes actes
        /// </summary>
        public bool AfficherUniquementMesActes { get; set; }

        /// <summary>
        /// DateCreation
        /// </summary>
        public Partage.Composants.Modeles.RechercheConfigurationDate DateCreation { get; set; } = new Partage.Composants.Modeles.RechercheConfigurationDate();

        /// <summary>
        /// Date dossier
        /// </summary>
        public DateTime? DateDecision { get; set; }

        /// <summary>
        /// Identifiant du plugin
        /// </summary>
        public int IdPlugin => global::Module.Actes.Actes.ObtenirIdentifiant();

        /// <summary>
        /// Liste des états
        /// </summary>
        public List<int> Etats { get; set; } = new List<int>();

        /// <summary>
        /// Etat acceptée ou refusée
        /// </summary>
        public bool? EstAcceptee { get; set; }

        /// <summary>
        /// Recherche sur état
        /// </summary>
        public bool EstRechercheSurEtat { get; set; }

        /// <summary>
        /// IdProfil en cours
        /// </summary>
        [JsonIgnore]
        public int IdProfil { get; set; }

        /// <summary>
        /// LIste de matières
        /// </summary>
        public List<Classification> Matieres { get; set; } = new List<Classification>();

        /// <summary>
        /// Numéro
        /// </summary>
        public string Numero { get; set; } = string.Empty;

        /// <summary>
        /// Liste de natures
        /// </summary>
        public List<Classification> Natures { get; set; } = new List<Classification>();

        /// <summary>
        /// Objet
        /// </summary>
        public string Objet { get; set; } = string.Empty;

        /// <summary>
        /// Rafraichir les profils
        /// </summary>
        [JsonIgnore]
        public bool RefreshProfils { get; set; }

        /// <summary>
        /// Liste de rédacteurs
        /// </summary>
        public List<int> Redacteurs { get; set; } = new List<int>();

        /// <summary>
        /// Liste de services
        /// </summary>
        public List<long> Services { get; set; } = new List<long>();

        /// <summary>
        /// Retourne une copie
        /// </summary>
        /// <returns>Copie du modèle rechercher</returns>
        public IRecherche Clone()
        {
            // A JSON round trip makes a deep copy, so the clone shares no lists with this
            // instance. The [JsonIgnore] members IdProfil and RefreshProfils are not carried over
            // and come back as 0 and false.
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Retourne si les objets sont identiques
        /// </summary>
        /// <param name="obj">Objet à être vérifier</param>
        /// <returns>True si les objets sont identiques sinon False</returns>
        public override bool Equals(object obj)
        {
            // Only search criteria are compared. IdProfil, RefreshProfils and IdPlugin are
            // ignored, so two searches differing only in those are equal.
            if (obj is not Recherche other)
            {
                return false;
            }

            if (other.AfficherUniquementMesActes != AfficherUniquementMesActes)
            {
                return false;
            }

            if (!other.DateCreation.Equals(DateCreation))
            {
                return false;
            }

            // Lifted comparison: two nulls are equal, and null differs from any date. DateTime
            // equality compares ticks and ignores Kind.
            if (other.DateDecision != DateDecision)
            {
                return false;
            }

            // List equality is delegated to the ContentEquals extension. For Natures and Matieres
            // it also depends on how Classification compares.
            if (!other.Etats.ContentEquals(Etats))
            {
                return false;
            }

            // String comparison is ordinal and case-sensitive, and null differs from the empty
            // default.
            if (other.Numero != Numero)
            {
                return false;
            }

            if (!other.Natures.ContentEquals(Natures))
            {
                return false;
            }

            if (!other.Matieres.ContentEquals(Matieres))
            {
                return false;
            }

            if (other.Objet != Objet)
            {
                return false;
            }

            if (!other.Redacteurs.ContentEquals(Redacteurs))
            {
                return false;
            }

            if (!other.Services.ContentEquals(Services))
            {
                return false;
            }

            if (other.EstAcceptee != EstAcceptee)
            {
                return false;
            }

            if (other.EstRechercheSurEtat != EstRechercheSurEtat)
            {
                return false;
            }

            return true;
        }
    }
}
