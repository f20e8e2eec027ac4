using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Dossier;

/// <summary>
/// Puce affichant l'état d'un dossier.
/// </summary>
public class MudChipDossierEtat : ComponentBase
{
    /// <summary>
    /// Dossier.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public Modeles.Dossier Dossier { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Construit la puce d'état du dossier.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Wraps the shared chip: the icon depends only on the state code, while the colour is
        // computed from the whole dossier.
        builder.OpenComponent<Partage.Composants.Champs.MudChipDossierEtat>(0);
        builder.AddComponentParameter(1, "EtatLibelle", Dossier.EtatLibelle);
        builder.AddComponentParameter(2, "EtatLibelleTooltip", GetToolTipEtatDossier());
        builder.AddComponentParameter(3, "Icone", global::Module.Parapheur.Helpers.Etat.ObtenirIcone(Dossier.Etat));
        builder.AddComponentParameter(4, "Couleur", global::Module.Parapheur.Helpers.Etat.ObtenirCouleur(Dossier));
        builder.CloseComponent();
    }

    /// <summary>
    /// Message affiché dans la bulle d'information de l'état du dossier.
    /// </summary>
    public string GetToolTipEtatDossier()
    {
        // With no comment the tooltip repeats the state label; once a comment exists it shows the
        // refusal reason built by ObtenirMotifRefus instead.
        if (string.IsNullOrEmpty(Dossier.Commentaire))
        {
            return Dossier.EtatLibelle;
        }

        return Dossier.ObtenirMotifRefus();
    }
}
