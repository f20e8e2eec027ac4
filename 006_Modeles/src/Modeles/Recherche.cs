using Newtonsoft.Json;
using Partage.Composants.Modeles;
using Partage.Helpers.Extensions;
using Partage.Helpers.Modeles;
using System;

namespace Module.Helios.Modeles
{

    /// <summary>
    /// Critères de recherche de dossiers Helios
    /// </summary>
    public class Recherche : IRecherche
    {
        /// <summary>
        /// Excluded from JSON, so Clone resets it to 0. Equals does not compare it either.
        /// </summary>
        [JsonIgnore]
        public int IdProfil { get; set; }

        /// <summary>
        /// Also excluded from JSON: a clone always starts with false here.
        /// </summary>
        [JsonIgnore]
        public bool RefreshProfils { get; set; } = false;

        /// <summary>
        /// Obtient ou définit les états des dossiers
        /// </summary>
        public System.Collections.Generic.List<int> Etats { get; set; } = new System.Collections.Generic.List<int>();

        /// <summary>
        /// Obtient ou définit la configuration de recharche utilisée sur les dates de création des dossiers
        /// </summary>
        public RechercheConfigurationDate DateCreation { get; set; } = new RechercheConfigurationDate();

        /// <summary>
        /// Obtient ou définit le nom du dossier recherché
        /// </summary>
        public string NomDossier { get; set; }

        /// <summary>
        /// Recomputed on every read rather than stored, so it is the same for every search.
        /// </summary>
        public int IdPlugin => Helios.ObtenirIdentifiant();


        private System.Collections.Generic.List<int> redacteurs = new();
        /// <summary>
        /// Obtient ou définit les identifiant des rédacteurs de dossiers
        /// </summary>
        public System.Collections.Generic.List<int> Redacteurs
        {
            get
            {
                // A null list, whether assigned or deserialized, is replaced by an empty one on
                // read, so Equals never calls ContentEquals on a null Redacteurs.
                return redacteurs ??= new();
            }
            set
            {
                redacteurs = value;
            }
        }

        /// <summary>
        /// Obtient ou défini la liste des natures métiers dans le filtre
        /// </summary>
        public System.Collections.Generic.List<string> NaturesMetiers { get; set; } = new System.Collections.Generic.List<string>();

        public int? NombreBordereau { get; set; }
        public string CodCol { get; set; }
        public string CodBud { get; set; }
        public double? MontantTotal { get; set; }
        public string NumeroBordereau { get; set; }

        public bool DoublonPieceJointe { get; set; }

        /// <summary>
        /// Copy through a Newtonsoft JSON round trip. Lists become new instances, and the members
        /// marked JsonIgnore are lost.
        /// </summary>
        public IRecherche Clone()
        {
            return JsonConvert.DeserializeObject<Recherche>(JsonConvert.SerializeObject(this));
        }

        /// <summary>
        /// Compares only the filter criteria, in the same set that Clone preserves; profile fields
        /// are not compared. The amount is compared with exact double equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            Recherche autre = obj as Recherche;

            if (autre == null)
                return false;

            if (!autre.Etats.ContentEquals(Etats))
                return false;

            if (!autre.DateCreation.Equals(DateCreation))
                return false;

            if (autre.NomDossier != NomDossier)
                return false;

            if (!autre.Redacteurs.ContentEquals(Redacteurs))
                return false;

            if (!autre.NaturesMetiers.ContentEquals(NaturesMetiers))
                return false;

            if (autre.NombreBordereau != NombreBordereau)
                return false;

            if (autre.CodCol != CodCol)
                return false;

            if (autre.CodBud != CodBud)
                return false;

            if (autre.MontantTotal != MontantTotal)
                return false;

            if (autre.NumeroBordereau != NumeroBordereau)
                return false;

            if (autre.DoublonPieceJointe != DoublonPieceJointe)
                return false;

            return true;
        }
    }

}
