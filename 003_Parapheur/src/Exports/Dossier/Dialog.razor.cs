/*
 * Options dialog for exporting dossiers: the user chooses whether to include annexes, the
 * circulation sheet and, when a dossier has passed a signature step, the signature report. Valider
 * sends the selection and these flags to DossierExportService. On success the browser does a full
 * load of the URL the server returned, and the dialog closes. Submit and the render tree share
 * ExportEnCours, and every failure path clears it and re-renders so that Valider is enabled again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Helpers.Extensions;
using System.Net.Http;
using static Partage.Composants.PartageResources;

namespace Module.Parapheur.Exports.Dossier
{
    public class Dialog : ComponentBase
    {
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private ILogger<DossierExportService> Logger { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private NavigationManager NavigationManager { get; set; }
        [Inject] private DossierExportService ExportService { get; set; }
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        public bool InclureAnnexes { get; set; }
        public bool InclureFicheCirculation { get; set; }
        public bool InclureRapportSignatures { get; set; }
        /// <summary>
        /// Set at the start of Submit and cleared when it ends or fails. It drives the Disabled
        /// attribute of Valider and the hidden attribute of the progress paragraph.
        /// </summary>
        public bool ExportEnCours { get; set; }

        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        [Parameter] public List<Modeles.Dossier> DossiersSelectionnes { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Options", new DialogOptions { MaxWidth = MaxWidth.Small });
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(3);
                titre.AddAttribute(4, "MudDialog", MudDialog);
                titre.AddAttribute(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(7);
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
                {
                    // Each checkbox uses eight sequence numbers, sequence to sequence+7. The
                    // starts 9, 18 and 26 therefore take 9 to 16, 18 to 25 and 26 to 33, and the
                    // next item starts at 34. A new checkbox needs eight free numbers before the
                    // next fixed one.
                    AjouterCaseACocher(grille, 9, Resources.InclureAnnexesCheckboxLabel, InclureAnnexes, valeur => InclureAnnexes = valeur);
                    AjouterCaseACocher(grille, 18, Resources.InclureFicheCircuCheckboxLabel, InclureFicheCirculation, valeur => InclureFicheCirculation = valeur);

                    // The signature report option appears only when at least one selected dossier
                    // has a previous step whose TypeEtape equals Signature. With no such dossier,
                    // InclureRapportSignatures keeps its value and is still passed to the service.
                    if (DossiersSelectionnes.Any(d => d.EtapePrecedentes.Any(e => e.TypeEtape == (int)Modeles.Circuit.TypeEtape.Signature)))
                    {
                        AjouterCaseACocher(grille, 26, Resources.InclureRapportSignatures, InclureRapportSignatures, valeur => InclureRapportSignatures = valeur);
                    }

                    grille.OpenComponent<MudItem>(34);
                    grille.AddAttribute(35, "sm", 12);
                    grille.AddAttribute(36, "Class", "text-center");
                    grille.AddAttribute(37, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenElement(38, "p");
                        // hidden is bound to the negation, so the paragraph is visible only while
                        // ExportEnCours is true.
                        item.AddAttribute(39, "hidden", !ExportEnCours);
                        item.AddContent(40, Resources.ExportEnCours);
                        item.CloseElement();
                    }));
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(41, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(42);
                actions.AddAttribute(43, "Variant", Variant.Filled);
                actions.AddAttribute(44, "Libelle", Valider);
                actions.AddAttribute(45, "Type", IconBouton.TypeBouton.Submit);
                actions.AddAttribute(46, "Disabled", ExportEnCours);
                actions.AddAttribute(47, "OnClick", EventCallback.Factory.Create(this, Submit));
                actions.CloseComponent();

                actions.OpenComponent<IconBouton>(49);
                actions.AddAttribute(50, "Libelle", Annuler);
                actions.AddAttribute(51, "Icon", Icons.Material.Filled.Close);
                actions.AddAttribute(52, "Type", IconBouton.TypeBouton.Button);
                actions.AddAttribute(53, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Renders one full-width grid item holding a bool checkbox. Value is passed one way, and
        /// ValueChanged calls modifier, which writes the chosen field. Because the callback targets
        /// this component, the component re-renders afterwards and the checkbox receives the new
        /// value.
        /// </summary>
        private void AjouterCaseACocher(RenderTreeBuilder builder, int sequence, string libelle, bool valeur, Action<bool> modifier)
        {
            builder.OpenComponent<MudItem>(sequence);
            builder.AddAttribute(sequence + 1, "sm", 12);
            builder.AddAttribute(sequence + 2, "Class", "mt-2 py-0");
            builder.AddAttribute(sequence + 3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudCheckBox<bool>>(sequence + 4);
                item.AddAttribute(sequence + 5, "Label", libelle);
                item.AddAttribute(sequence + 6, "Value", valeur);
                item.AddAttribute(sequence + 7, "ValueChanged", EventCallback.Factory.Create<bool>(this, modifier));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Every step is inside the try. An exception from the service, the URL building, the
        /// navigation or the closing therefore logs the error, shows a generic failure snackbar and
        /// leaves the dialog open with Valider enabled again.
        /// </summary>
        private async void Submit()
        {
            try
            {
                ExportEnCours = true;

                // The arguments go in this order: circulation sheet, annexes, then signature
                // report. This differs from the order in which the properties are declared, so
                // keep it aligned with the service signature.
                ExportDossierReponse reponse = await ExportService.ExporterDossiers(DossiersSelectionnes,
                                                                                    InclureFicheCirculation,
                                                                                    InclureAnnexes,
                                                                                    InclureRapportSignatures);

                if (reponse == null)
                {
                    Logger.LogError(Resources.ReponseDossierExporter);
                    Snackbar.Add(Resources.ExportAEchoueSansLibelleSnackbar, Severity.Error);
                    ExportEnCours = false;
                    StateHasChanged();
                    return;
                }

                if (!reponse.Valeur)
                {
                    Logger.LogError(Resources.ReponseServeur);
                    Snackbar.Add(Resources.ExportAEchoueSansLibelleSnackbar, Severity.Error);
                    ExportEnCours = false;
                    StateHasChanged();
                    return;
                }

                Snackbar.Add(Resources.ExportAReussiSansLibelleSnackbar, Severity.Success);

                // ObtenirUrlAbsolue turns Contenu into an absolute URL using the app
                // configuration. forceLoad makes the browser load that URL directly instead of
                // routing inside the app.
                string urlAbsolue = Configuration.ObtenirUrlAbsolue(reponse.Contenu);

                NavigationManager.NavigateTo($"{urlAbsolue}", forceLoad: true);

                ExportEnCours = false;
                MudDialog.Close(DialogResult.Ok(DossiersSelectionnes));
            }
            catch (Exception e)
            {
                Logger.LogError(string.Format(Resources.ExportException, e.ToString()));
                Snackbar.Add(Resources.ExportAEchoueSansLibelleSnackbar, Severity.Error);
                ExportEnCours = false;
                StateHasChanged();
            }
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }
    }
}
