/*
 * Specialises the generic visualisation dialog for Dossier items by supplying the Visualisation
 * component as the content its base renders. Etat, Dossiers, Cancel and PageVisualisation come
 * from the base class, and the child edits Dossiers through a two-way binding.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Dialog;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Dialogs;

/// <summary>
/// Composant DialogVisualisation.
/// </summary>
public partial class DialogVisualisation : DialogVisualisation<Dossier>
{
    #region Drawer & Inject
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Liste des modèles de formulaire.
    /// </summary>
    [Parameter] public List<ModeleFormulaire> ModelesFormulaire { get; set; }

    #endregion

    #region Méthodes du cycle de vie d'un composant

    /// <summary>
    /// BuildRenderTree
    /// </summary>
    /// <param name="__builder"></param>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // The content is rebuilt before each base render, so the child always receives the current
        // Etat, Dossiers and ModelesFormulaire.
        ChildContent = ComposantVisualisation();
        base.BuildRenderTree(__builder);
    }

    private RenderFragment ComposantVisualisation() => builder =>
    {
        builder.OpenComponent<Visualisation.Visualisation>(0);
        builder.AddComponentParameter(1, "Etat", Etat);
        builder.AddComponentParameter(2, "Close", EventCallback.Factory.Create(this, Cancel));
        builder.AddComponentParameter(3, "ModelesFormulaire", ModelesFormulaire);
        builder.AddComponentParameter(4, "Dossiers", Dossiers);
        // Writes the child's updated list back into the inherited Dossiers, which completes the
        // two-way binding.
        builder.AddComponentParameter(5, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, d => Dossiers = d));
        // Keeps the rendered Visualisation instance in the inherited PageVisualisation.
        builder.AddComponentReferenceCapture(6, valeur => PageVisualisation = (Visualisation.Visualisation)valeur);
        builder.CloseComponent();
    };

    #endregion
}
