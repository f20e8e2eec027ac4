using Humanizer;
using Module.Parapheur.Helpers;
using Partage.Composants.Modeles;
using SpanJson;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;

namespace Module.Parapheur.Modeles
{
    public class Dossier : IDossier
    {
        private int nombrePiece;
        private DateTime dateTimeCreation = new DateTime(2000, 1, 1);
        private DateTime dateTimeLimite = new DateTime(2000, 1, 1);

        [DataMember(Name = "autoriserRefusAssistant")]
        public bool AutoriserRefusAssistant { get; set; }

        [DataMember(Name = "commentaire")]
        public string Commentaire { get; set; }

        [DataMember(Name = "dateCreation")]
        public string DateCreation { get; set; }

        public string DateCreationFormatee => DateTime.ParseExact(DateCreation,
                "dd/MM/yyyy HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture).ToString("dd/MM/yyyy HH:mm");

        public string DateCreationToolTip => DateTime.ParseExact(DateCreation, "dd/MM/yyyy HH:mm:ss",
                System.Globalization.CultureInfo.InvariantCulture).ToString("dddd dd MMMM yyyy, HH:mm");

        [DataMember(Name = "dateLimite")]
        public string DateLimite { get; set; }

        public string DateLimiteFormatee => string.IsNullOrEmpty(DateLimite)
            ? string.Empty
            : DateTime.ParseExact(DateLimite, "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                .ToString("dd/MM/yyyy HH:mm");

        public DateTime DateTimeCreation
        {
            get
            {
                if (dateTimeCreation > new DateTime(2000, 1, 1)) return dateTimeCreation;
                dateTimeCreation = DateTime.ParseExact(DateCreation, "dd/MM/yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture);
                return dateTimeCreation;
            }
        }

        public DateTime? DateTimeLimite
        {
            get
            {
                if (string.IsNullOrEmpty(DateLimite)) return null;
                if (dateTimeLimite > new DateTime(2000, 1, 1))
                    return dateTimeLimite;
                dateTimeLimite = DateTime.ParseExact(DateLimite, "dd/MM/yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture);
                DateLimiteToolTip = dateTimeLimite.ToString("dddd dd MMMM yyyy, HH:mm");
                return dateTimeLimite;
            }
        }

        public string DateLimiteToolTip = string.Empty;

        [DataMember(Name = "erreurSae")]
        public string ErreurSae { get; set; }

        [DataMember(Name = "estConfidentiel")]
        public bool EstConfidentiel { get; set; }

        [DataMember(Name = "estSuiviObservateur")]
        public bool EstSuiviObservateur { get; set; }

        [DataMember(Name = "estSynchronise")]
        public bool EstSynchronise { get; set; }

        [DataMember(Name = "etapeEnCours")]
        public Avatar EtapeEnCours { get; set; }


        public string EtapeEnCoursLibelle => EtapeEnCours?.Tooltip ?? "Aucune étape";

        [DataMember(Name = "etapePrecedentes")]
        public List<Avatar> EtapePrecedentes { get; set; }

        [DataMember(Name = "etapesRealiseesParDelegations")]
        public int EtapesRealiseesParDelegations { get; set; }

        [DataMember(Name = "etapesSuivantes")]
        public List<Avatar> EtapesSuivantes { get; set; }

        [DataMember(Name = "etat")]
        public int Etat { get; set; }

        public string EtatLibelle => Helpers.Etat.ObtenirLibelle(this);

        [DataMember(Name = "historiques")]
        public List<Historique> Historiques { get; set; }

        [DataMember(Name = "identifiant")]
        public int Identifiant { get; set; }

        public int? IdRedacteur => Redacteur?.IdentifiantResponsable;
        public int? IdReferent => Referent?.IdentifiantResponsable;

        [DataMember(Name = "libelle")]
        public string Libelle { get; set; }

        [DataMember(Name = "libelleModele")]
        public string LibelleModele { get; set; }

        [DataMember(Name = "libelleNature")]
        public string LibelleNature { get; set; }

        public string LibelleRedacteur => Redacteur?.Tooltip;
        public string LibelleReferent => Referent?.Tooltip;

        [DataMember(Name = "libelleServiceEmetteur")]
        public string LibelleServiceEmetteur { get; set; }

        [DataMember(Name = "montantHtBordereau")]
        public string MontantHtBordereau { get; set; }

        [DataMember(Name = "nombreEmplacements")]
        public int NombreEmplacements { get; set; }

        [DataMember(Name = "nombreFichiersASigner")]
        public int NombreFichiersASigner { get; set; }

        [DataMember(Name = "nombreMessages")]
        public int NombreMessages { get; set; }

        [DataMember(Name = "nombrePiece")]
        public int NombrePiece
        {
            set => nombrePiece = value;
            get
            {
                if (nombrePiece >= 0) return nombrePiece;
                return 0;
            }
        }

        [DataMember(Name = "nombrePiecesJointes")]
        public int NombrePiecesJointes { get; set; }

        [DataMember(Name = "nombreSignataires")]
        public int NombreSignataires { get; set; }

        public bool PossedeDateLimite => !string.IsNullOrEmpty(DateLimite);

        [DataMember(Name = "possedeUneSignatureManuscrite")]
        public bool PossedeUneSignatureManuscrite { get; set; }

        [DataMember(Name = "possedeUnVisaIntermediaire")]
        public bool PossedeUnVisaIntermediaire { get; set; }

        [DataMember(Name = "redacteur")]
        public Avatar Redacteur { get; set; }

        [DataMember(Name = "referent")]
        public Avatar Referent { get; set; }


        public string Responsable
        {
            get
            {
                if (Redacteur.IdentifiantResponsable != Referent.IdentifiantResponsable) return "Non";
                return "Oui";
            }
        }

        public bool Selectionne { get; set; }

        [DataMember(Name = "statutSae")]
        public string StatutSae { get; set; }

        [DataMember(Name = "typeSignatureDossier")]
        public int TypeSignatureDossier { get; set; }


        public string UtilisateurPossedeDroitParDelegationLibelle
        {
            get
            {
                if (EtapeEnCours?.UtilisateurPossedeDroitParDelegation != true) return "Non";
                return "Oui";
            }
        }

        public Dossier()
        {
            EtapesSuivantes = new List<Avatar>();
            EtapePrecedentes = new List<Avatar>();
            Redacteur = new Avatar();
            Referent = new Avatar();
        }

        public Dossier Clone()
        {
            return JsonSerializer.Generic.Utf8.Deserialize<Dossier>(JsonSerializer.Generic.Utf8.Serialize(this));
        }

        public string DateLimiteDossier()
        {
            if (string.IsNullOrEmpty(DateLimite)) return string.Empty;
            var date = ParserEnConsiderantDateFrancaise(DateLimite);
            return
                $"Date limite : {date.Humanize(utcDate: false, culture: new CultureInfo("fr-FR"))} le {date:dddd dd MMMM yyyy, HH:mm}";
        }

        public DateTime DateLimiteDossierParse()
        {
            return ParserEnConsiderantDateFrancaise(DateLimite);
        }

        public string DateUtilisateur()
        {
            if (string.IsNullOrEmpty(DateCreation)) return string.Empty;
            var date = ParserEnConsiderantDateFrancaise(DateCreation);
            return $"Créé {date.Humanize(utcDate: false, culture: new CultureInfo("fr-FR"))} le {date:dddd dd MMMM yyyy, HH:mm}";
        }

        public bool EstProprietaire(long identifiantUtilisateur)
        {
            return identifiantUtilisateur == Referent.IdentifiantResponsable ||
                   identifiantUtilisateur == Redacteur.IdentifiantResponsable;
        }

        public List<Avatar> ObtenirEtapes()
        {
            var listeEtapes = new List<Avatar>(EtapePrecedentes) { EtapeEnCours };
            listeEtapes.AddRange(new List<Avatar>(EtapesSuivantes));
            return listeEtapes;
        }

        public string ObtenirMotifRefus()
        {
            if (string.IsNullOrEmpty(Commentaire)) return string.Empty;
            if (Etat != 14) return Commentaire;
            var infos = Commentaire;
            var separateur = infos.Split(@"||||"); //le séparateur qui permet de séparer le commentaire de la raison de refus

            if (infos.Contains(@"||||") && separateur.Length != 0) infos = separateur[1].Trim();
            return $"Motif : {infos}";
        }

        public DateTime ParserEnConsiderantDateFrancaise(string aDateAsString)
        {
            if (string.IsNullOrEmpty(DateCreation)) return new DateTime(2000, 1, 1);
            try
            {
                var dateTime = DateTime.ParseExact(aDateAsString, "dd/MM/yyyy HH:mm:ss",
                    CultureInfo.InvariantCulture);

                var tzi = TimeZoneInfo.FindSystemTimeZoneById("Europe/Paris");

                return TimeZoneInfo.ConvertTime(dateTime, tzi);
            }
            catch (Exception e)
            {
                Console.WriteLine($"Impossible de parser la date {aDateAsString} : {e}");
                return new DateTime(2000, 1, 1);
            }
        }
    }
}
