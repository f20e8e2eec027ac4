/*
 * Builds the folder toolbar, choosing its action buttons by folder state, user role and display
 * mode. The shared toolbar is wrapped in a fixed cascading value of the page, so nested actions
 * receive the same PageBase. A reference capture stores the toolbar in Page.BarreOutilsBase, whose
 * IsIcon flag every action button then reads. Most actions report completion through
 * ActionTermine, which refreshes the page. The Excel export runs here against the page grid's
 * selected rows. Its progress flag is passed down to the ExporterExcel button.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Facture.Modeles;
using MudBlazor;
using Partage.Composants.BarreOutils;
using Partage.Composants.Helpers;
using Syncfusion.Blazor.Grids;
using Module.Facture.Composants.Pages;

namespace Module.Facture.Composants.Commun
{
    public class BarreOutils : ComponentBase
    {
        /// <summary>
        /// This flag is true while an export runs. It is handed to ExporterExcel as
        /// ChargementExport to show the overlay.
        /// </summary>
        private bool chargementExport;

        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [Parameter, EditorRequired]
        public EtatDossier Etat { get; set; }

        [CascadingParameter] private PageBase Page { get; set; }

        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Shared completion callback for the action buttons. It asks the cascaded page to refresh
        /// once an action ends.
        /// </summary>
        private async Task ActionTermine()
        {
            await Page.Actualiser();
        }

        /// <summary>
        /// Exports only the grid's selected rows. The finally block also runs on both early
        /// returns, so the flag is reset and a render requested even when nothing was exported.
        /// </summary>
        private async Task ExporterVersExcel()
        {
            try
            {
                // When Dossiers is null, Any throws. The catch below turns that into the warning
                // snackbar instead of an unhandled error.
                if (!Dossiers.Any())
                {
                    return;
                }

                var dossiersSelectionnes = await Page.TableauDossiers.DefaultGrid.GetSelectedRecordsAsync();

                if (!dossiersSelectionnes.Any())
                {
                    return;
                }

                // The flag is raised and a render forced before the awaited export, so the overlay
                // appears while the export runs.
                chargementExport = true;
                StateHasChanged();

                // The selected records replace the grid's own data as the source. AllPages
                // therefore covers every selected row, not just the visible page. Command and
                // hidden columns are left out, while template columns and the header row are kept.
                var exportProperties = new ExcelExportProperties
                {
                    ExportType = ExportType.AllPages,
                    IncludeCommandColumn = false,
                    IncludeHiddenColumn = false,
                    DataSource = dossiersSelectionnes,
                    IncludeTemplateColumn = true,
                    IncludeHeaderRow = true,
                };

                await Page.TableauDossiers.DefaultGrid.ExportToExcelAsync(exportProperties);
            }
            catch (Exception exception)
            {
                // The exception is written to the console and the user only sees a generic
                // warning.
                Console.WriteLine(exception);
                Snackbar.Add(Resources.ExporterVersExcelImpossible, Severity.Warning);
            }
            finally
            {
                chargementExport = false;
                StateHasChanged();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // IsFixed tells Blazor the cascaded page never changes, so children do not subscribe
            // to updates of it.
            builder.OpenComponent<CascadingValue<PageBase>>(0);
            builder.AddComponentParameter(1, "Value", Page);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)ConstruireBarre);
            builder.CloseComponent();
        }

        private void ConstruireBarre(RenderTreeBuilder builder)
        {
            builder.OpenComponent<BarreOutilsBase<Dossier>>(4);
            builder.AddComponentParameter(5, "MasquerFiltreProfil", true);
            builder.AddComponentParameter(6, "MasquerSwitchMode", true);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)ConstruireActions);
            // The capture assigns Page.BarreOutilsBase, which AjouterParametresCommuns reads for
            // IsIcon.
            builder.AddComponentReferenceCapture(63,
                reference => Page.BarreOutilsBase = (BarreOutilsBase<Dossier>)reference);
            builder.CloseComponent();
        }

        private void ConstruireActions(RenderTreeBuilder builder)
        {
            // Folders being prepared get import, send and delete actions. Import reloads the
            // folders through Page.ChargerDossiers rather than ActionTermine.
            if (Etat == EtatDossier.Preparer)
            {
                builder.OpenComponent<Module.Facture.Preparer.Actions.Importer>(8);
                builder.AddComponentParameter(9, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(Page.ChargerDossiers)));
                AjouterParametresCommuns(builder, 10);
                builder.CloseComponent();
                builder.AddMarkupContent(13, "\r\n            ");

                builder.OpenComponent<Module.Facture.Preparer.Actions.Envoyer>(14);
                builder.AddComponentParameter(15, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                AjouterParametresCommuns(builder, 16);
                builder.CloseComponent();
                builder.AddMarkupContent(19, "\r\n            ");

                builder.OpenComponent<Module.Facture.Preparer.Actions.Supprimer>(20);
                builder.AddComponentParameter(21, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                AjouterParametresCommuns(builder, 22);
                builder.CloseComponent();
            }

            // Closing is offered for both received and sent folders. Validation, refusal and
            // signature-book export are limited to received folders below.
            if (Etat is EtatDossier.Recu or EtatDossier.Envoye)
            {
                builder.OpenComponent<Module.Facture.Composants.Actions.Cloturer>(25);
                builder.AddComponentParameter(26, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                AjouterParametresCommuns(builder, 27);
                builder.CloseComponent();
            }

            if (Etat == EtatDossier.Recu)
            {
                builder.OpenComponent<Module.Facture.Reception.Actions.Valider>(30);
                builder.AddComponentParameter(31, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                AjouterParametresCommuns(builder, 32);
                builder.CloseComponent();
                builder.AddMarkupContent(35, "\r\n            ");

                builder.OpenComponent<Module.Facture.Reception.Actions.Refuser>(36);
                builder.AddComponentParameter(37, "OnActionTermine",
                    EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                AjouterParametresCommuns(builder, 38);
                builder.CloseComponent();

                // The signature-book export appears only when the user's roles contain the exact
                // string "86-Créer".
                if (AuthentificationState.Value.Authentification.Roles.Any(role => role == "86-Créer"))
                {
                    builder.OpenComponent<Module.Facture.Reception.Actions.ExporterParapheur>(41);
                    builder.AddComponentParameter(42, "OnActionTermine",
                        EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
                    AjouterParametresCommuns(builder, 43);
                    builder.CloseComponent();
                }
            }

            // Search and download are rendered in every state. They get the state as an int, and
            // download gets no completion callback.
            builder.OpenComponent<Module.Facture.Composants.Actions.Recherche>(46);
            builder.AddComponentParameter(47, "Etat", (int)Etat);
            builder.AddComponentParameter(48, "OnActionTermine",
                EventCallback.Factory.Create(this, new Func<Task>(ActionTermine)));
            AjouterParametresCommuns(builder, 49);
            builder.CloseComponent();

            // The Excel button only makes sense in table mode, since the export reads the page's
            // grid selection.
            if (Page.ModeTableau)
            {
                builder.OpenComponent<Module.Facture.Composants.Actions.ExporterExcel>(52);
                builder.AddComponentParameter(53, "OnClick",
                    EventCallback.Factory.Create(this, new Func<Task>(ExporterVersExcel)));
                builder.AddComponentParameter(54, "ChargementExport", chargementExport);
                AjouterParametresCommuns(builder, 55);
                builder.CloseComponent();
            }

            builder.OpenComponent<Module.Facture.Composants.Actions.Telecharger>(58);
            builder.AddComponentParameter(59, "Etat", (int)Etat);
            AjouterParametresCommuns(builder, 60);
            builder.CloseComponent();
        }

        /// <summary>
        /// Uses three consecutive sequence numbers starting at sequence. For example, 10 gives 10,
        /// 11 and 12, which is why the next markup call uses 13.
        /// </summary>
        private void AjouterParametresCommuns(RenderTreeBuilder builder, int sequence)
        {
            builder.AddComponentParameter(sequence, "IsIcon", Page.BarreOutilsBase.IsIcon);
            builder.AddComponentParameter(sequence + 1, "Dossiers", Dossiers);
            // The callback reassigns this component's Dossiers, so a list changed by an action
            // flows back into the toolbar.
            builder.AddComponentParameter(sequence + 2, "DossiersChanged",
                EventCallback.Factory.Create<List<Dossier>>(this, dossiers => Dossiers = dossiers));
        }
    }
}
