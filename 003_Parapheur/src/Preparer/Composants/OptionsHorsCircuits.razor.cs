/*
 * Code-behind for the Parapheur component that manages the out-of-circuit actors, the users told
 * about the workflow outside the signing circuit. ActeursHorsCircuit is the displayed list, and
 * Parapheur.UtilisateursAInformer holds the matching entries; the two are kept in step by user
 * identifier. Initialisation rebuilds the displayed list from the Parapheur entries. The dialog
 * appends selected users and then rebuilds the Parapheur entries from the whole list. Toggling an
 * option and removing an actor update both lists.
 */
namespace Module.Parapheur.Preparer.Composants;
using Fluxor;
using global::Authentification.Store;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System.Net.Http;

public partial class OptionsHorsCircuits : ComponentBase
{
    /// <summary>
    /// A single instance shared by every dialog opening, so the small-screen settings applied later
    /// stay in place for the rest of the component's life.
    /// </summary>
    private readonly DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium , FullWidth = true, BackdropClick = false };


    [Inject] private Partage.Helpers.Avatar Avatar              { get; set; }
    [Inject] private Utilisateurs   ClientUtilisateurs   { get; set; }
    [Inject] private IConfiguration Configuration        { get; set; }
    [Inject] private IState<AuthentificationState>  AuthentificationState  { get; set; }
    [Inject] private ISnackbar      Snackbar             { get; set; }
    [Inject] private HttpClient     HttpClient           { get; set; }
    [Inject] private IDialogService DialogService        { get; set; }
    [Parameter] public List<ActeurHorsCircuit> ActeursHorsCircuit { get; set; } = new List<ActeurHorsCircuit>();
    [Parameter] public EventCallback<List<ActeurHorsCircuit>> ActeursHorsCircuitChanged { get; set; }
    [Inject] private ResourcesHelper    ResourcesHelper      { get; set; }
    public List<Utilisateur> Utilisateurs { get; set; } = new List<Utilisateur>();
    public bool Chargement { get; set; }
    
    [Parameter] public bool                                    ModeAssistant   { get; set; }
    [Parameter] public Module.Parapheur.Modeles.Parapheur      Parapheur       { get; set; }
    [Parameter] public EventCallback<Module.Parapheur.Modeles.Parapheur> ParapheurChanged { get; set; }

    /// <summary>
    /// Ouvre le dialogue d'ajout d'acteur hors circuit pour ajouter un ou plusieurs acteurs à la liste
    /// </summary>
    public async Task OpenDialogActeurHorsCircuit()
    {
        var idOrganisation        = this.AuthentificationState.Value.Authentification.Organisation.Identifiant;
        // Passed to the dialog without awaiting, so the dialog gets the pending load rather than a
        // finished list.
        var taskChargerUtilisateurs = this.ClientUtilisateurs.ChargerUtilisateursOrganisation(idOrganisation);

        // Users already in the list are excluded by identifier, which keeps the dialog from adding
        // the same actor twice.
        var dialogParameters = new DialogParameters
            {
                {
                    "UtilisateursExclus", this.ActeursHorsCircuit
                                              .Select(a => a.Utilisateur.Identifiant)
                                              .ToList()
                },
                { "SelectionMultiple", true },
                { "TaskChargerUtilisateurs", taskChargerUtilisateurs }
            };

        
        if (Ui.IsSmallerThanMd())
        {
            this.dialogOptions.MaxWidth   = MaxWidth.ExtraSmall;
            this.dialogOptions.FullScreen = true;
        }
        var dialog = await this.DialogService.Show<DialogListeUtilisateurs>(Resources.PreparerPopUpTitleActeurHorsCircuit,
                                                           dialogParameters,
                                                           this.dialogOptions).Result;
        if (dialog.Canceled) return;

        // Anything other than a HashSet<Utilisateur> in the result adds nobody.
        if (dialog.Data is not HashSet<Utilisateur> utilisateurs) return;

        this.ActeursHorsCircuit.AddRange(utilisateurs.Select(u => new ActeurHorsCircuit()
            {
                Utilisateur = u
            })
           .ToList());

        List<ActeurHorsCircuitParapheur> acteursObservateurs = new List<ActeurHorsCircuitParapheur>();
        // Covers every actor, not just the new ones. Each one costs an awaited rights request, one
        // after another. With 2 existing actors and 1 added, that is 3 requests and 3 new entries.
        foreach (var acteur in this.ActeursHorsCircuit)
        { 
            var possedeDroitSuivi = await this.PossedeDroitSuivi(this.AuthentificationState.Value.Authentification.Organisation.Identifiant, acteur.Utilisateur.Identifiant);
            acteur.PossedeDroitSuivi = possedeDroitSuivi;
            acteursObservateurs.Add(new ActeurHorsCircuitParapheur()
            {
                AccesSuivi = acteur.AccesSuivi,
                MailDebutTraitement = acteur.MailDebutTraitement,
                MailFinTraitement = acteur.MailFinTraitement,
                UtilisateurId = acteur.Utilisateur.Identifiant
            });
        }

        // Replaces the Parapheur list, so per-user options come from the displayed actors,
        // including the defaults on the ones just added.
        this.Parapheur.UtilisateursAInformer = acteursObservateurs;

        StateHasChanged();
    }

    /// <summary>
    /// Applies one option, named by type, to both lists. "debut" sets the start-of-processing mail,
    /// "fin" the end-of-processing mail and "suivi" follow-up access. Any other type changes
    /// nothing but still notifies the parent. First throws if the identifier is missing from either
    /// list.
    /// </summary>
    private  Task ActualiserOptionObservateur(ActeurHorsCircuit acteur, string type, bool valeur)
    {
        switch (type)
        {
            case "debut":
                this.ActeursHorsCircuit.First(a => a.Utilisateur.Identifiant == acteur.Utilisateur.Identifiant).MailDebutTraitement = valeur;
                this.Parapheur.UtilisateursAInformer.First(a => a.UtilisateurId == acteur.Utilisateur.Identifiant).MailDebutTraitement = valeur;
                break;
            case "fin":
                this.ActeursHorsCircuit.First(a => a.Utilisateur.Identifiant == acteur.Utilisateur.Identifiant).MailFinTraitement = valeur;
                this.Parapheur.UtilisateursAInformer.First(a => a.UtilisateurId == acteur.Utilisateur.Identifiant).MailFinTraitement = valeur;
                 break;
            case "suivi":
                this.ActeursHorsCircuit.First(a => a.Utilisateur.Identifiant == acteur.Utilisateur.Identifiant).AccesSuivi = valeur;
                this.Parapheur.UtilisateursAInformer.First(a => a.UtilisateurId == acteur.Utilisateur.Identifiant).AccesSuivi = valeur;
                break;
        }
        return this.ParapheurChanged.InvokeAsync();
    }

    protected override async Task OnInitializedAsync()
    {
        Chargement = true;
        // Clears the list received as a parameter before it is rebuilt from the Parapheur entries.
        this.ActeursHorsCircuit.Clear();
        var idOrganisation = this.AuthentificationState.Value.Authentification.Organisation.Identifiant;

        // The organisation's users are loaded only while the list is still empty.
        if (!this.Utilisateurs.Any())
        {
            this.Utilisateurs = await this.ClientUtilisateurs.ChargerUtilisateursOrganisation(idOrganisation);
        }

        foreach (var item in this.Parapheur.UtilisateursAInformer)
        {
            // Skips a Parapheur entry whose user is already an actor, so duplicate entries give
            // only one actor.
            if (!this.ActeursHorsCircuit.Any(a => a.Utilisateur.Identifiant == item.UtilisateurId))
            {
                // The rights request runs before the user is matched, even when no match follows.
                var possedeDroitParapheur = await this.PossedeDroitSuivi(idOrganisation, item.UtilisateurId);
                // A user missing from the organisation list adds no actor. Its entry still stays
                // in UtilisateursAInformer.
                this.ActeursHorsCircuit.AddRange(Utilisateurs.Where(u => u.Identifiant == item.UtilisateurId).Select(u => new ActeurHorsCircuit
                {
                    Utilisateur         = u,
                    AccesSuivi          = item.AccesSuivi,
                    MailDebutTraitement = item.MailDebutTraitement,
                    MailFinTraitement   = item.MailFinTraitement,
                    PossedeDroitSuivi = possedeDroitParapheur,
                }));
            }
        }

        Chargement = false;
        StateHasChanged();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Supprime l'acteur de la liste des acteurs hors circuit
    /// </summary>
    private void SupprimerUnActeurHorsCircuit(ActeurHorsCircuit acteurHorsCircuit)
    {
        // Removes the actor by reference, while the Parapheur entries below are removed by
        // identifier, every match included.
        this.ActeursHorsCircuit.Remove(acteurHorsCircuit);
        this.Parapheur.UtilisateursAInformer.RemoveAll(uai => uai.UtilisateurId == acteurHorsCircuit.Utilisateur.Identifiant);
        StateHasChanged();
    }

    /// <summary>
    /// Asks the user client whether this user has follow-up rights in the organisation. Callers
    /// store the result in PossedeDroitSuivi.
    /// </summary>
    private async Task<bool> PossedeDroitSuivi(int idOrg, int idUtilisateur)
    {
        return await this.ClientUtilisateurs.ObtenirDroitsUtilisateur(idOrg: idOrg, idUtilisateur: idUtilisateur);
    }
}
