/*
 * Declares the preparation page, reachable to holders of one role through a plain route or a route
 * carrying Nature, DateDebut and DateFin. It sets the page's state and its table-mode key before
 * the base initialisation runs.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Module.Helios.Modeles.Parametres;
using Module.Helios.Preparer.Actions;
using Module.Helios.Preparer.Dialogs;
using MudBlazor;
using Partage.Composants.Helpers;
using Actions = Module.Helios.Preparer.Actions;

namespace Module.Helios.Preparer
{
    [Authorize(Roles = "11-Général-Créer")]
    [Route("/helios/preparer")]
    [Route("/helios/preparer/nature/{Nature}/dateDebut/{DateDebut}/dateFin/{DateFin}")]
    public class PagePreparer : PageBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        protected override void OnInitialized()
        {
            EtatEnum = EtatDossier.Preparer;
            cleModeTableau = "heliosPreparerTableau";
            base.OnInitialized();
        }
    }
}
