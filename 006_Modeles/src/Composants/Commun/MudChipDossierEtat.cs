/*
 * Shows a folder's state as a chip by delegating to the shared MudChipDossierEtat, computing its
 * label, tooltip, icon and colour from the Dossier parameter through EtatMessages.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Helios.Composants.Pages;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;
namespace Module.Helios.Composants.Commun
{
    public class MudChipDossierEtat : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Read on every render without a null check, so it must be supplied before the component
        /// renders.
        /// </summary>
        [Parameter, EditorRequired] public Dossier Dossier { get; set; }
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<Partage.Composants.Champs.MudChipDossierEtat>(0);
            __builder.AddComponentParameter(1, "EtatLibelle", Dossier.EtatLibelle);
            __builder.AddComponentParameter(2, "EtatLibelleTooltip", EtatMessages.ObtenirTooltip(Dossier));
            // The icon depends only on the state, the PJ duplicates, the reception flag and the
            // child message nature, whereas tooltip and colour are computed from the whole
            // Dossier.
            __builder.AddComponentParameter(3, "Icone", EtatMessages.ObtenirIcone(Dossier.Etat, Dossier.DoublonsPJ, Dossier.IsReception, Dossier.NatureMessageEnfant));
            __builder.AddComponentParameter(4, "Couleur", EtatMessages.ObtenirCouleur(Dossier));
            __builder.CloseComponent();
        }
    }
}
