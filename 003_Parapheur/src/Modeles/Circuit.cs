/*
 * Models one step of a signing circuit: whom it is addressed to, whether it is a visa or a
 * signature, its dates, and any external actors. ObtenirActionEtape derives the step's status from
 * the step's own Etat and date strings, together with the state of the Parapheur passed in.
 * EstRealise and ObtenirCouleur both build on that status, so any change to its rules changes
 * both. Equals compares the identifier, the step type and the external actor emails, position by
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Permissions;
using System.Xml.Serialization;
using MudBlazor;
using Newtonsoft.Json;

namespace Module.Parapheur.Modeles
{
    [Serializable]
    public class Circuit : IEquatable<Circuit>
    {
        [Serializable]
        public enum CategorieDestinataire
        {
            Utilisateur,
            /// <summary>
            /// Individu is an alias with the same value, 0, as Utilisateur, so Service continues at
            /// 1. Turning the value 0 into text may yield either name.
            /// </summary>
            Individu = Utilisateur,
            Service,
            Fonction,
            Hierarchie,
            ActeurExterne,
            SignatureCachet,
            EmplacementLibre,
            Redacteur,
            Referent
        }

        public enum TypeAction
        {
            AFaire,
            Realise,
            Refuse,
            Attente,
            Information,
            Annule,
            Erreur
        }

        [Serializable]
        public enum TypeEtape
        {
            Visa,
            Signature
        }

        public bool Assistant { get; set; }

        [XmlIgnore]
        public string ChaineDescription { get; set; }

        [XmlIgnore] public long Code { get; set; }
        public string DateEnAttente { get; set; }
        public string DateRealisation { get; set; }
        public bool Delegation { get; set; }
        public CategorieDestinataire Destinataire { get; set; }
        public bool EstVisaIntermediaire { get; set; }
        public bool Etat { get; set; }
        public int Identifiant { get; set; }
        public int IdentifiantUtilisateurEmetteur { get; set; }
        public string Information { get; set; }

        public string Libelle { get; set; }
        [XmlIgnore] public string LibelleParent { get; set; }
        public bool NePasCalculerCircuitHierarchique { get; set; }
        public int Niveau { get; set; }
        public string ProviderSignatureActeurExterne { get; set; }

        public bool Responsable { get; set; }
        public TypeEtape Type { get; set; }
        public string TypeOrdreSignatureActeurExterne { get; set; }
        public string TypeSignatureActeurExterne { get; set; }
        public bool ActiverConsentementActeurExterne { get; set; }
        public int Utilisateur { get; set; }
        public string UtilisateurLibelle { get; set; }
        public int NombreUtilisateurs { get; set; }

        [XmlIgnore]
        public List<EtapeActeurExterne> WebSignataires =>
            ActeursExterne.Where(ae => ae.EstObservateur == false).ToList();

        [XmlIgnore] public List<EtapeActeurExterne> Observateurs =>
            ActeursExterne.Where(ae => ae.EstObservateur == true).ToList();

        [JsonIgnore] public bool IsDisabled { get; set; }
        public List<EtapeActeurExterne> ActeursExterne { get; set; } = new();

        public Circuit()
        {
            Code = -1;
            Identifiant = -1;
        }

        /// <summary>
        /// Actors are matched by index, so the same emails in a different order make two steps
        /// unequal. Code, dates and Destinataire play no part in the comparison.
        /// </summary>
        public bool Equals(Circuit autre)
        {
            if (autre == null) return false;
            if (autre.Identifiant != Identifiant) return false;
            if (autre.Type != Type) return false;
            if (ActeursExterne?.Count != autre.ActeursExterne?.Count) return false;
            if (ActeursExterne.Where((t, i) => autre.ActeursExterne[i].Email != t.Email).Any()) return false;
            return true;
        }

        /// <summary>
        /// A step counts as finished for any end status: done, refused, cancelled or in error.
        /// AFaire, Attente and Information are not finished.
        /// </summary>
        public bool EstRealise(Parapheur parapheur)
        {
            var action = ObtenirActionEtape(parapheur);
            if (action == TypeAction.Realise) return true;
            if (action == TypeAction.Refuse) return true;
            if (action == TypeAction.Annule) return true;
            return action == TypeAction.Erreur;
        }

        /// <summary>
        /// The order of the checks matters: a non-empty Information wins over everything. After
        /// that, Realise needs both Etat true and a DateRealisation. Example: Etat true,
        /// DateRealisation empty and DateEnAttente set skips every !Etat test, fails the AFaire
        /// test, and ends as Information.
        /// </summary>
        public TypeAction ObtenirActionEtape(Parapheur parapheur)
        {
            if (!string.IsNullOrEmpty(Information)) return TypeAction.Information;

            if (!string.IsNullOrEmpty(DateRealisation) && Etat) return TypeAction.Realise;

            // The parapheur-level checks apply only while this step's own Etat is false, so a step
            // that has Etat true never gets Refuse, Erreur, Annule or Attente.
            if (!Etat && parapheur.Etat == 14) return TypeAction.Refuse;
            if (!Etat && parapheur.Etat == 9) return TypeAction.Erreur;
            // Parapheur state 14 with Etat false has already returned above. This test therefore
            // only adds Refuse for state 100 when both dates are set.
            if (!Etat && !string.IsNullOrEmpty(DateEnAttente) && !string.IsNullOrEmpty(DateRealisation) &&
                parapheur.Etat is 14 or 100) return TypeAction.Refuse;
            if (!Etat && !string.IsNullOrEmpty(DateEnAttente) && parapheur.Etat == 8) return TypeAction.Annule;

            if (!Etat && !string.IsNullOrEmpty(DateEnAttente) && parapheur.Etat != 14) return TypeAction.Attente;

            // Only a step with neither date set is still to do.
            if (string.IsNullOrEmpty(DateEnAttente) && string.IsNullOrEmpty(DateRealisation)) return TypeAction.AFaire;


            return TypeAction.Information;
        }

        public Color ObtenirCouleur(Parapheur parapheur)
        {
            var action = ObtenirActionEtape(parapheur);

            // Refuse, Annule and Erreur share the error colour, so the colour alone cannot tell
            // them apart.
            return action switch
            {
                TypeAction.AFaire => Color.Dark,
                TypeAction.Realise => Color.Success,
                TypeAction.Refuse => Color.Error,
                TypeAction.Attente => Color.Warning,
                TypeAction.Information => Color.Info,
                TypeAction.Annule => Color.Error,
                TypeAction.Erreur => Color.Error,
                _ => Color.Info
            };
        }

        public override string ToString()
        {
            // Emails are listed only for external-actor steps. For other categories the summary
            // ends after the identifier.
            var emails = Destinataire == CategorieDestinataire.ActeurExterne
                ? string.Join(", ", ActeursExterne.Select(ae => ae.Email))
                : "";
            var acteursExternes = Destinataire == CategorieDestinataire.ActeurExterne ? "Acteurs externes : " + emails : "";

            return $"Etape #{Code} de type {Type} à destinatation de {Destinataire} #{Identifiant}. {acteursExternes}";
        }
    }
}
