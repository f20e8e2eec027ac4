/*
 * Action button that exports the selected dossiers as courrier after checking the selection. Its
 * label and icon come from module 100 of the module cache when that module is found, and from a
 * fixed label and a bundled icon otherwise. Executer rejects an empty selection, and any dossier
 * outside the three allowed states, with a warning snackbar. Otherwise it passes the whole list to
 * CourrierExportService.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Net.Http;
using MudBlazor;
using MudBlazor.Services;
using Partage.Composants;
using Microsoft.JSInterop;
using System.Net.Http.Json;
using SpanJson;

namespace Module.Parapheur.Exports.Courrier
{
    public class Exporter : BoutonAction<Modeles.Dossier>
    {
        [Inject] private CourrierExportService ExportService { get; set; }

        [Inject] private IJSRuntime JsRuntime { get; set; }

        [Inject] private IDialogService DialogService { get; set; }
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        protected override void OnInitialized()
        {
            Module.Core.IModule module = Module.Core.Cache.ObtenirModule(100);

            if (module != null)
            {
                Libelle = module.Libelle;
                Icone = module.ImageUrl;
            }
            else
            {
                Libelle = "iXCourrier";
                Icone = Compatibilite.Resource.ico_iXCourrier_couleur;
            }
            
            Affichage = ModeAffichage.MenuEtBarre;

            base.OnInitialized();
        }

        private bool AutoriseAction(Modeles.Dossier dossier)
        {
            return true;
        }

        public override async Task<bool> Executer()
        {
            if (DossiersSelectionnes == null || !DossiersSelectionnes.Any())
            {
                Snackbar.Add(Resources.AucunDossierSelectionne, Severity.Warning);
                return false;
            }

            // One dossier in any other state blocks the export of all of them. The allowed states
            // are AExporter, Journalise and NonJournalise.
            if (DossiersSelectionnes.Any(d => d.Etat != Modeles.TypeDossier.AExporter &&
                                              d.Etat != Modeles.TypeDossier.Journalise &&
                                              d.Etat != Modeles.TypeDossier.NonJournalise))
            {
                Snackbar.Add(Resources.ExportCourrierDossierMauvaisEtatErreur, Severity.Warning);
                return false;
            }

            ExportService.ExporterCourrier(DossiersSelectionnes);

            // Executer returns true once the redirection has been requested; awaiting the
            // completed task changes nothing at run time.
            await Task.CompletedTask;

            return true;
        }
    }
}
