using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Partage.Composants.Modeles;
using Syncfusion.Blazor.Grids;

namespace Partage.Composants.Tableau;

/// <summary>
/// Tableau des dossiers d'une page : case de sélection, colonnes du module (ChildContent), tri, filtres et pagination.
/// </summary>
public partial class TableauDossiersBase<TItem> : ComponentBase where TItem : class, IDossier
{
    [CascadingParameter] public PageBase<TItem> Page { get; set; }
    [Parameter] public EventCallback<TItem> MessageClick { get; set; }

    public IOptions Options { get; set; }
    public string Id { get; set; }
    public string TexteTableauVide { get; set; } = PartageResources.TexteAfficheTableauVide;
    public int MaxAvatarGroupe { get; set; } = 3;
    public RenderFragment ChildContent { get; set; }
    public SfGrid<TItem> DefaultGrid { get; set; }

    /// <summary>
    /// Identifiant du dossier dont l'info-bulle (identifiant, état) est ouverte.
    /// </summary>
    protected int idDossierAffiche;
    protected int idDossierPourEtatAffiche;

    private bool ToutSelectionne => Page?.Dossiers?.Count > 0 && Page.Dossiers.All(d => d.Selectionne);

    /// <summary>
    /// Redessine le tableau sur les dossiers de la page (ses paramètres ne changent pas quand la page recharge).
    /// </summary>
    public void Rafraichir() => InvokeAsync(StateHasChanged);

    [Inject] public Partage.Helpers.Avatar Avatar { get; set; }

    /// <summary>
    /// Redessine le tableau après un changement des dossiers.
    /// </summary>
    public Task Actualiser() => InvokeAsync(StateHasChanged);

    public virtual Task AppliquerLesFiltres() => Task.CompletedTask;

    public Action<MouseEventArgs> ObtenirOpenAction(TItem dossier) => _ => MessageClick.InvokeAsync(dossier);

    public void AfficherEtat(MouseEventArgs _, TItem dossier)
    {
        idDossierPourEtatAffiche = idDossierPourEtatAffiche == dossier.Identifiant ? 0 : dossier.Identifiant;
        StateHasChanged();
    }

    public async Task<List<TItem>> ObtenirDossiersAffiches() =>
        DefaultGrid == null ? Page?.Dossiers?.ToList() ?? new List<TItem>() : await DefaultGrid.GetFilteredRecordsAsync();

    private void Selectionner(TItem dossier, bool valeur)
    {
        dossier.Selectionne = valeur;
        SynchroniserSelectionGrille();
        Page?.BarreOutilsBase?.Actualiser();
    }

    private void ToutSelectionner(bool valeur)
    {
        Page?.Dossiers?.ForEach(d => d.Selectionne = valeur);
        SynchroniserSelectionGrille();
        Page?.BarreOutilsBase?.Actualiser();
    }

    /// <summary>
    /// La colonne de cases à cocher est la sélection de la grille (lignes rendues par GetSelectedRecordsAsync).
    /// </summary>
    private void SynchroniserSelectionGrille()
    {
        if (DefaultGrid == null)
            return;
        DefaultGrid.SelectedRecords.Clear();
        DefaultGrid.SelectedRecords.AddRange(Page?.Dossiers?.Where(d => d.Selectionne) ?? []);
    }
}
