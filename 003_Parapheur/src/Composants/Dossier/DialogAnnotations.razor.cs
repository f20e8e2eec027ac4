/*
 * A MudBlazor dialog in which the current user writes or edits an annotation on a parapheur and
 * picks who receives it. On initialization it builds the candidate recipients from either the
 * supplied circuit actors or the parapheur's own circuits, depending on its state. It drops
 * entries with external actors, appends delegates, adds the creator or the current user, and
 * caches one avatar URL per entry. Each text change updates the message and a flag that, with the
 * private-annotation recipient rule, disables validation. Submit builds a new Annotation from the
 * dialog fields and closes the dialog with it as the result, while Cancel closes without one.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static Module.Parapheur.Modeles.Circuit;
using static Module.Parapheur.Modeles.RecepteurAnnotation;

namespace Module.Parapheur.Composants.Dossier
{
    public partial class DialogAnnotations
    {
        [Parameter] public List<Modeles.Circuit> ActeursCircuit { get; set; } = new();

        [Parameter] public Module.Parapheur.Modeles.Annotation? Annotation { get; set; }

        [Inject] private Partage.Helpers.Avatar Avatar { get; set; }

        [Inject] private ClientApi.Circuit CircuitClient { get; set; }

        [Inject] private ClientApi.Delegation DelegationClient { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; }

        // Pour gérer l'avatar spécifique des délégations
        private List<(Modeles.Circuit circuit, string avatar)> AvatarParCircuit { get; } = new();

        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject] private IConfiguration Configuration { get; set; }

        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        [Parameter] public Modeles.Parapheur Parapheur { get; set; }

        [Inject] private ISnackbar Snackbar { get; set; }

        /// <summary>
        /// Text longer than this keeps validation disabled and turns the length indicator to the
        /// error colour.
        /// </summary>
        private const int LongueurMax = 2000;

        /// <summary>
        /// True when the message is empty or too long, so it starts true and validation stays
        /// disabled until valid text is entered.
        /// </summary>
        private bool verificationText = true;

        #region member

        /// <summary>
        /// Holds an Annotation.TypeAnnotation member as an int; DisableValider and Submit compare
        /// it with Privée cast to int.
        /// </summary>
        private int typeAnnotation;

        private string message = string.Empty;

        /// <summary>
        /// Filled once in OnInitializedAsync and used both for selection and for the avatar cache.
        /// </summary>
        private List<Modeles.Circuit> destinataires;

        private bool emailAlert = false;

        /// <summary>
        /// Null means nothing has been selected, which Submit treats differently from an explicit
        /// selection.
        /// </summary>
        private IEnumerable<Modeles.Circuit> selectedDestinataires;

        #endregion

        #region public

        private void Cancel()
        {
            MudDialog.Cancel();
        }

        #endregion

        #region private

        /// <summary>
        /// Pour obtenir le type de reception d'un message en fonction de la categorie du destinataire
        /// </summary>
        private static TypeRecepteur CategorieDestinataireToTypeRecepteur(CategorieDestinataire categorieDestinataire)
        {
            // Any category not listed here falls through to Utilisateur.
            switch (categorieDestinataire)
            {
                case CategorieDestinataire.Utilisateur:
                    return TypeRecepteur.Utilisateur;
                case CategorieDestinataire.Service:
                    return TypeRecepteur.Service;
                case CategorieDestinataire.Fonction:
                    return TypeRecepteur.Fonction;
            }

            return TypeRecepteur.Utilisateur;
        }

        /// <summary>
        /// Pour desactiver la validation
        /// </summary>
        private bool DisableValider()
        {
            // A private annotation needs at least one selected recipient before it can be
            // validated.
            if (typeAnnotation == (int)Module.Parapheur.Modeles.Annotation.TypeAnnotation.Privée)
            {
                if (selectedDestinataires == null || !selectedDestinataires.Any())
                {
                    return true;
                }
            }

            // Empty or over-length text also disables validation, whatever the annotation type.
            if (verificationText)
            {
                return true;
            }

            return false;
        }

        private async Task<List<Modeles.Circuit>> GetAssistant()
        {
            var result = new List<Modeles.Circuit>();
            // Loads delegations for the current organisation, the label of the parapheur's first
            // nature, the current user and this parapheur; First() throws if Natures is empty.
            foreach (var d in await DelegationClient.ChargerDelegationsCircuit(AuthentificationState.Value.Authentification.Organisation.Identifiant, this.Parapheur.Natures.First().Libelle, AuthentificationState.Value.Authentification.Utilisateur.Identifiant, "true", this.Parapheur.Identifiant))
            {
                // Each delegate becomes a user entry typed with the current step's type, so
                // ObtenirAvatar can later match it on identifiant and type.
                Modeles.Circuit circuit = new Modeles.Circuit()
                {
                    Identifiant = d.Delegue,
                    Libelle = d.NomDelegue,
                    Destinataire = Modeles.Circuit.CategorieDestinataire.Utilisateur,
                    Type = this.Parapheur.EtapeEnCours.Type
                };

                result.Add(circuit);
            }

            return result;
        }

        private string ObtenirAvatar(Modeles.Circuit circuit)
        {
            // Matches on both Identifiant and Type, so an entry with a known identifiant but a
            // different type gets an empty avatar.
            if (AvatarParCircuit.Any(a => circuit.Identifiant == a.circuit.Identifiant && circuit.Type == a.circuit.Type) == false)
            {
                return string.Empty;
            }

            return AvatarParCircuit.FirstOrDefault(a => circuit.Identifiant == a.circuit.Identifiant && circuit.Type == a.circuit.Type).avatar;
        }

        /// <summary>
        /// Validation du message
        /// </summary>
        private void Submit()
        {
            // An empty message is refused with an error and the dialog stays open.
            if (string.IsNullOrEmpty(message))
            {
                Snackbar.Add(Resources.ErreurTexteAjoutMessage, Severity.Error);
                return;
            }

            var utilisateur = AuthentificationState.Value.Authentification.Utilisateur;

            var recepteurAnnotation = new List<RecepteurAnnotation>();
            // Selected circuit entries become recipients, with their category mapped to a
            // reception type.
            if (selectedDestinataires != null)
            {
                recepteurAnnotation.AddRange(selectedDestinataires.Select(destinataire => new RecepteurAnnotation
                {
                    Identifiant = destinataire.Identifiant,
                    Libelle = destinataire.Libelle,
                    TypeDestinataire = CategorieDestinataireToTypeRecepteur(destinataire.Destinataire)
                }));
            }
            else
            {
                // With no selection at all, only a private annotation is refused; other types go
                // through with an empty recipient list.
                if (typeAnnotation == (int)Module.Parapheur.Modeles.Annotation.TypeAnnotation.Privée)
                {
                    Snackbar.Add(Resources.ErreurDestinatairesVidesMessagePrive, Severity.Error);
                    return;
                }
            }

            // Code keeps the edited annotation's code when it is positive and is otherwise -1, so
            // a new annotation gets -1. Date is local time formatted with milliseconds.
            var annotation = new Module.Parapheur.Modeles.Annotation
            {
                Destinataire = Module.Parapheur.Modeles.Annotation.DestinataireAnnotation.Utilisateur,
                AlerteMail = emailAlert,
                Type = (Module.Parapheur.Modeles.Annotation.TypeAnnotation)typeAnnotation,
                Texte = message,
                Code = Annotation?.Code > 0 ? Annotation.Code : -1,
                Date = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff"),
                RecepteursAnnotations = recepteurAnnotation,
                RedacteurIdentifiant = (int)utilisateur.Identifiant,
                RedacteurLibelle = $"{utilisateur.Prenom} {utilisateur.Nom}",
                Visible = true
            };

            // The caller receives the built annotation through the dialog result.
            MudDialog.Close(DialogResult.Ok(annotation));
        }

        private void VerificationTexteMessage(string value)
        {
            message = value;

            // The flag marks empty text as invalid; for example, 2001 characters also set it
            // through the length check below.
            verificationText = string.IsNullOrEmpty(message);

            if (message.Length > LongueurMax)
            {
                verificationText = true;
            }
        }

        #endregion

        #region surcharge

        /// <summary>
        /// Surcharge initialisation
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            // In states 0, 15 and 97 the dialog uses the ActeursCircuit parameter (an empty list
            // if null), otherwise the parapheur's circuits. Both are copied into a new list, so
            // the filtering below leaves the source lists untouched.
            var etatsAvecActeursExternes = new List<int>() { 0, 15, 97 };

            destinataires = etatsAvecActeursExternes.Contains(Parapheur.Etat) ? new List<Modeles.Circuit>(ActeursCircuit ?? new()) : new List<Modeles.Circuit>(Parapheur.Circuits);

            // Entries that have any external actor are removed.
            destinataires = destinataires.Where(d => !d.ActeursExterne.Any()).ToList();

            // Delegates are appended after filtering, so they are never removed by it.
            destinataires.AddRange(await GetAssistant());

            // The creator is added when it has a positive identifiant and is not listed yet. Only
            // when that does not happen is the current user added if absent.
            if (Parapheur.Createur.Identifiant > 0 && destinataires.All(d => d.Identifiant != Parapheur.Createur.Identifiant))
            {
                destinataires.Add(new Modeles.Circuit
                {
                    Identifiant = Parapheur.Createur.Identifiant,
                    Libelle = Parapheur.Createur.Libelle,
                    Destinataire = CategorieDestinataire.Utilisateur,
                });
            }
            else if (destinataires.All(d => d.Identifiant != AuthentificationState.Value.Authentification.Utilisateur.Identifiant))
            {
                var utilisateur = AuthentificationState.Value.Authentification.Utilisateur;
                destinataires.Add(new Modeles.Circuit
                {
                    Identifiant = (int)utilisateur.Identifiant,
                    Libelle = utilisateur.Prenom + " " + utilisateur.Nom,
                    Destinataire = CategorieDestinataire.Utilisateur,
                });
            }

            // Avatars are computed once for the final list, which is what ObtenirAvatar looks up.
            destinataires.ForEach(c => { AvatarParCircuit.Add((c, Avatar.ObtenirUrlViaParam(CircuitClient.ObtenirParamUrlAvatar(c)))); });

            if (Annotation != null)
            {
                typeAnnotation = (int)Annotation.Type;
                // Preselects entries whose identifiant appears among the annotation's recipients;
                // the query is lazy and is evaluated each time it is enumerated.
                selectedDestinataires = destinataires.Where(d => Annotation.RecepteursAnnotations.Select(r => r.Identifiant).Contains(d.Identifiant));
                // Passing the existing text through the checker sets both the message and the
                // validation flag.
                VerificationTexteMessage(Annotation.Texte);
            }

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Surcharge de paramétrage
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            // Without a parapheur the base method is skipped.
            if (Parapheur == null)
            {
                return;
            }

            await base.OnParametersSetAsync();
        }

        private Color CouleurLongueur()
        {
            // An empty message shows the default colour rather than an error.
            if (string.IsNullOrEmpty(message))
            {
                return Color.Default;
            }

            // Only text over the limit turns the indicator red.
            if (message?.Length > LongueurMax)
            {
                return Color.Error;
            }

            return Color.Default;
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // On first render only, JavaScript labels the dialog by its id and title and sets
                // its accessibility role.
                await JsRuntime.InvokeVoidAsync("setDialogAriaLabel", MudDialog.Id.ToString(), $"Dialog {MudDialog.Title}");
                await JsRuntime.InvokeVoidAsync("setAccessibilityRole");
            }

            await base.OnAfterRenderAsync(firstRender);
        }

        #endregion
    }
}
