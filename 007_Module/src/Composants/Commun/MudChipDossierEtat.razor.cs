/*
 * Adapts a folder to the shared state chip. The displayed label comes from the folder itself.
 * Tooltip and icon come from the Etat helper keyed by the folder's state, and the colour from the
 * helper given the whole folder.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.Helpers;
using Module.Facture.Modeles;
using MudBlazor;
using Partage.Composants.Champs;
using Partage.Composants.Helpers;

namespace Module.Facture.Composants.Commun;

public class MudChipDossierEtat : ComponentBase
{
    [Parameter, EditorRequired] public Dossier Dossier { get; set; }
    
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Dossier must be set before rendering, since each parameter reads from it directly.
        builder.OpenComponent<Partage.Composants.Champs.MudChipDossierEtat>(0);
        builder.AddComponentParameter(1, "EtatLibelle", Dossier.EtatLibelle);
        builder.AddComponentParameter(2, "EtatLibelleTooltip", Etat.ObtenirLibelle(Dossier.Etat));
        builder.AddComponentParameter(3, "Icone", Etat.ObtenirIcone(Dossier.Etat));
        builder.AddComponentParameter(4, "Couleur", Etat.ObtenirCouleur(Dossier));
        builder.CloseComponent();
    }
}
