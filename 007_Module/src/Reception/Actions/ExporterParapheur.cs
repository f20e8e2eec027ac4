/*
 * Exports the selected received invoice folders to the Parapheur, using one of two paths depending
 * on how many folders are selected. With exactly one folder, it exports the folder without asking
 * the user, runs the virtual printer processing on the new Parapheur folder, finds that folder in
 * a search, and opens the Parapheur preparation dialog. With any other count, the ExportParapheur
 * dialog supplies the nature, service and model, and each folder is exported in turn. The
 * chargement flag is set during the single-folder path and shows a loading overlay, which is
 * rendered ahead of the base button.
 */
using Authentification.Store;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Module.Facture.Reception.Dialogs;
using Partage.Composants;
using Partage.Composants.Helpers;
using Fluxor;
using Module.Facture.ClientApi;
using Module.Facture.Modeles;

namespace Module.Facture.Reception.Actions
{
    public class ExporterParapheur : BoutonAction<Dossier>
    {
        [Inject] private NavigationManager Navigation { get; set; } = default!;
        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = default!;
        [Inject] private Export ClientExport { get; set; } = default!;
        [Inject] private Parapheur.ClientApi.Recherche ClientRechercheParapheur { get; set; } = default!;
        [Inject] private Parapheur.ClientApi.Natures ClientNatures { get; set; } = default!;
        [Inject] private Parapheur.ClientApi.Dossier ClientDossier { get; set; } = default!;
        [Inject] private ISnackbar Snackbar { get; set; } = default!;
        [Inject] private IDialogService DialogService { get; set; } = default!;
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;
    
        /// <summary>
        /// identifiant référent pour l'export parapheur
        /// </summary>
        [Parameter] public int IdentifiantReferent { get; set; }
    
        /// <summary>
        /// Bound to the overlay's Visible attribute, so the loading overlay is shown only while
        /// this is true.
        /// </summary>
        private bool chargement;

        /// <summary>
        /// Kept in a field because OuvrirPreparerParapheur reads it to cancel the creation. A value
        /// of 0 marks a failed export.
        /// </summary>
        private int identifiantDossierParapheur;
        /// <summary>
        /// Every export call in this class passes this same destination state.
        /// </summary>
        private int etatDestination = 119;

        public override async Task<bool> Executer()
        {
            // Only a count of exactly 1 skips the dialog. With zero folders selected the dialog
            // still opens, the loop does nothing, and the method returns true after the refresh.
            if (DossiersSelectionnes.Count == 1)
            {
                return await ExporterVersPreparerParapheur();
            }
            
            // Le dialogue n'a pas de paramètre IdentifiantReferent (il prend la nature, le service et le modèle de l'utilisateur).
            var parameters = new DialogParameters();
    
            var dialog = await DialogService.Show<ExportParapheur>(Resources.ExporterParapheurTitre, parameters).Result;
    
            if (dialog.Canceled)
            {
                return false;
            }
    
            // If the dialog closes with data of any other type, nothing is exported and the list
            // is not refreshed.
            if (dialog.Data is not RetourExportParapheur retour)
            {
                return false;
            }

            foreach (var dossier in DossiersSelectionnes)
            {
                // Each folder is exported on its own. A failure only adds an error snackbar with
                // the returned message, and the loop moves on to the next folder.
                var export = await ClientExport.ExporterVersParapheur(dossier.Identifiant, retour.Nature, retour.Service, retour.Modele, etatDestination, true);
    
                if (export.Error)
                {
                    Snackbar.Add(string.Format(Resources.ExporterParapheurErreur, dossier.Nom, export.Message), MudBlazor.Severity.Error);
                }
                else
                {
                    Snackbar.Add(string.Format(Resources.ExporterParapheurSucces, dossier.Nom), MudBlazor.Severity.Success);
                }
            }
    
            // The list is refreshed once after all exports, whether or not some of them failed.
            await ActualiserDossiers();
    
            return true;
        }

        private async Task<bool> ExporterVersPreparerParapheur()
        {
            Parapheur.Modeles.Dossier? dossierParapheur;
            try
            {
                chargement = true;
                var natures = await ClientNatures.ObtenirNatures();
                // Uses the first nature the client returns, the service of the logged-in user, -1
                // as the model, and false as the last flag, where the dialog path passes true.
                var export = await ClientExport.ExporterVersParapheur(DossiersSelectionnes.First().Identifiant, natures.First().Identifiant, (int)AuthentificationState.Value.Authentification.Service!.Identifiant, -1, etatDestination, false);
                // A null result or a null payload both become 0, so either one goes to the error
                // branch below.
                identifiantDossierParapheur = export?.Payload ?? 0;
                if (identifiantDossierParapheur == 0 )
                {
                    Snackbar.Add(string.Format(Resources.ExporterParapheurErreur, DossiersSelectionnes.First().Nom, export?.Message), MudBlazor.Severity.Error);
                    return false;
                }

                if (!await ClientDossier.TraitementImprimanteVirtuelle(identifiantDossierParapheur))
                {
                    Snackbar.Add(string.Format(Resources.ExporterParapheurErreur, DossiersSelectionnes.First().Nom), MudBlazor.Severity.Error);
                    return false;
                }

                // The new folder must appear in this search of 15. If it is not found there, an
                // error is shown even though the export succeeded.
                var dossiers = await ClientRechercheParapheur.RechercherDossiers(15);
                dossierParapheur = dossiers.Find(d => d.Identifiant == identifiantDossierParapheur);

                if (dossierParapheur == null)
                {
                    Snackbar.Add(string.Format(Resources.ExporterParapheurErreur, DossiersSelectionnes.First().Nom), MudBlazor.Severity.Error);
                    return false;
                }
            }
            finally
            {
                // Runs on every exit, including the early returns and exceptions, so the overlay
                // is always hidden and the component re-rendered.
                chargement = false;
                StateHasChanged();
            }

            // The success message uses the Parapheur folder's label, not the invoice folder's
            // name.
            Snackbar.Add(string.Format(Resources.ExporterParapheurSucces, dossierParapheur.Libelle), MudBlazor.Severity.Success);

            // Cancelling the preparation dialog has already cancelled the Parapheur folder. The
            // invoice is then set to state 112, and the method still returns true.
            if (!await OuvrirPreparerParapheur(dossierParapheur))
            {
                await ClientExport.ChangerEtatFacture(DossiersSelectionnes.First().Identifiant, 112);
            }

            return true;
        }

        public async Task<bool> OuvrirPreparerParapheur(Parapheur.Modeles.Dossier dossier)
        {
            // A null folder counts as success, so the caller does not change the invoice state.
            if (dossier == null) return true;

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.ExtraLarge,
                BackdropClick = false,
            };

            var parameters = new DialogParameters
            {
                { "FullScreen", false },
                { "Dossiers", new List<Parapheur.Modeles.Dossier> {dossier} },
                { "DossierCourant", dossier }
            };
        
            // Backdrop clicks are disabled, so the dialog closes only through its own actions. It
            // receives a one-element list whose single item is also the current folder.
            var dialog = await DialogService.Show<Parapheur.Preparer.DialogCreer>(dossier.Libelle, parameters, options).Result;

            if (dialog.Canceled)
            {
                // Cancels using the stored field rather than dossier.Identifiant, so this method
                // depends on an earlier export having set that field.
                await ClientDossier.AnnulerCreationDossier(identifiantDossierParapheur);
                return false;
            }

            return true;
        }

        protected override void OnInitialized()
        {
            Libelle = Resources.ExporterParapheur;
            Icone = Parapheur.Resources.IconParapheurGris;
            Color = Color.Default;
            
            base.OnInitialized();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudOverlay>(0);
            builder.AddAttribute(1, "DarkBackground", true);
            builder.AddAttribute(2, "AutoClose", false);
            builder.AddAttribute(3, "Visible", chargement);
            // Keeps chargement in step if the overlay changes its own visibility.
            builder.AddAttribute(4, "VisibleChanged", EventCallback.Factory.Create<bool>(this, valeur => chargement = valeur));
            builder.AddAttribute(5, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Chargement>(6);
                contenu.AddAttribute(7, "Texte", "Export en cours...");
                contenu.AddAttribute(8, "CssColorText", "#FFFFFF");
                contenu.CloseComponent();
            }));
            builder.CloseComponent();

            base.BuildRenderTree(builder);
        }
    }
}
