/*
 * Handles opening a Dossier from the Helios list. On mobile it hands the dossier to the cascading
 * PageBase, which shows it in a dialog. Otherwise it loads the dossier into the embedded
 * Visualisation panel, and the page's state decides which loading call is used.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Composants.Listes;
using Partage.Helpers;
using Partage.Helpers.Services;
using Module.Helios.Composants.Listes;
using Module.Helios.Modeles;

namespace Module.Helios.Composants.Pages
{
    public partial class ListeBase : Partage.Composants.Listes.ListeBase<Dossier>
    {
        public Module.Helios.Composants.Visualisation.Visualisation Visualisation;

        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [CascadingParameter]
        PageBase Page { get; set; }

        [Parameter]
        public EtatDossier Etat { get; set; }

        [Inject]
        HttpClient HttpClient { get; set; }

        [Inject]
        ISnackbar Snackbar { get; set; }

        [Inject]
        BrowserService BrowserService { get; set; }

        [Inject]
        IConfiguration Configuration { get; set; }

        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        public override async Task OuvrirVisualisation(Dossier dossier)
        {
            if (Ui.EstMobile())
            {
                await Page.AfficherMessage(dossier);
                return;
            }
            // With no visualisation panel bound, there is nowhere to show the dossier, so the call
            // ends silently.
            if (Visualisation == null)
                return;

            if (Page.Etat == (int)EtatDossier.Lus)
                await Visualisation.ChargerDossier(dossier?.Identifiant ?? -1);

            // For the Lus state this is a fallback when ChargerDossier left no Document; for every
            // other state it is the only load. A null dossier is sent as identifier -1.
            if (Page.Etat != (int)EtatDossier.Lus || Visualisation.Document == null)
                await Visualisation.ObtenirDossier(dossier?.Identifiant ?? -1);
        }
    }
}
