using Microsoft.AspNetCore.Components;
using Partage.Composants.Listes.Modeles;
using Partage.Composants.Modeles;

namespace Partage.Composants.Listes;

/// <summary>
/// Liste des dossiers d'un module : tris, filtres et sélection ; le module dessine une ligne par dossier (ListeDossiersBase).
/// </summary>
public class ListeDossiers<TItem> : ComponentBase where TItem : class, IDossier
{
    [CascadingParameter] public PageBase<TItem> PageListe { get; set; }

    /// <summary>Page parente (paramètre en cascade <see cref="PageListe"/> : un module peut redéclarer sa propre « Page »).</summary>
    public PageBase<TItem> Page => PageListe;

    [Parameter] public EventCallback<TItem> MessageClick { get; set; }
    [Parameter] public EventCallback OnSelectAll { get; set; }
    [Parameter] public EventCallback OnSelectDossier { get; set; }
    [Parameter] public string Recherche { get; set; }
    [Parameter] public EventCallback<string> RechercheChanged { get; set; }
    [Parameter] public List<TItem> Dossiers { get; set; } = new();
    [Parameter] public EventCallback<List<TItem>> DossiersChanged { get; set; }

    public List<ElementTri> ElementsTris { get; set; } = new();
    public ListeDossiersBase<TItem> Liste { get; set; }

    /// <summary>
    /// Identifiant du dossier dont l'info-bulle est ouverte.
    /// </summary>
    protected int idDossierAffiche;

    /// <summary>
    /// Dossiers filtrés, avant le tri.
    /// </summary>
    protected List<TItem> dossiers = new();

    public List<ElementTri> ElementsTrisCommuns() => new()
    {
        new ElementTri { Nom = "dateCreation", Libelle = "Date de création (plus récent)", EstCroissant = false },
        new ElementTri { Nom = "dateCreation", Libelle = "Date de création (plus ancien)", EstCroissant = true },
        new ElementTri { Nom = nameof(IDossier.Libelle), Libelle = "Nom (ordre alphabétique croissant)", EstCroissant = true },
        new ElementTri { Nom = nameof(IDossier.Libelle), Libelle = "Nom (ordre alphabétique décroissant)", EstCroissant = false }
    };

    public virtual List<TItem> TrierDossiers(ObjetTri<TItem> objetTri) => objetTri.Dossiers;

    /// <summary>
    /// Filtre des états venus de l'adresse ou du tableau de bord.
    /// </summary>
    public virtual List<TItem> AppliquerLesFiltres(List<TItem> liste)
    {
        List<string> etats = Page?.EtatsRecherches() ?? new List<string>();
        return etats.Count == 0 ? liste : liste.Where(d => etats.Contains(d.EtatLibelle, StringComparer.OrdinalIgnoreCase)).ToList();
    }

    public virtual Task OnInitialiser() => Task.CompletedTask;

    /// <summary>
    /// Trie la liste filtrée : les dossiers à trier sont aussi dans le champ dossiers.
    /// </summary>
    public List<TItem> Trier(List<TItem> filtres, ElementTri tri)
    {
        dossiers = filtres;
        if (tri == null)
            return filtres;
        return TrierDossiers(new ObjetTri<TItem> { LibelleTri = tri.Nom, LibelleSensTri = tri.EstCroissant ? "asc" : "desc", Dossiers = filtres }) ?? filtres;
    }

    public async Task ActionTermine(List<TItem> liste)
    {
        if (liste != null)
        {
            Dossiers = liste;
            await DossiersChanged.InvokeAsync(liste);
        }
        if (Page != null)
            await Page.Actualiser(forceChargement: true);
    }

    public async Task ActualiserDossierSelectionne(TItem dossier)
    {
        dossier.Selectionne = !dossier.Selectionne;
        await OnSelectDossier.InvokeAsync();
        Liste?.Rafraichir();
    }
}
