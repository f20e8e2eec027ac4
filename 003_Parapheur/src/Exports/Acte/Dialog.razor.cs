/*
 * Confirmation dialog for the acte export: it shows a question, and on Valider it passes the
 * selected dossiers to ActeExportService and closes with them as the result. The render tree is
 * built by hand instead of from markup, so the title, body and action slots of MudDialog are
 * filled through RenderFragment attributes. Cancel, from either the title's close button or the
 * Annuler button, dismisses the dialog without exporting.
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

namespace Module.Parapheur.Exports.Acte
{
    public class Dialog : ComponentBase
    {
        [Inject] private ILogger<ActeExportService> Logger { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ActeExportService ExportService { get; set; }
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        /// <summary>
        /// Supplied as a dialog parameter. The service exports this same list instance, and the
        /// dialog result returns it, so the caller sees any Etat values the service changed on its
        /// dossiers.
        /// </summary>
        [Parameter] public List<Modeles.Dossier> DossiersSelectionnes { get; set; }

        /// <summary>
        /// Each builder call has a fixed sequence number that the renderer uses to match elements
        /// between renders. Numbers must keep increasing in source order, and gaps such as the
        /// missing 20 are allowed.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddAttribute(3, "MudDialog", MudDialog);
                titre.AddAttribute(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudGrid>(6);
                contenu.AddAttribute(7, "ChildContent", (RenderFragment)(grille =>
                {
                    grille.OpenComponent<MudItem>(8);
                    grille.AddAttribute(9, "Class", "d-flex mt-2");
                    grille.AddAttribute(10, "ChildContent", (RenderFragment)(item =>
                    {
                        item.OpenComponent<MudText>(11);
                        item.AddAttribute(12, "ChildContent", (RenderFragment)(texte =>
                        {
                            texte.AddContent(13, ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationExportActes));
                        }));
                        item.CloseComponent();
                    }));
                    grille.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(14, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(15);
                actions.AddAttribute(16, "Variant", Variant.Filled);
                actions.AddAttribute(17, "Libelle", Valider);
                actions.AddAttribute(18, "Type", IconBouton.TypeBouton.Submit);
                actions.AddAttribute(19, "OnClick", EventCallback.Factory.Create(this, Submit));
                actions.CloseComponent();

                actions.OpenComponent<IconBouton>(21);
                actions.AddAttribute(22, "Libelle", Annuler);
                actions.AddAttribute(23, "Icon", Icons.Material.Filled.Close);
                actions.AddAttribute(24, "Type", IconBouton.TypeBouton.Button);
                actions.AddAttribute(25, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// An exception from the export is caught, so the dialog stays open and shows a generic
        /// failure snackbar. A failure on a single dossier does not throw: the service reports it
        /// with its own snackbar. Because the returned flag is not inspected, the dialog then still
        /// closes with Ok.
        /// </summary>
        private async Task Submit()
        {
            try
            {
                await ExportService.ExporterActe(DossiersSelectionnes);

                MudDialog.Close(DialogResult.Ok(DossiersSelectionnes));
            }
            catch (Exception e)
            {
                Logger.LogError(string.Format(Resources.ExportErreur, e));
                Snackbar.Add(Resources.ExportAEchoueSansLibelleSnackbar, Severity.Error);
            }
        }

        private void Cancel()
        {
            MudDialog.Cancel();
        }
    }
}
