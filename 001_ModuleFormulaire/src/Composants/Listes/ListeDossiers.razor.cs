/*
 * Adapts the shared folder list to Dossier items and adds sorting by state label. On
 * initialization it takes the common sort choices, appends descending and ascending state entries,
 * then runs the base initialization. TrierDossiers turns the chosen sort name into a key selector
 * and the direction into an ascending or descending order.
 */
using Microsoft.AspNetCore.Components;using Microsoft.AspNetCore.Components.Web;using Partage.Composants.Listes;using Partage.Composants.Listes.Modeles;using Partage.Composants.Modeles;using Module.Formulaire.Modeles;namespace Module.Formulaire.Composants.Listes;
///<summary>La liste des dossiers de l'utilisateur, avec tri et recherche.</summary>
public partial class ListeDossiers : Partage.Composants.Listes.ListeDossiers<Dossier>{
     [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

     [Parameter] public OptionsListeDossiers Options { get; set; } = new OptionsListeDossiers();

    /// <summary>
    /// Both added entries use the name triEtat, which is the value TrierDossiers matches to sort on
    /// EtatLibelle.
    /// </summary>
    private const string triDateLimite = "dateLimite";private const string triEtat = "etat";protected override async Task OnInitializedAsync()
    {
        // Elements tri
        ElementsTris = ElementsTrisCommuns();ElementsTris.Add(new ElementTri { Nom = triEtat, Libelle = "État (ordre alphabétique décroissant)", EstCroissant = false });ElementsTris.Add(new ElementTri { Nom = triEtat, Libelle = "État (ordre alphabétique croissant)", EstCroissant = true });await base.OnInitializedAsync();}
    /// <summary>
    /// For example, LibelleTri "etat" with LibelleSensTri "asc" sorts by EtatLibelle A to Z, and
    /// ties show the newest DateCreation first.
    /// </summary>
    public override List<Dossier> TrierDossiers(ObjetTri<Dossier> objetTri)
    {
        string nomTri = objetTri.LibelleTri;string sensTri = objetTri.LibelleSensTri;
        // Pas de tri souhaité, on retourne la liste brute
        if (string.IsNullOrEmpty(nomTri)) return dossiers;

        // Sinon tri sur le nom souhaité
        Func<Dossier, object> predicate = nomTri switch
        {
            "Libelle" => d => d.Libelle,
            "dateCreation" => d => d.DateCreation,
            triEtat => d => d.EtatLibelle,
            _ => null
        };

        // Name and direction must both match exactly, so a direction such as "ASC" or an unknown
        // name returns the unsorted dossiers list itself, and the null selector is never used.
        List<Dossier> listeDossiersTriee = (sensTri, nomTri) switch
        {
            ("desc", "Libelle") => dossiers.OrderByDescending(predicate).ThenByDescending(d => d.DateCreation).ToList(),
            ("asc", "Libelle") => dossiers.OrderBy(predicate).ThenByDescending(d => d.DateCreation).ToList(),

            ("asc", "dateCreation") => dossiers.OrderBy(predicate).ToList(),
            ("desc", "dateCreation") => dossiers.OrderByDescending(predicate).ToList(),

            ("desc", triEtat) => dossiers.OrderByDescending(predicate).ThenByDescending(d => d.DateCreation).ToList(),
            ("asc", triEtat) => dossiers.OrderBy(predicate).ThenByDescending(d => d.DateCreation).ToList(),

            _ => dossiers
        };

        // Tri effectué
        return listeDossiersTriee;
    }
}
