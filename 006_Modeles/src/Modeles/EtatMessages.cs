/*
 * Turns a folder's integer state (Dossier.Etat, cast to EtatMessage) and a few flags into display
 * data for the MudBlazor interface: colour, severity, SVG icon markup, French label and tooltip.
 * Colour, icon and label share one refinement for Envoye, AccuseReceptionRecu, Refuse and related
 * states: the child message nature string picks a Nack or Ack outcome, tested in that order, and
 * the attachment-duplicate flag changes Nack outcomes. ObtenirSeveriteHistorique is derived from
 * ObtenirCouleurHistorique, ObtenirTooltip falls back to ObtenirLibelle, and the comma-joined list
 * helpers are built from ObtenirLibelle too. All members are static; the only shared state is the
 * read-only error list.
 */
using MudBlazor;
using System;
using System.Linq;
using System.Collections.Generic;
using Module.Core.Modeles;

namespace Module.Helios.Modeles
{

    /// <summary>
    /// Méthodes utilitaires pour <see cref="EtatMessage"/>
    /// </summary>
    public class EtatMessages
    {
        /// <summary>
        /// Obtient la couleur correspondant à la gravité de l'état du document
        /// </summary>
        public static MudBlazor.Color ObtenirCouleur(Dossier dossier)
        {

            // Etat is an int, so each case casts the enum value; an unmatched value, or a matched
            // case that reaches break, ends at Color.Default.
            switch (dossier.Etat)
            {
                case (int)EtatMessage.AckPesV2:
                    return MudBlazor.Color.Success;
                case (int)EtatMessage.NackPesV2:
                    // DoublonsPJ turns a negative acknowledgement into Warning instead of Error,
                    // the same rule the Nack branch below applies.
                    if (dossier.DoublonsPJ)
                    {
                        return MudBlazor.Color.Warning;
                    }
                    
                    return MudBlazor.Color.Error;
                // Traite gets a colour only for a received document; an outgoing Traite breaks out
                // to Default.
                case (int)EtatMessage.Traite:
                    if (dossier.IsReception)
                    {
                        return MudBlazor.Color.Success;
                    }
                    break;
                case (int)EtatMessage.Erreur:
                    return MudBlazor.Color.Dark;
                case (int)EtatMessage.Annule:
                    return MudBlazor.Color.Error;
                // These three states share one rule driven by the child nature, using
                // case-sensitive Contains with Nack tested first. Example: "FluxHeliosAckEnvoye"
                // holds "Ack" but not "Nack", so the result is Success. An empty child nature
                // gives Success unless Nature equals Resources.PESV2, in which case the result is
                // Default.
                case (int)EtatMessage.Envoye:
                case (int)EtatMessage.AccuseReceptionRecu:
                case (int)EtatMessage.Refuse:
                    if (dossier.NatureMessageEnfant.Contains("Nack"))
                    {
                        if (dossier.DoublonsPJ)
                        {
                            return MudBlazor.Color.Warning;
                        }
                        
                        return MudBlazor.Color.Error;
                    }
                    else if (dossier.NatureMessageEnfant.Contains("Ack"))
                    {
                        return MudBlazor.Color.Success;
                    }
                    else if (string.IsNullOrEmpty(dossier.NatureMessageEnfant) && dossier.Nature != Resources.PESV2)
                    {
                        return MudBlazor.Color.Success;
                    }

                    break;
            }

            return MudBlazor.Color.Default;
        }

        /// <summary>
        /// Obtient la couleur correspondant à la gravité de l'état de l'historique du document
        /// </summary>
        public static MudBlazor.Color ObtenirCouleurHistorique(Historique historique, List<Historique> historiques)
        {
            // This check applies to the whole list: once any entry is AccuseReceptionRecu and no
            // entry is Erreur, every entry is Success, whatever its own state.
            if (historiques.Any(h => h.EtatMessage == (int)EtatMessage.AccuseReceptionRecu) && !historiques.Any(h => h.EtatMessage == (int)EtatMessage.Erreur))
            {
                return MudBlazor.Color.Success;
            }
            int idEtatHis = historique.EtatMessage;
            // IndexOf compares by reference because Historique does not override Equals, so
            // historique must be an instance taken from historiques. If it is not in the list, the
            // index is -1 and every entry counts as later in the next test.
            int iHis = historiques.IndexOf(historique);

            // A later Enregistre entry makes this one Success. Example: in [Traite, Enregistre,
            // Envoye], the Traite entry at index 0 sees the Enregistre after it and is Success.
            if (historiques.Where(h => historiques.IndexOf(h) > iHis).Any(h => h.EtatMessage == (int)EtatMessage.Enregistre))
            {
                return MudBlazor.Color.Success;
            }
            if (idEtatHis == (int)EtatMessage.Enregistre)
            {
                return MudBlazor.Color.Success;
            }
            // This test comes after the Enregistre tests, so an error state followed later by
            // Enregistre is still Success.
            if (etatMessagesErreur.Contains((EtatMessage)idEtatHis))
            {
                return MudBlazor.Color.Error;
            }
            // For the remaining non-error entries, the result is Default when the previous entry
            // is not Enregistre and Warning otherwise; index 0 or -1 also gives Warning. In the
            // example above, Envoye at index 2 follows Enregistre and gets Warning.
            if (iHis > 0 && historiques[iHis - 1].EtatMessage != (int)EtatMessage.Enregistre)
            {
                return MudBlazor.Color.Default;

            }
            else
            {
                return MudBlazor.Color.Warning;
            }
        }

        /// <summary>
        /// Obtient la sévérité correspondant à la gravité de l'état de l'historique du document
        /// </summary>
        public static MudBlazor.Severity ObtenirSeveriteHistorique(Historique historique, List<Historique> historiques)
        {
            // Success, Warning and Error map one to one. Default, the only other colour
            // ObtenirCouleurHistorique returns, becomes Severity.Normal.
            switch (ObtenirCouleurHistorique(historique, historiques))
            {
                case Color.Success:
                    return Severity.Success;
                case Color.Warning:
                    return Severity.Warning;
                case Color.Error:
                    return Severity.Error;
                default:
                    return Severity.Normal;
            }
        }

        /// <summary>
        /// Obtient l'icône correspondant à l'état du document
        /// </summary>
        public static string ObtenirIcone(int etat, bool anomaliesPJ, bool isReception, string natureMessageEnfant = "")
        {
            // Returns inner SVG markup for the caller to wrap. The "" default lets the Contains
            // tests run when no child nature is passed. Several states share identical strings,
            // for example EnvoiEnCours and the Envoye fallback.
            switch (etat)
            {
                case (int)EtatMessage.Enregistre:
                    return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M9 16.2L4.8 12l-1.4 1.4L9 19 21 7l-1.4-1.4L9 16.2z""/>";
                case (int)EtatMessage.Traite:
                    if (isReception)
                    {
                        return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M14 2H6c-1.1 0-1.99.9-1.99 2L4 20c0 1.1.89 2 1.99 2H18c1.1 0 2-.9 2-2V8l-6-6zm2 16H8v-2h8v2zm0-4H8v-2h8v2zm-3-5V3.5L18.5 9H13z""/>";
                    }
                    else
                    {
                        return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z""/>";
                    }
                // Here the icon depends on the state alone, while ObtenirLibelle also consults the
                // child nature for this state.
                case (int)EtatMessage.AccuseReceptionRetire:
                    return @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z""/>";
                // Nack is tested before Ack, so a child nature holding both substrings gets the
                // Nack icon. With neither substring, the fallback is the same string EnvoiEnCours
                // returns.
                case (int)EtatMessage.Envoye:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return IconeNack(anomaliesPJ);
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z""/>";
                    }

                    return @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><polygon points=""6,6 6,8 14.59,8 5,17.59 6.41,19 16,9.41 16,18 18,18 18,6""/></g>";
                case (int)EtatMessage.EnvoiEnCours:
                    return @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><polygon points=""6,6 6,8 14.59,8 5,17.59 6.41,19 16,9.41 16,18 18,18 18,6""/></g>";
                case (int)EtatMessage.AnomalieRecu:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M4.01 6.03l7.51 3.22-7.52-1 .01-2.22m7.5 8.72L4 17.97v-2.22l7.51-1M2.01 3L2 10l15 2-15 2 .01 7L23 12 2.01 3z""/>";
                // This is the same markup IconeNack returns when anomaliesPJ is true.
                case (int)EtatMessage.Erreur:
                    return @"<path d=""M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z""/>";
                // This markup is identical to the one returned by the Ack branches of Envoye,
                // AccuseReceptionRecu and Refuse.
                case (int)EtatMessage.AckPesV2:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z""/>";
                case (int)EtatMessage.NackPesV2:
                    return IconeNack(anomaliesPJ);
                // Uses the same Nack/Ack pattern as Envoye, with its own fallback markup when the
                // child nature holds neither substring.
                case (int)EtatMessage.AccuseReceptionRecu:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return IconeNack(anomaliesPJ);
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z""/>";
                    }

                    return @"<g><rect fill=""none"" height=""24"" width=""24""/></g><g><g><polygon points=""20.13,5.41 18.72,4 9.53,13.19 5.28,8.95 3.87,10.36 9.53,16.02""/><rect height=""2"" width=""14"" x=""5"" y=""18""/></g></g>";
                case (int)EtatMessage.Annule:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z""/>";
                // Uses the same Nack/Ack pattern again, with a fallback markup specific to Refuse.
                case (int)EtatMessage.Refuse:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return IconeNack(anomaliesPJ);
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z""/>";
                    }

                    return @"<g><rect fill=""none"" height=""24"" width=""24"" x=""0""/></g><g><g><g><path d=""M3,8.41l9,9l7-7V15h2V7h-8v2h4.59L12,14.59L4.41,7L3,8.41z""/></g></g></g>";
                default:
                    return @"<path d=""M0 0h24v24H0V0z"" fill=""none""/><path d=""M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z""/>";
            }
        }

        /// <summary>
        /// Shared by every Nack outcome: true selects the markup also used for Erreur, and false
        /// selects the other one.
        /// </summary>
        private static string IconeNack(bool anomaliesPJ)
        {
            if (anomaliesPJ)
            {
                return @"<path d=""M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-2h2v2zm0-4h-2V7h2v6z""/>";
            }
            else
            {
                return @"<rect fill=""none"" height=""24"" width=""24""/><path d=""M6.83,4H20c1.11,0,2,0.89,2,2v12c0,0.34-0.08,0.66-0.23,0.94L20,17.17V12h-5.17l-4-4H20V6H8.83 L6.83,4z M20.49,23.31L17.17,20H4c-1.11,0-2-0.89-2-2L2.01,6c0-0.34,0.08-0.66,0.23-0.93L0.69,3.51L2.1,2.1l19.8,19.8L20.49,23.31z M4,6.83V8h1.17L4,6.83z M15.17,18l-6-6H4v6H15.17z"" enable-background=""new""/>";
            }

        }


        /// <summary>
        /// Obtient le libellé associé à l'état du document
        /// </summary>
        public static string ObtenirLibelle(Dossier dossier)
        {
            // These are the same four states whose colour and icon consult the
            // attachment-duplicate flag. For these states the label is replaced whenever
            // DoublonsPJ is set, whether or not the child nature says Nack.
            List<int> idEtatOutrePJ = new List<int>()
            {
                (int)EtatMessage.NackPesV2,
                (int)EtatMessage.Refuse,
                (int)EtatMessage.Envoye,
                (int)EtatMessage.AccuseReceptionRecu,

            };

            if (dossier.DoublonsPJ && idEtatOutrePJ.Contains(dossier.Etat))
            {
                return Resources.LibelleDoublons;
            }

            // An int outside the enum's named values still casts and reaches the default case,
            // giving "Inconnu".
            return EtatMessages.ObtenirLibelle((EtatMessage)dossier.Etat, dossier.IsReception, dossier.NatureMessageEnfant);
        }
        /// <summary>
        /// Obtient le libellé associé à l'état du document
        /// </summary>
        public static string ObtenirLibelle(EtatMessage etat, bool isReception = false, string natureMessageEnfant = "")
        {
            // For Envoye, AccuseReceptionRecu and AccuseReceptionRetire, the child nature
            // overrides the base label, with Nack tested first. Example: Envoye with
            // "FluxHeliosAckEnvoye" gives "Acquittement positif", and with "" gives "Transmis".
            switch (etat)
            {
                case EtatMessage.Recu:
                    return "Reçu";
                // isReception picks between the two Traite labels;
                // OtenirLibellesEtatsEnCoursDeTransmission passes its isAutresFlux flag into this
                // parameter.
                case EtatMessage.Traite:
                    if (isReception)
                    {
                        return "Traité";
                    }
                    else
                    {
                        return "En attente de transmission";
                    }
                case EtatMessage.Envoye:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return "Anomalies métier";
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return "Acquittement positif";
                    }

                    return "Transmis";
                case EtatMessage.AccuseReceptionRecu:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return "Anomalies métier";
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return "Acquittement positif";
                    }

                    return "AR reçu";
                case EtatMessage.AccuseReceptionRetire:
                    if (natureMessageEnfant.Contains("Nack"))
                    {
                        return "Anomalies métier";
                    }
                    else if (natureMessageEnfant.Contains("Ack"))
                    {
                        return "Acquittement positif";
                    }

                    return Resources.AccuseReceptionRetire;
                // AnomalieRecu shares the "AR reçu" text with AccuseReceptionRecu, so a label does
                // not identify a single state.
                case EtatMessage.AnomalieRecu:
                    return "AR reçu";
                case EtatMessage.AnomalieRetire:
                    return "AR retiré";
                case EtatMessage.Annule:
                    return "Annulé";
                case EtatMessage.Erreur:
                    return "Erreur technique";
                case EtatMessage.ErreurRetire:
                    return "Erreur retiré";
                case EtatMessage.EnvoiEnCours:
                    return "En cours de transmission";
                case EtatMessage.EnAttenteDeSignature:
                    return "En attente de signature";
                case EtatMessage.Refuse:
                    return "Refusé";
                case EtatMessage.EnAttenteEnvoi:
                    return "En attente d'envoi";
                case EtatMessage.EnPreparation:
                    return "En préparation";
                case EtatMessage.EnCoursDeCreation:
                    return "En cours de création";
                case EtatMessage.EnCoursEnregistrement:
                    return "En cours d'enregistrement";
                case EtatMessage.NackPesV2:
                    return "Anomalies métier";
                case EtatMessage.AckPesV2:
                    return "Acquittement positif";
                default:
                    return "Inconnu";
            }
        }

        public static Module.Core.Modeles.IdLibelle ObtenirIdLibelle(EtatMessage etat, bool isReception = false)
        {
            // Relies on the empty child nature default, so Envoye gives "Transmis" and
            // AccuseReceptionRecu gives "AR reçu" here.
            return new Module.Core.Modeles.IdLibelle((int)etat, EtatMessages.ObtenirLibelle(etat, isReception));
        }

        /// <summary>
        ///  Méthode devant être mise à jour à chaque ajout d'état
        /// </summary>
        public static string OtenirLibellesEtatsEnCoursDeTransmission(bool isAutresFlux)
        {
            // Example: isAutresFlux true gives "Traité,Transmis,En cours de transmission", and
            // false gives "En attente de transmission,Transmis,En cours de transmission"; no space
            // follows the commas.
            List<string> libellesEtats = new()
            {
                EtatMessages.ObtenirLibelle(EtatMessage.Traite, isAutresFlux),
                EtatMessages.ObtenirLibelle(EtatMessage.Envoye, false),
                EtatMessages.ObtenirLibelle(EtatMessage.EnvoiEnCours, false)

            };
            return string.Join(",", libellesEtats);

        }
        /// <summary>
        ///  Méthode devant être mise à jour à chaque ajout d'état
        /// </summary>
        public static string OtenirLibellesEtatsAccusesReceptionRecus()
        {
            // With no child nature, the first label is "AR reçu" and the last two are
            // "Acquittement positif" and "Anomalies métier"; the second comes from
            // Resources.AccuseReceptionRetire.
            List<string> libellesEtats = new()
            {
                EtatMessages.ObtenirLibelle(EtatMessage.AccuseReceptionRecu, false),
                EtatMessages.ObtenirLibelle(EtatMessage.AccuseReceptionRetire, false),
                EtatMessages.ObtenirLibelle(EtatMessage.AckPesV2, false),
                EtatMessages.ObtenirLibelle(EtatMessage.NackPesV2, false)
            };
            return string.Join(",", libellesEtats);
        }

        public static string ObtenirTooltip(Dossier dossier)
        {
            // Mixes enum values with the raw codes 200 and 203. Membership decides whether the
            // sending history is described before any other fallback.
            List<int> etatsDossiersEnvoyes = new()
            {
                200,
                (int)EtatMessage.AckPesV2,
                (int)EtatMessage.NackPesV2,
                203,
                (int)EtatMessage.AccuseReceptionRecu,
                (int)EtatMessage.Refuse,
                (int)EtatMessage.Envoye,
            };

            if (etatsDossiersEnvoyes.Contains(dossier.Etat))
            {
                string ar = string.Empty;
                // Without a sent date nothing is built, even if an acknowledgement date exists,
                // and the method falls through to the comment or label.
                if (dossier.HistoriqueDateEnvoye != null)
                {
                    // ToString without a culture uses the current culture, so the day and month
                    // names follow the thread culture.
                    ar = string.Format(Resources.EnvoyeLe, dossier.HistoriqueDateEnvoye.Value.ToString("dddd dd MMMM yyyy, HH:mm:ss"));

                    if (dossier.HistoriqueDateAccuseReception != null)
                    {
                        // With no acquittement nature, the receipt date line is added. A nature
                        // containing "nack" in any letter case adds Resources.Nack and the
                        // acquittement comment; any other nature adds Resources.Ack.
                        if (string.IsNullOrEmpty(dossier.AcquittementNature))
                        {
                            ar += "\n" + string.Format(Resources.AccuseReceptionRecuLe, dossier.HistoriqueDateAccuseReception.Value.ToString("dddd dd MMMM yyyy, HH:mm:ss"));
                        }
                        else if (dossier.AcquittementNature.ToLower().Contains("nack"))
                        {
                            ar += "\n" + Resources.Nack + " : " + dossier.AcquittementCommentaire;
                        }
                        else
                        {
                            ar += "\n" + Resources.Ack;
                        }
                    }
                }

                if (!string.IsNullOrEmpty(ar))
                {
                    return ar;
                }
            }

            // The fallback order is Commentaire prefixed with "Motif : ", then the state label,
            // which already handles DoublonsPJ.
            if (!string.IsNullOrEmpty(dossier.Commentaire))
            {
                return "Motif : " + dossier.Commentaire;
            }
            return ObtenirLibelle(dossier);
        }

        /// <summary>
        /// Error states used by ObtenirCouleurHistorique, which checks this list only after its
        /// Enregistre rules.
        /// </summary>
        private static readonly List<EtatMessage> etatMessagesErreur = [
            EtatMessage.Refuse,
                EtatMessage.Erreur,
                EtatMessage.ErreurRetire,
                EtatMessage.NackPesV2];

        /// <summary>
        ///  Méthode UNIQUEMENT UTILISEE EN TEST
        /// </summary>
        public static List<string> ObtenirLibellesEtats()
        {
            // A hard-coded list of twenty-one labels following the order of the ObtenirLibelle
            // switch, including both Traite variants and "AR reçu" twice. It is not derived from
            // that method, so it has to be kept in line by hand.
            return new List<string>()
            {
                "Reçu",
                "Traité",
                "En attente de transmission",
                "Transmis",
                "AR reçu",
                "Accusé de réception retiré",
                "AR reçu",
                "AR retiré",
                "Annulé",
                "Erreur technique",
                "Erreur retiré",
                "En cours de transmission",
                "En attente de signature",
                "Refusé",
                "En attente d'envoi",
                "En préparation",
                "En cours de création",
                "En cours d'enregistrement",
                "Anomalies métier",
                "Acquittement positif",
                "Inconnu"
            };
        }
    }
}
