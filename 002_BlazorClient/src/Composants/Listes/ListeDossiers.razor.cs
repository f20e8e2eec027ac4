/*
 * Folder list built on the shared list. At initialization it takes the common sort choices and
 * appends two state entries, then runs the base initialization. TrierDossiers maps a sort name and
 * direction to an ordering by label, creation date or state label. An empty name, an unknown name
 * or an unknown direction returns the folders in their current order.
 */
using MudBlazor;
using Microsoft.AspNetCore.Components;
using Partage.Composants.Helpers;
using Module.Template.Modeles;
using Partage.Composants.Modeles;
using Module.Template.Composants.Commun;
using Module.Template.Composants.Pages;
using Partage.Composants.Listes.Modeles;

using PartageComposant = Partage.Composants.Listes;
using PartageHelper = Partage.Helpers;

namespace Module.Template.Composants.Listes;

public partial class ListeDossiers : PartageComposant.ListeDossiers<Dossier>
{
    [Inject] private ResourcesHelper? ResourcesHelper { get; set; }
    [Parameter] public OptionsListeDossiers Options { get; set; } = new();

    private const string triDateLimite = "dateLimite";
    /// <summary>
    /// Both state entries share this name; only EstCroissant tells them apart.
    /// </summary>
    private const string triEtat = "etat";

    protected override async Task OnInitializedAsync()
    {
        // The common entries come first, so the state entries appear after them in the choices.
        ElementsTris = ElementsTrisCommuns();

        ElementsTris.Add(new ElementTri()
        {
            Nom = triEtat,
            Libelle = "État (ordre alphabétique décroissant)",
            EstCroissant = false
        });

        ElementsTris.Add(new ElementTri()
        {
            Nom = triEtat,
            Libelle = "État (ordre alphabétique croissant)",
            EstCroissant = true
        });

        // The base runs only after the sort entries are complete.
        await base.OnInitializedAsync();
    }

    public override List<Dossier> TrierDossiers(ObjetTri<Dossier> objetTri)
    {
        var triLibelle = objetTri.LibelleTri;
        var triSens = objetTri.LibelleSensTri;

        // With no sort chosen, the folders keep their current order.
        if (string.IsNullOrEmpty(triLibelle))
            return dossiers;

        switch (triLibelle)
        {
            // In both directions, folders with the same label fall back to the newest creation
            // first.
            case nameof(Dossier.Libelle):
                if (triSens == "desc")
                    return dossiers.OrderByDescending(d => d.Libelle).ThenByDescending(d => d.DateTimeCreation).ToList();
                if (triSens == "asc")
                    return dossiers.OrderBy(d => d.Libelle).ThenByDescending(d => d.DateTimeCreation).ToList();
                break;
            // Creation date alone has no tie-breaker.
            case "dateCreation":
                if (triSens == "asc")
                    return dossiers.OrderBy(d => d.DateTimeCreation).ToList();
                if (triSens == "desc")
                    return dossiers.OrderByDescending(d => d.DateTimeCreation).ToList();
                break;
            // Sorting uses the state label text, so the order is alphabetical. Folders with the
            // same label put the newest first.
            case triEtat:
                if (triSens == "desc")
                    return dossiers.OrderByDescending(d => d.EtatLibelle).ThenByDescending(d => d.DateTimeCreation).ToList();
                if (triSens == "asc")
                    return dossiers.OrderBy(d => d.EtatLibelle).ThenByDescending(d => d.DateTimeCreation).ToList();
                break;
        }

        // This is reached for an unknown name, or for a direction other than "asc" or "desc".
        return dossiers;
    }
}
