/*
 * Edits the ordered list of steps of a folder's circuit in place. The parent's ActeursCircuit list
 * is filled from a stored circuit template or from dialogs that pick internal actors, external
 * signers or favourites, and the user can reorder steps or remove them. After each change,
 * ActeursCircuitChanged is raised with that same list. Service and function steps get their user
 * count from the API through ActualisationServiceFonctionVide, which also sets the empty-step
 * warning on the creation page when one is given. When ModificationEnCours is set, no templates
 * are loaded, and a step cannot be moved past a step that is already done or waiting.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.Preparer.Modeles;
using MudBlazor;

namespace Module.Parapheur.Preparer.Composants
{
    using Modeles = Module.Parapheur.Modeles;

    /// <summary>
    /// Édition du circuit d'un dossier, écrite d'après ses appelants (Creer, ModifierCircuit) :
    /// les acteurs sont choisis par DialogActeurCircuit, les signataires externes par DialogActeurExterneEdition
    /// ou depuis les favoris (DialogActeurExterneFavorisListe) ; la liste passée en paramètre est modifiée en place.
    /// </summary>
    public partial class Circuits : ComponentBase
    {
        /// <summary>
        /// Every editing method mutates this list with Clear, Add, AddRange, Remove or a swap.
        /// ActeursCircuitChanged is then raised with the same instance, not with a copy.
        /// </summary>
        [Parameter] public List<Modeles.Circuit> ActeursCircuit { get; set; } = new();
        [Parameter] public EventCallback<List<Modeles.Circuit>> ActeursCircuitChanged { get; set; }
        [Parameter] public List<Modeles.Fichier> Fichiers { get; set; } = new();
        [Parameter] public EventCallback<List<Modeles.Fichier>> FichiersChanged { get; set; }
        [Parameter] public Modeles.Nature Nature { get; set; }
        [Parameter] public Modeles.Parapheur Parapheur { get; set; }
        [Parameter] public EventCallback<Modeles.Parapheur> ParapheurChanged { get; set; }
        [Parameter] public bool ModeAssistant { get; set; }
        /// <summary>
        /// When set, the component writes the page's empty service or function warning flag
        /// directly, both after counting users and after removing a step.
        /// </summary>
        [Parameter] public Creer PageCreer { get; set; }
        [Parameter] public EventCallback OnClickPlacerSignatures { get; set; }
        [Parameter] public List<Modeles.ActeurHorsCircuit> ActeursHorsCircuit { get; set; } = new();
        [Parameter] public EventCallback<List<Modeles.ActeurHorsCircuit>> ActeursHorsCircuitChanged { get; set; }
        /// <summary>Circuit d'un dossier déjà transmis : les étapes réalisées ou en cours restent en place.</summary>
        [Parameter] public bool ModificationEnCours { get; set; }
        [Parameter] public bool DesactiverViseur { get; set; }

        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject] private ClientApi.Preparer PreparerClient { get; set; }
        [Inject] private ClientApi.Circuit CircuitClient { get; set; }
        [Inject] private ClientApi.Services ServicesClient { get; set; }
        [Inject] private ClientApi.Fonction FonctionClient { get; set; }

        /// <summary>
        /// Templates offered for the emitting service and the nature. The list is empty when there
        /// is no nature or when ModificationEnCours is set.
        /// </summary>
        private List<Modeles.Circuit> modeles = new();
        /// <summary>
        /// After loading, this is the template recorded on Parapheur.Modele, else the entry with
        /// identifiant -1, else null.
        /// </summary>
        private Modeles.Circuit modeleSelectionne;
        /// <summary>
        /// Set to true after a counting pass and reset by InitialiserCircuit.
        /// </summary>
        private bool verificationFaite;

        protected override async Task OnInitializedAsync()
        {
            // The parent may pass null, and every later method reads ActeursCircuit without a null
            // check.
            ActeursCircuit ??= new List<Modeles.Circuit>();
            await ChargerModeles(Nature);
            // Counts users of the initial steps without a snackbar, so an empty service in an
            // existing circuit only raises the page flag.
            await ActualisationServiceFonctionVide(ActeursCircuit, false);
        }

        /// <summary>Vide le circuit (changement de nature) ; sans réinitialisation, garde les acteurs et oublie le modèle choisi.</summary>
        public void InitialiserCircuit(bool reinitialiser = true)
        {
            // The chosen template is forgotten even when reinitialiser is false.
            modeleSelectionne = null;
            verificationFaite = false;
            // In modification mode the steps are never cleared.
            if (reinitialiser && !ModificationEnCours)
            {
                ActeursCircuit?.Clear();
                ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
            }
        }

        /// <summary>Étape de service ou de fonction sans aucun utilisateur.</summary>
        private static bool EstEtapeVide(Modeles.Circuit acteur) =>
            acteur.Destinataire is Modeles.Circuit.CategorieDestinataire.Service or Modeles.Circuit.CategorieDestinataire.Fonction && acteur.NombreUtilisateurs == 0;

        /// <summary>Compte les utilisateurs des services et fonctions du circuit ; prévient si l'un n'en a aucun.</summary>
        public async Task ActualisationServiceFonctionVide(List<Modeles.Circuit> acteurs, bool afficherAvertissement)
        {
            // The nature to count against is Nature, else the folder's first nature, else 0. For
            // example, a null Nature with Natures [7, 9] gives 7.
            int identifiantNature = Nature?.Identifiant ?? Parapheur?.Natures?.FirstOrDefault()?.Identifiant ?? 0;
            // A null list is treated as empty. Counts are awaited one step at a time, and each one
            // overwrites NombreUtilisateurs on the shared step object.
            foreach (Modeles.Circuit acteur in acteurs ?? new List<Modeles.Circuit>())
            {
                if (acteur.Destinataire == Modeles.Circuit.CategorieDestinataire.Service)
                {
                    // The step type is sent as its integer value, so the count is asked for that
                    // kind of step.
                    acteur.NombreUtilisateurs = await ServicesClient.ObtenirNombreUtilisateurs(acteur.Identifiant, identifiantNature, (int)acteur.Type);
                }
                else if (acteur.Destinataire == Modeles.Circuit.CategorieDestinataire.Fonction)
                {
                    acteur.NombreUtilisateurs = await FonctionClient.ObtenirNombreUtilisateurs(acteur.Identifiant, identifiantNature, (int)acteur.Type);
                }
            }

            verificationFaite = true;
            // Only the steps passed in decide the snackbar, so adding steps warns only when one of
            // the new steps is empty.
            bool etapeVide = (acteurs ?? new List<Modeles.Circuit>()).Any(EstEtapeVide);
            if (PageCreer != null)
            {
                // L'avertissement de la page vaut pour tout le circuit, pas seulement pour les étapes comptées ici.
                PageCreer.AvertissementFonctionServiceSansActeur = ActeursCircuit.Any(EstEtapeVide);
            }

            if (etapeVide && afficherAvertissement)
            {
                Snackbar.Add(Resources.AvertissementModificationCircuitPreparer, Severity.Warning);
            }

            // Re-renders so the updated counts are shown.
            StateHasChanged();
        }

        /// <summary>Le circuit tel que l'utilisateur l'a composé (les signataires externes vides en sont retirés).</summary>
        public List<Modeles.Circuit> ObtenirActeursCircuitModifie()
        {
            // A step is kept unless it is an external-actor step whose signers are all empty. An
            // external step with no signer at all is dropped too, because Any over an empty list
            // is false.
            return ActeursCircuit
                .Where(a => a.Destinataire != Modeles.Circuit.CategorieDestinataire.ActeurExterne || a.WebSignataires.Any(w => !w.EstVide()))
                .ToList();
        }

        /// <summary>Charge les modèles de circuit du service émetteur pour la nature (celle en cours si aucune n'est donnée).</summary>
        public async Task ChargerModeles(Modeles.Nature nature)
        {
            nature ??= Nature;
            // Uses the emitting service chosen on the folder, else the logged-in user's service.
            long identifiantService = Parapheur?.Emetteur?.ServiceSelectionne?.Identifiant ?? AuthentificationState.Value.Authentification.Service.Identifiant;
            // With no nature, or in modification mode, the list is empty, so no template can
            // replace the running circuit.
            modeles = nature == null || ModificationEnCours
                ? new List<Modeles.Circuit>()
                : await PreparerClient.ObtenirModeles(identifiantService, nature.Identifiant, AuthentificationState.Value.Authentification.Organisation.Identifiant);
            // The fallback entry with identifiant -1 is the choice that ChoisirModele records
            // without loading any steps.
            modeleSelectionne = modeles.FirstOrDefault(m => m.Identifiant == Parapheur?.Modele?.Identifiant) ?? modeles.FirstOrDefault(m => m.Identifiant == -1);
            StateHasChanged();
        }

        private async Task ChoisirModele(Modeles.Circuit modele)
        {
            // The selection is kept even when loading the template later fails.
            modeleSelectionne = modele;
            if (modele == null)
            {
                return;
            }

            if (Parapheur != null)
            {
                // The choice is recorded on the folder before loading, including -1.
                Parapheur.Modele = new Modeles.Element { Identifiant = modele.Identifiant, Libelle = modele.Libelle };
            }

            // Choosing -1 leaves the current steps untouched.
            if (modele.Identifiant == -1)
            {
                return;
            }

            Modeles.Parapheur parapheurModele = await CircuitClient.ObtenirModeleCircuit(modele.Identifiant);
            if (parapheurModele == null)
            {
                Snackbar.Add(Resources.CircuitChargementModeleErreur, Severity.Error);
                return;
            }

            // Template steps replace the whole circuit. Counting runs before the notification, so
            // the parent receives steps with NombreUtilisateurs filled in, and a snackbar warns
            // about any empty one.
            ActeursCircuit.Clear();
            ActeursCircuit.AddRange(parapheurModele.Circuits);
            await ActualisationServiceFonctionVide(ActeursCircuit, true);
            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        private async Task AjouterActeurs(Modeles.Circuit.TypeEtape typeEtape)
        {
            var authentification = AuthentificationState.Value.Authentification;
            // The referent is the folder's emitter when its identifiant is positive, otherwise the
            // logged-in user. For example, an emitter with identifiant 0, or no emitter, gives the
            // user's own identifiant.
            int identifiantReferent = Parapheur?.Emetteur?.Identifiant > 0 ? Parapheur.Emetteur.Identifiant : (int)authentification.Utilisateur.Identifiant;
            DialogParameters parametres = new()
            {
                { nameof(DialogActeurCircuit.ActeursCircuit), ActeursCircuit.Where(a => a.Type == typeEtape).ToList() },
                { nameof(DialogActeurCircuit.NatureSelectionne), Nature ?? Parapheur?.Natures?.FirstOrDefault() },
                { nameof(DialogActeurCircuit.IdentifiantRedacteur), (int)authentification.Utilisateur.Identifiant },
                { nameof(DialogActeurCircuit.NomUtilisateurRedacteur), authentification.Utilisateur.ToString() },
                { nameof(DialogActeurCircuit.IdentifiantReferant), identifiantReferent },
                { nameof(DialogActeurCircuit.NomUtilisateurReferant), string.IsNullOrEmpty(Parapheur?.Emetteur?.Libelle) ? authentification.Utilisateur.ToString() : Parapheur.Emetteur.Libelle },
                { nameof(DialogActeurCircuit.TypeEtape), typeEtape }
            };
            DialogOptions options = new() { MaxWidth = MaxWidth.Large, FullWidth = true, BackdropClick = false };
            string titre = typeEtape == Modeles.Circuit.TypeEtape.Visa ? Resources.CircuitDefinirViseurs : Resources.CircuitDefinirSignataires;
            DialogResult resultat = await DialogService.Show<DialogActeurCircuit>(titre, parametres, options).Result;
            // A cancel, a result of another type or an empty list changes nothing.
            if (resultat.Canceled || resultat.Data is not List<Modeles.Circuit> acteurs || !acteurs.Any())
            {
                return;
            }

            // Returned steps are appended at the end. Only these new steps are then counted, with
            // a warning if one of them is empty.
            ActeursCircuit.AddRange(acteurs);
            await ActualisationServiceFonctionVide(acteurs, true);
            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        private async Task AjouterActeurExterne()
        {
            // A fresh empty signer is edited. A null result means the dialog was cancelled or
            // returned something else.
            Modeles.EtapeActeurExterne acteurExterne = await EditerActeurExterne(new Modeles.EtapeActeurExterne());
            if (acteurExterne == null)
            {
                return;
            }

            ActeursCircuit.Add(NouvelleEtapeExterne(acteurExterne));
            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        private async Task ModifierActeurExterne(Modeles.Circuit etape)
        {
            // Only the first signer of the step is edited.
            Modeles.EtapeActeurExterne acteurExterne = etape.WebSignataires.FirstOrDefault();
            if (acteurExterne == null)
            {
                return;
            }

            // The returned signer is not used here, and the list is notified even after a cancel.
            await EditerActeurExterne(acteurExterne);
            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        /// <summary>Ouvre l'édition d'un signataire externe ; l'ajoute aux favoris s'il y est coché.</summary>
        private async Task<Modeles.EtapeActeurExterne> EditerActeurExterne(Modeles.EtapeActeurExterne acteurExterne)
        {
            DialogParameters parametres = new()
            {
                { nameof(DialogActeurExterneEdition.ActeurExterne), acteurExterne },
                { nameof(DialogActeurExterneEdition.EstSignatureAvancee), false }
            };
            DialogOptions options = new() { MaxWidth = MaxWidth.Small, FullWidth = true, BackdropClick = false };
            DialogResult resultat = await DialogService.Show<DialogActeurExterneEdition>(Resources.SignataireExterne, parametres, options).Result;
            if (resultat.Canceled || resultat.Data is not DialogActeurExterneEditionResultat edition)
            {
                return null;
            }

            // If saving the favourite fails, an error is shown but the signer is still returned,
            // so the caller adds the step anyway.
            if (edition.ActeurExterne.IsFavori && !await PreparerClient.AjouterActeurExterneFavori(edition.ActeurExterne))
            {
                Snackbar.Add(Resources.ErreurValidationActeurExterne, Severity.Error);
            }

            return edition.ActeurExterne;
        }

        private async Task ImporterFavoris()
        {
            DialogParameters parametres = new()
            {
                { nameof(DialogActeurExterneFavorisListe.ActeursExternesDuDossier), ActeursCircuit.SelectMany(a => a.WebSignataires).ToList() }
            };
            DialogOptions options = new() { MaxWidth = MaxWidth.Medium, FullWidth = true, BackdropClick = false };
            DialogResult resultat = await DialogService.Show<DialogActeurExterneFavorisListe>(Resources.ActeurExterneAfficherFavoris, parametres, options).Result;
            if (resultat.Canceled || resultat.Data is not List<Modeles.EtapeActeurExterne> favoris)
            {
                return;
            }

            // Only favourites flagged Selectionne become steps. Each one becomes a separate
            // signature step, appended in list order.
            foreach (Modeles.EtapeActeurExterne favori in favoris.Where(f => f.Selectionne))
            {
                ActeursCircuit.Add(NouvelleEtapeExterne(favori));
            }

            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        private static Modeles.Circuit NouvelleEtapeExterne(Modeles.EtapeActeurExterne acteurExterne)
        {
            // An external signer always forms a signature step with a single signer. The label
            // joins first name and last name, and with an empty first name the leading space is
            // trimmed away.
            return new Modeles.Circuit
            {
                Destinataire = Modeles.Circuit.CategorieDestinataire.ActeurExterne,
                Type = Modeles.Circuit.TypeEtape.Signature,
                Libelle = $"{acteurExterne.Prenom} {acteurExterne.Nom}".Trim(),
                ActeursExterne = new List<Modeles.EtapeActeurExterne> { acteurExterne }
            };
        }

        private async Task SupprimerEtape(Modeles.Circuit etape)
        {
            // Remove drops the first element equal to etape and does nothing if none is found.
            ActeursCircuit.Remove(etape);
            if (PageCreer != null)
            {
                // This is the same test as EstEtapeVide, recomputed on the remaining steps, so
                // removing the last empty step clears the page warning.
                PageCreer.AvertissementFonctionServiceSansActeur = ActeursCircuit.Any(a => a.Destinataire is Modeles.Circuit.CategorieDestinataire.Service or Modeles.Circuit.CategorieDestinataire.Fonction && a.NombreUtilisateurs == 0);
            }

            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        private async Task Deplacer(int position, int sens)
        {
            // sens is an offset. For example, position 2 with sens -1 swaps the step with index 1.
            int cible = position + sens;
            // Nothing moves when the target is out of range or is a locked step.
            if (cible < 0 || cible >= ActeursCircuit.Count || EstVerrouillee(ActeursCircuit[cible]))
            {
                return;
            }

            (ActeursCircuit[position], ActeursCircuit[cible]) = (ActeursCircuit[cible], ActeursCircuit[position]);
            await ActeursCircuitChanged.InvokeAsync(ActeursCircuit);
        }

        /// <summary>
        /// This is the same guard as Deplacer applies with sens -1.
        /// </summary>
        private bool PeutMonter(int position) => position > 0 && !EstVerrouillee(ActeursCircuit[position - 1]);

        /// <summary>En modification d'un circuit lancé, une étape réalisée ou en attente ne bouge plus.</summary>
        private bool EstVerrouillee(Modeles.Circuit etape)
        {
            // The dates are strings, and any non-empty value counts as set.
            return ModificationEnCours && (!string.IsNullOrEmpty(etape.DateRealisation) || !string.IsNullOrEmpty(etape.DateEnAttente));
        }

        private static string LibelleDestinataire(Modeles.Circuit etape)
        {
            // Anything other than a service or a function, including an external actor, is
            // labelled as a user.
            return etape.Destinataire switch
            {
                Modeles.Circuit.CategorieDestinataire.Service => Resources.Service,
                Modeles.Circuit.CategorieDestinataire.Fonction => Resources.Fonction,
                _ => Resources.Utilisateur
            };
        }
    }
}
