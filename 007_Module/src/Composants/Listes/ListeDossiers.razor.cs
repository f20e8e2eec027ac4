/*
 * Specializes the shared folder list for invoice folders. At initialization it replaces the base
 * sort choices with eight entries: creation date, folder name, supplier label and recipient label,
 * each descending and ascending. It does this before running the base initialization.
 * TrierDossiers turns a sort key and a direction string into a LINQ ordering, and for the name and
 * label keys ties are broken by message reception date, newest first. An unknown key or direction
 * returns the input list unchanged.
 */
using Microsoft.AspNetCore.Components;
using Module.Facture.Modeles;
using Partage.Composants.Listes.Modeles;
using Partage.Composants.Listes;

namespace Module.Facture.Composants.Listes
{
    public partial class ListeDossiers : Partage.Composants.Listes.ListeDossiers<Dossier>
    {
        public Modeles.OptionsListeDossiers Options { get; set; } = new();

        /// <summary>
        /// These keys are used both by the sort entries built in OnInitializedAsync and by the
        /// switch in TrierDossiers. Renaming one side alone makes that sort fall back to the
        /// unsorted list. The "dateCreation" literal is repeated in both places and follows the
        /// same rule.
        /// </summary>
        private const string triNom = "nom";
        private const string triFournisseurLibelle = "fournisseurLibelle";
        private const string triDestinataireLibelle = "destinataireLibelle";

        [CascadingParameter(Name = "Chargement")]
        public bool Chargement { get; set; }

        [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Hides the base Page with a cast to this module's page type. It yields null when the base
        /// page is of another type.
        /// </summary>
        private new Composants.Pages.PageBase Page => base.Page as Composants.Pages.PageBase;

        protected override async Task OnInitializedAsync()
        {
            // Clear empties the existing list object, so any other holder of that instance sees it
            // empty, and then a new list replaces the property value.
            ElementsTris.Clear();
            ElementsTris = new List<ElementTri>
            {
                new()
                {
                    // Although named for creation date, this key sorts on DateReceptionMessage in
                    // TrierDossiers.
                    Nom = "dateCreation",
                    Libelle = "Date de création (du plus récent au plus ancien)",
                    EstCroissant = false,
                },
                new()
                {
                    Nom = "dateCreation",
                    Libelle = "Date de création (du plus ancien au plus récent)",
                    EstCroissant = true,
                },
                new()
                {
                    Nom = triNom,
                    Libelle = "Nom du dossier (ordre alphabétique décroissant)",
                    EstCroissant = false,
                },
                new()
                {
                    Nom = triNom,
                    Libelle = "Nom du dossier (ordre alphabétique croissant)",
                    EstCroissant = true,
                },
                new()
                {
                    Nom = triFournisseurLibelle,
                    Libelle = "Nom fournisseur (ordre alphabétique décroissant)",
                    EstCroissant = false,
                },
                new()
                {
                    Nom = triFournisseurLibelle,
                    Libelle = "Nom fournisseur (ordre alphabétique croissant)",
                    EstCroissant = true,
                },
                new()
                {
                    Nom = triDestinataireLibelle,
                    Libelle = "Nom destinataire (ordre alphabétique décroissant)",
                    EstCroissant = false,
                },
                new()
                {
                    Nom = triDestinataireLibelle,
                    Libelle = "Nom destinataire (ordre alphabétique croissant)",
                    EstCroissant = true,
                },
            };
            // Base initialization runs only after ElementsTris has been replaced, so it sees the
            // eight new entries.
            await base.OnInitializedAsync();
        }

        public override List<Dossier> TrierDossiers(Partage.Composants.Modeles.ObjetTri<Dossier> objetTri)
        {
            string triLibelle = objetTri.LibelleTri;
            string triSensLibelle = objetTri.LibelleSensTri;
            List<Dossier> dossiersRecherche = objetTri.Dossiers;

            // A null or empty key returns the same list instance, not a copy.
            if (string.IsNullOrEmpty(triLibelle))
            {
                return dossiersRecherche;
            }

            // Keys and directions are matched case-sensitively, so "ASC" hits a default arm and
            // leaves the order as received. Matched arms return a new list from ToList, and
            // default arms return the original instance. For example, key "nom" with "asc" turns B
            // (received 2nd), A, B (received 5th) into A, B (5th), B (2nd), because equal names
            // are ordered by newer reception first.
            return triLibelle switch
            {
                triNom => triSensLibelle switch
                {
                    "desc" => dossiersRecherche.OrderByDescending(d => d.Nom)
                        .ThenByDescending(d => d.DateReceptionMessage).ToList(),
                    "asc" => dossiersRecherche.OrderBy(d => d.Nom).ThenByDescending(d => d.DateReceptionMessage)
                        .ToList(),
                    _ => dossiersRecherche
                },
                triFournisseurLibelle => triSensLibelle switch
                {
                    "asc" => dossiersRecherche.OrderBy(d => d.FournisseurLibelle)
                        .ThenByDescending(d => d.DateReceptionMessage).ToList(),
                    "desc" => dossiersRecherche.OrderByDescending(d => d.FournisseurLibelle)
                        .ThenByDescending(d => d.DateReceptionMessage).ToList(),
                    _ => dossiersRecherche
                },
                triDestinataireLibelle => triSensLibelle switch
                {
                    "desc" => dossiersRecherche.OrderByDescending(d => d.DestinataireLibelle)
                        .ThenByDescending(d => d.DateReceptionMessage).ToList(),
                    "asc" => dossiersRecherche.OrderBy(d => d.DestinataireLibelle)
                        .ThenByDescending(d => d.DateReceptionMessage).ToList(),
                    _ => dossiersRecherche
                },
                "dateCreation" => triSensLibelle switch
                {
                    "asc" => dossiersRecherche.OrderBy(d => d.DateReceptionMessage).ToList(),
                    "desc" => dossiersRecherche.OrderByDescending(d => d.DateReceptionMessage).ToList(),
                    _ => dossiersRecherche
                },
                _ => dossiersRecherche
            };
        }
    }
}
