/*
 * Adapts a folder to the shared state chip component. The label comes from EtatLibelle, while the
 * icon and colour are derived from the Etat value through the Etat helper. The tooltip shows the
 * folder comment as a reason when one exists and falls back to the state label otherwise.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;

namespace Module.Actes.Composants.Commun;

public partial class MudChipDossierEtat : ComponentBase
{
#pragma warning disable BL0007 // Le composant a des propriétés paramètres avec setter public
    #region Parameters 
    [Parameter]
    [EditorRequired]
    public Dossier Dossier { get; set; }
    #endregion

    string ObtenirValeurToolTip()
    {
        // For example, Commentaire "Incomplet" gives "Motif : Incomplet". A null or empty comment
        // returns EtatLibelle instead.
        if (!string.IsNullOrEmpty(Dossier.Commentaire))
        {
            return $"Motif : {Dossier.Commentaire}";
        }
        return Dossier.EtatLibelle;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Partage.Composants.Champs.MudChipDossierEtat>(0);
        builder.AddComponentParameter(1, "EtatLibelle", Dossier.EtatLibelle);
        builder.AddComponentParameter(2, "EtatLibelleTooltip", ObtenirValeurToolTip());
        // Icon and colour both come from the Etat value, so two folders with the same state always
        // get the same look, whatever their label text.
        builder.AddComponentParameter(3, "Icone", Module.Actes.Helpers.Etat.ObtenirIcone(Dossier.Etat));
        builder.AddComponentParameter(4, "Couleur", Module.Actes.Helpers.Etat.ObtenirCouleur(Dossier.Etat));
        builder.CloseComponent();
    }

    #region Inject
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
	#endregion
#pragma warning restore BL0007 // Le composant a des propriétés paramètres avec setter public
}
