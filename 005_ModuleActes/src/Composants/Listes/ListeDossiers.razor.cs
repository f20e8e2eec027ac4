/*
 * Drives the list view of acts. It adds sort entries for decision date and state to the shared
 * sorts, and sorts the loaded dossiers by the key the user picks. The page, received as a
 * cascading parameter, supplies list options for the current state.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Composants.Pages;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Partage.Composants.Listes.Modeles;
using Partage.Composants.Modeles;

namespace Module.Actes.Composants.Listes;

/// <summary>
/// Liste des actes d'une page (mode liste) : tris, sélection, recherche surlignée.
/// </summary>
public partial class ListeDossiers : Partage.Composants.Listes.ListeDossiers<Dossier>
{
    [Parameter] public EtatDossier Etat { get; set; }
    [Parameter] public List<Classification> MatieresEnfants { get; set; } = [];
    [Parameter] public EventCallback<List<Classification>> MatieresEnfantsChanged { get; set; }

    [CascadingParameter] public PageBase PageActes { get; set; }

    /// <summary>
    /// Without a cascading page, a fresh default OptionsListeDossiers is used, so the list still
    /// renders outside a PageBase.
    /// </summary>
    private OptionsListeDossiers Options => PageActes?.ObtenirOptions(Etat) ?? new OptionsListeDossiers();

    private const string triDateDecision = "dateDecision";
    private const string triEtat = "etat";

    protected override void OnInitialized()
    {
        // Each extra key appears twice, once per direction, after the sorts common to all lists.
        ElementsTris = ElementsTrisCommuns();
        ElementsTris.Add(new ElementTri { Nom = triDateDecision, Libelle = "Date de décision (plus récent)", EstCroissant = false });
        ElementsTris.Add(new ElementTri { Nom = triDateDecision, Libelle = "Date de décision (plus ancien)", EstCroissant = true });
        ElementsTris.Add(new ElementTri { Nom = triEtat, Libelle = "État (ordre alphabétique croissant)", EstCroissant = true });
        ElementsTris.Add(new ElementTri { Nom = triEtat, Libelle = "État (ordre alphabétique décroissant)", EstCroissant = false });
    }

    public override List<Dossier> TrierDossiers(ObjetTri<Dossier> objetTri)
    {
        // Only the exact string "asc" sorts ascending; any other value, including null, sorts
        // descending.
        bool croissant = objetTri.LibelleSensTri == "asc";
        Func<Dossier, object> cle = objetTri.LibelleTri switch
        {
            nameof(Dossier.Libelle) => d => d.Libelle,
            "dateCreation" => d => d.DateReception,
            triDateDecision => d => d.DateDecision,
            triEtat => d => d.EtatLibelle,
            _ => null
        };
        // An unknown sort name returns the current list as it is, unsorted.
        if (cle == null)
            return dossiers;
        // Ties are broken by the newest reception date. For example, two acts with the same
        // EtatLibelle come out with the most recently received one first.
        return (croissant ? dossiers.OrderBy(cle) : dossiers.OrderByDescending(cle)).ThenByDescending(d => d.DateReception).ToList();
    }
}
