using Humanizer;
using MudBlazor;

namespace Module.Helios.Modeles
{
    /// <summary>
    /// Classe décrivant un dossier Helios
    /// </summary>
    public class Dossier : Partage.Composants.Modeles.IDossier
    {
        /// <summary>
        /// Obtient ou défini le commentaire de l'acquittement pour ce dossier
        /// </summary>
        public string AcquittementCommentaire { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du type d'acquittement pour ce dossier
        /// </summary>
        public string AcquittementNature { get; set; }

        /// <summary>
        /// Obtient ou défini le commentaire du dossier
        /// </summary>
        public string Commentaire { get; set; }

        /// <summary>
        /// Obtient ou défini la date de création du dossier
        /// </summary>
        public System.DateTime DateReception { get; set; }

        /// <summary>
        /// Obtient ou défini l'état du document
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("etatMessage")]
        public int Etat { get; set; }

        /// <summary>
        /// Obtient ou défini le nom et prénom de l'expéditeur du dossier
        /// </summary>
        public string Expediteur
        {
            get
            {
                // The space is always inserted. With both names null this gives " ", and with only
                // a first name the result keeps a trailing space.
                return PrenomExpediteur + " " + NomExpediteur;
            }
        }

        /// <summary>
        /// Obtient ou défini le nom du redacteur ayant transmis ce dossier
        /// </summary>
        public string NomExpediteur { get; set; }

        /// <summary>
        /// Obtient ou défini le prénom du redacteur ayant transmis ce dossier
        /// </summary>
        public string PrenomExpediteur { get; set; }

        /// <summary>
        /// Obtient ou défini la date de réception de l'AR concernant ce dossier
        /// </summary>
        public System.DateTime? HistoriqueDateAccuseReception { get; set; }

        /// <summary>
        /// Obtient ou défini la date d'envoi de ce dossier
        /// </summary>
        public System.DateTime? HistoriqueDateEnvoye { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant du dossier
        /// </summary>
        public int Identifiant { get; set; }

        /// <summary>
        /// Obtient ou défini l'identifiant du redacteur ayant transmis ce dossier
        /// </summary>
        public int IdentifiantExpediteur { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé du dossier
        /// </summary>
        public string Libelle { get; set; }

        /// <summary>
        /// Obtient ou défini le libellé de l'état du document
        /// </summary>
        public string EtatLibelle
        {
            get
            {
                // Computed on each read from Etat, DoublonsPJ, IsReception and
                // NatureMessageEnfant, so it changes as soon as any of these change.
                return EtatMessages.ObtenirLibelle(this);
            }
        }

        /// <summary>
        /// Obtient ou défini le montant total du dossier
        /// </summary>
        public double? MontantTotal { get; set; }

        /// <summary>
        /// Obtient ou défini la nature du dossier
        /// </summary>
        public string Nature { get; set; }

        /// <summary>
        /// Obtient ou défini le nombre d'annexes contenues dans le dossier
        /// </summary>
        public int? NombreAnnexes { get; set; }

        /// <summary>
        /// Obtient ou défini le nombre de bordereaux contenus dans le dossier
        /// </summary>
        public int? NombreBordereau { get; set; }

        /// <summary>
        /// Obtient ou défini le nombre de pièces du dossier'
        /// </summary>
        public int? NombrePiece { get; set; }

        /// <summary>
        /// Obtient ou défini le nombre de pièces jointes dans le dossier'
        /// </summary>
        public int? NombrePieceJointe { get; set; }

        /// <summary>
        /// Obtient ou défini le numéro de bordereau du dossier
        /// </summary>
        public string NumeroBordereau { get; set; }

        /// <summary>
        /// Obtient ou défini si le dossier est sélectionné
        /// </summary>
        public bool Selectionne { get; set; }

        /// <summary>
        /// Obtient ou défini le type de dossier
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Obtient ou défini le code collectivité
        /// </summary>
        public string CodCol { get; set; }

        /// <summary>
        /// Obtient ou défini le code budget
        /// </summary>
        public string CodBud { get; set; }

        /// <summary>
        /// Obtient ou défini la nature métier du dossier
        /// </summary>
        public string NatureMetier { get; set; }

        /// <summary>
        /// When true, rejection states are shown as a warning instead of an error, and four states
        /// get the duplicate-attachment label instead of their own.
        /// </summary>
        public bool DoublonsPJ { get; set; }

        /// <summary>
        /// Obtient ou défini si le document est à la réception
        /// </summary>
        public bool IsReception { get; set; }

        /// <summary>
        /// Obtient ou défini la nature du flux enfant ex. FluxHeliosAckEnvoye
        /// </summary>
        public string NatureMessageEnfant { get; set; }

        /// <summary>
        /// Réalise une copie indépendante de cette instance de <see cref="Dossier"/>
        /// </summary>
        public Dossier Clone()
        {
            // Deep copy through a UTF-8 JSON round trip, so the clone shares no references with
            // this instance. Only members the serializer writes and reads back are copied.
            return SpanJson.JsonSerializer.Generic.Utf8.Deserialize<Dossier>(SpanJson.JsonSerializer.Generic.Utf8.Serialize(this));
        }

        public string DateReceptionString()
        {
            // The relative part is always in French and is computed against the current local
            // time. The date after "le" uses the current thread culture, which may not be French.
            return $"Créé {DateReception.Humanize(false, null, new System.Globalization.CultureInfo("fr-FR"))} le {DateReception:dddd dd MMMM yyyy, HH:mm}";
        }

        public string ObtenirLibelleExpediteur()
        {
            // Whitespace-only counts as empty, so the " " produced when both names are missing
            // falls back to "Inconnu".
            if (!string.IsNullOrWhiteSpace(Expediteur))
            {
                return Expediteur;
            }

            return "Inconnu";
        }
    }
}
