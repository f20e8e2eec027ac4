/*
 * Builds a folder entry from an act: the constructor copies the identifier, decision date, nature,
 * subject and a reformatted author name out of DocumentActes. Read-only properties derive labels
 * for the state, the reply state and the decision date. Clone gives a copy through JSON, and
 * ObtenirDateTime parses dates leniently. Etat and EtatReponse map to the JSON names etatMessage
 * and demandeAcceptee.
 */
using Humanizer;
using Module.Actes;
using Module.Actes.Helpers;
using Newtonsoft.Json;
using Partage.Helpers.Extensions;
using System.Globalization;

namespace Module.Actes.Modeles
{
    /// <summary>
    /// Dossier
    /// </summary>
    public class Dossier : Partage.Composants.Modeles.IDossier
    {
        public DocumentActes Actes { get; set; }

        public DateTime DateReception { get; set; }

        public string EtatLibelle
        {
            get
            {
                return Helpers.Etat.ObtenirLibelle(Etat);
            }
        }

        [JsonProperty("etatMessage")]
        public int Etat { get; set; }

        [JsonProperty("demandeAcceptee")]
        public bool? EtatReponse { get; set; }

        public string LibelleEtatReponse
        {
            get
            {
                // A null EtatReponse means no answer yet and falls through to the pending label.
                if (EtatReponse == true)
                    return Resources.ReponseEnvoyee;

                else if (EtatReponse == false)
                    return Resources.ReponseRefusee;

                return Resources.ReponseEnAttente;
            }
        }
        public int CodeUtilisateurExpediteur { get; set; }

        public string Expediteur { get; set; }

        public string Commentaire { get; set; }

        public int Identifiant { get; set; }

        public int IdentifiantParent { get; set; }

        public long IdentifiantExpediteur { get; set; }

        public string Libelle { get; set; }

        public string Nature { get; set; }

        public bool Selectionne { get; set; }

        public DateTime DateDecision { get; set; }

        public string DateDecisionString
        {
            get
            {
                // In this format, '/' stands for the current culture's date separator.
                return DateDecision.ToString("dd/MM/yyyy");
            }
        }

        public string LibelleMatiere { get; set; }

        public string Objet { get; set; }

        /// <summary>
        /// Date qui est contenu dans le XML du DEFERE
        /// </summary>
        public string ActDate { get; set; }

        public bool ActesTamponne { get; set; }

        [JsonProperty("possedeSuivi")]
        public bool ActesSuivi { get; set; }

        public int NombreAnnexes { get; set; }

        public Dossier()
        {

        }

        /// <summary>
        /// Requires actes.Transaction.ActDate, Subject, Redacteur and Annexes to be set, because
        /// Value on an empty nullable throws and the other members are dereferenced. Etat defaults
        /// to -1, and a missing date is replaced by now.
        /// </summary>
        public Dossier(DocumentActes actes, int etat = -1, long idUsr = -1, DateTime? date = null)
        {
            Identifiant = actes.Identifiant;
            Etat = etat;
            Actes = actes;
            Libelle = actes.Nom;
            DateDecision = actes.Transaction.ActDate.Value;
            Nature = actes.NatureActeLong;
            LibelleMatiere = actes.Transaction.Content;
            Objet = actes.Transaction.Subject.ToString();
            DateReception = date ?? DateTime.Now;
            string[] split = actes.Redacteur.Split(" ");
            // Each space-separated word of Redacteur is lowercased, passed through
            // FirstLetterToUpper and rejoined with single spaces.
            Expediteur = string.Join(" ", split.Select(s => s.ToLower().FirstLetterToUpper().ToString()));
            NombreAnnexes = actes.Annexes.Count;
            IdentifiantExpediteur = idUsr;
            // In an unchecked context, the int cast keeps only the low 32 bits of idUsr; -1 stays
            // -1.
            CodeUtilisateurExpediteur = (int)idUsr;
        }

        public Dossier Clone()
        {
            // Copies by writing this object to UTF-8 JSON with SpanJson and reading it back, so
            // reference members of the copy are new instances.
            return SpanJson.JsonSerializer.Generic.Utf8.Deserialize<Dossier>(SpanJson.JsonSerializer.Generic.Utf8.Serialize(this));
        }

        public string DateReceptionString()
        {
            // Humanize treats DateReception as local time and words its distance from now in
            // French; the date after "le" uses the current culture's names.
            return $"Créé {DateReception.Humanize(false, null, new CultureInfo("fr-FR"))} le {DateReception:dddd dd MMMM yyyy, HH:mm}";
        }

        /// <summary>
        /// Obtient la date correpsondant.
        /// </summary>
        /// <param name="date">La chaîne de caractères contenant la date.</param>
        /// <returns>Renvoi la date trouvée ou une date par défaut si elle n'a pas été trouvé.</returns>
        public DateTime ObtenirDateTime(string date)
        {
            if (string.IsNullOrEmpty(date))
                return default;

            // For example, "05/03/2021" parses here and becomes midnight of that day.
            if (DateOnly.TryParseExact(date, "dd/MM/yyyy", out DateOnly dateFormatee))
            {
                return dateFormatee.ToDateTime(new(0, 0, 0));
            }
            
            // The Microsoft JSON form is wrapped in a JSON string so that Newtonsoft reads it as a
            // DateTime; a year below 2000 is refused and, because the else branch is skipped, the
            // method ends at default.
            if(date.StartsWith("/Date("))
            {
                DateTime dateRetour = JsonConvert.DeserializeObject<DateTime>(JsonConvert.SerializeObject(date));
                if(dateRetour.Year >= 2000)
                    return dateRetour;
            }

            else if (DateTime.TryParse(date, out DateTime dateRetour))
            {
                return dateRetour;
            }
            // default is DateTime.MinValue, returned for empty or unreadable input.
            return default;
        }
    }
}
