using Microsoft.AspNetCore.Components;
using MudBlazor;
using MudBlazor.Utilities;
using Partage.Composants.Listes.Modeles;
using Module.Helios.Helpers;
using Module.Helios.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;

namespace Module.Helios.Composants.Listes;

public class ListeDossiers : Partage.Composants.Listes.ListeDossiers<Dossier>
{
    private const string triNature = "nature";

    [CascadingParameter(Name = "Chargement")]
    public bool Chargement { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    public OptionsListeDossiers Options { get; set; } = new OptionsListeDossiers();

    private new Pages.PageBase Page => (Pages.PageBase)base.Page;

    /// <summary>
    ///     Initialisation du composant Blazor
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        // Instanciation de la liste des colonnes du tri (pour les recherches BDD)
        // Important : les libellés doivent concorder avec la requête SQL du Backend pour la recherche des dossiers
        // Note : si vous changer un libellé, n'oubliez pas de mettre à jour le libellé ci-dessus
        ElementsTris.Clear();
        ElementsTris = new List<ElementTri>
        {
            new ElementTri
            {
                Nom = "Libelle",
                Libelle = "Nom du dossier (ordre alphabétique décroissant)",
                EstCroissant = false
            },
            new ElementTri
            {
                Nom = "Libelle",
                Libelle = "Nom du dossier (ordre alphabétique croissant)",
                EstCroissant = true
            },
            new ElementTri
            {
                Nom = triNature,
                Libelle = "Nature (ordre alphabétique décroissant)",
                EstCroissant = false
            },
            new ElementTri
            {
                Nom = triNature,
                Libelle = "Nature (ordre alphabétique croissant)",
                EstCroissant = true
            },

        };

        await base.OnInitializedAsync();
    }


    /// <summary>
    ///     Retourne les dossiers triées en fonction des options précisées
    /// </summary>
    public override List<Dossier> TrierDossiers(ObjetTri<Dossier> objetTri)
    {
        // Récupération des paramètres concernant le tri
        var leTri = objetTri.LibelleTri;
        var sensTri = objetTri.LibelleSensTri;

        // Récupération de la liste des dossiers à trier
        var dossiers = objetTri.Dossiers;

        if (string.IsNullOrEmpty(leTri))
        {
            return dossiers;
        }

        List<Dossier> dossiersFiltres;
        switch (leTri)
        {
            case "Libelle" when sensTri == "desc":
                dossiersFiltres = dossiers.OrderByDescending(d => d.Libelle).ThenByDescending(d => d.DateReception).ToList();
                break;

            case "Libelle" when sensTri == "asc":
                dossiersFiltres = dossiers.OrderBy(d => d.Libelle).ThenByDescending(d => d.DateReception).ToList();
                break;

            case triNature when sensTri == "desc":
                dossiersFiltres = dossiers.OrderByDescending(d => d.NatureMetier).ThenByDescending(d => d.DateReception).ToList();
                break;
                
            case triNature when sensTri == "asc":
                dossiersFiltres = dossiers.OrderBy(d => d.NatureMetier).ThenByDescending(d => d.DateReception).ToList();
                break;

            default:
                dossiersFiltres = dossiers;
                break;
        }

        return dossiersFiltres;
    }

    public override List<Dossier> AppliquerLesFiltres(List<Dossier> dossiers)
    {
        return FiltrerSurNature(dossiers);
    }

    private List<Dossier> FiltrerSurNature(List<Dossier> dossiers)
    {
        Page.FiltreEtatsTextuels = Page.EtatsRecherches();
        Page.FiltreNature = Page.Nature;

        if (!string.IsNullOrEmpty(Page.FiltreNature))
        {
            return dossiers.Where(d => NatureMetier.ObtenirNatureMetiersPesV2().Contains(d.NatureMetier)).ToList();
        }

        if (Page.FiltreEtatsTextuels.Any())
        { 
            return dossiers.Where(d => Page.FiltreEtatsTextuels.Contains(d.EtatLibelle)).ToList();
        }

        return dossiers;

    }

    /// <summary>
    /// Redéfinition de la page de la liste Blazor pour afficher les éléments d'un dossier
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<Partage.Composants.Listes.ListeDossiersBase<Dossier>>(0);
        builder.AddComponentParameter(1, "MessageClick", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<Dossier>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<Dossier>(this, MessageClick)));
        builder.AddComponentParameter(2, "ElementsTris", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<List<ElementTri>>(ElementsTris));
        builder.AddComponentParameter(3, "OnActualiser", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<object>(this, (d) => ActionTermine(d as List<Dossier>)));
        builder.AddComponentParameter(4, "ListeDossiers", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Partage.Composants.Listes.ListeDossiers<Dossier>>(this));
        builder.AddComponentParameter(5, "OnSelectAll", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, () => OnSelectAll.InvokeAsync())));
        builder.AddComponentParameter(6, "Recherche", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Recherche));
        builder.AddComponentParameter(7, "RechercheChanged", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<string>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => { Recherche = __value; }, Recherche))));
        builder.AddAttribute(8, "Ligne", (Microsoft.AspNetCore.Components.RenderFragment<Dossier>)((dossier) => (__builder2) =>
        {
            __builder2.OpenComponent<MudGrid>(9);
            __builder2.AddComponentParameter(10, "Spacing", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
            __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) =>
            {
                __builder3.OpenComponent<MudItem>(12);
                __builder3.AddComponentParameter(13, "Class", "d-flex flex-column align-center");
                __builder3.AddComponentParameter(14, "Style", "vertical-align: text-top !important;position: relative !important;margin-top: 4vh !important;");
                __builder3.AddComponentParameter(15, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddComponentParameter(16, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(2));
                __builder3.AddAttribute(17, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    
                    if (Options.Selection)
                    {
                        __builder4.OpenComponent<MudCheckBox<bool>>(18);
                        __builder4.AddComponentParameter(19, "Class", "mb-0");
                        __builder4.AddComponentParameter(20, "Dense", true);
                        __builder4.AddComponentParameter(21, "Value", dossier.Selectionne);
                        __builder4.AddComponentParameter(22, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, async b => await ActualiserDossierSelectionne(dossier)));
                        __builder4.CloseComponent();
                    }
                }
                    
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(23, "\r\n            ");
                __builder3.OpenComponent<MudItem>(24);
                __builder3.AddComponentParameter(25, "xs", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                __builder3.AddComponentParameter(26, "md", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                __builder3.AddAttribute(27, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder4) =>
                {
                    __builder4.OpenComponent<MudPopover>(28);
                    __builder4.AddComponentParameter(29, "AnchorOrigin", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Origin>(Origin.BottomLeft));
                    __builder4.AddComponentParameter(30, "Open", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(idDossierAffiche == dossier.Identifiant));
                    __builder4.AddAttribute(31, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        __builder5.AddContent(32, dossier.Identifiant);
                    }

                    ));
                    __builder4.CloseComponent();
                    if (Options.Libelle)
                    {
                        __builder4.OpenComponent<MudTooltip>(33);
                        __builder4.AddComponentParameter(34, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(dossier.Libelle));
                        __builder4.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudText>(36);
                            __builder5.AddComponentParameter(37, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body1));
                            __builder5.AddComponentParameter(38, "Class", "libelle-dossier-liste");
                            __builder5.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<MudHighlighter>(40);
                                __builder6.AddComponentParameter(41, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Nom : " + dossier.Libelle));
                                __builder6.AddComponentParameter(42, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                                __builder6.CloseComponent();
                            }

                            ));
                            __builder5.CloseComponent();
                        }

                        ));
                        __builder4.CloseComponent();
                    }

                    if (Options.Expediteur)
                    {
                        __builder4.OpenComponent<MudText>(43);
                        __builder4.AddComponentParameter(44, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                        __builder4.AddAttribute(45, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudHighlighter>(46);
                            __builder5.AddComponentParameter(47, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Rédacteur : " + dossier.Expediteur));
                            __builder5.AddComponentParameter(48, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                            __builder5.CloseComponent();
                        }

                        ));
                        __builder4.CloseComponent();
                    }

                    if (Options.Nature)
                    {
                        __builder4.OpenComponent<MudText>(49);
                        __builder4.AddComponentParameter(50, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                        __builder4.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudHighlighter>(52);
                            __builder5.AddComponentParameter(53, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Nature : " + dossier.Nature));
                            __builder5.AddComponentParameter(54, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                            __builder5.CloseComponent();
                        }

                        ));
                        __builder4.CloseComponent();
                    }

                    if (dossier.Nature?.ToLower() == "pesv2")
                    {
                        if (Options.NatureMetier)
                        {
                            __builder4.OpenComponent<MudText>(55);
                            __builder4.AddComponentParameter(56, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                            __builder4.AddAttribute(57, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudHighlighter>(58);
                                __builder5.AddComponentParameter(59, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Resources.NatureMetier + " : " + dossier.NatureMetier));
                                __builder5.AddComponentParameter(60, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                                __builder5.CloseComponent();
                            }

                            ));
                            __builder4.CloseComponent();
                        }

                        if (Options.MontantTotal)
                        {
                            __builder4.OpenComponent<MudText>(61);
                            __builder4.AddComponentParameter(62, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                            __builder4.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudHighlighter>(64);
                                __builder5.AddComponentParameter(65, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>($"Montant total : {dossier.MontantTotal} € HT"));
                                __builder5.AddComponentParameter(66, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                                __builder5.CloseComponent();
                            }

                            ));
                            __builder4.CloseComponent();
                        }

                        if (Options.NumeroBordereau)
                        {
                            __builder4.OpenComponent<MudText>(67);
                            __builder4.AddComponentParameter(68, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                            __builder4.AddComponentParameter(69, "Class", "bordereau-liste");
                            __builder4.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                            {
                                __builder5.OpenComponent<MudHighlighter>(71);
                                __builder5.AddComponentParameter(72, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>("Numéro bordereau : " + dossier.NumeroBordereau));
                                __builder5.AddComponentParameter(73, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                                __builder5.CloseComponent();
                            }

                            ));
                            __builder4.CloseComponent();
                        }
                    }

                    if (Options.DateReception)
                    {
                        __builder4.OpenComponent<MudText>(74);
                        __builder4.AddComponentParameter(75, "Typo", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Typo>(Typo.body2));
                        __builder4.AddAttribute(76, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                        {
                            __builder5.OpenComponent<MudHighlighter>(77);
                            __builder5.AddComponentParameter(78, "Text", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(dossier.DateReceptionString()));
                            __builder5.AddComponentParameter(79, "HighlightedText", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(Liste.Recherche));
                            __builder5.CloseComponent();
                        }

                        ));
                        __builder4.CloseComponent();
                    }

                    __builder4.OpenComponent<MudItem>(80);
                    __builder4.AddComponentParameter(81, "Class", "d-flex");
                    __builder4.AddAttribute(82, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder5) =>
                    {
                        if (Options.Etat)
                        {
                            
                            if (Page.EtatEnum == EtatDossier.Envoye || Page.EtatEnum == EtatDossier.Recu)
                            {
                                __builder5.OpenComponent<MudItem>(83);
                                __builder5.AddAttribute(84, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                                {
                                    __builder6.OpenComponent<Commun.MudChipDossierEtat>(85);
                                    __builder6.AddComponentParameter(86, "Dossier", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Dossier>(dossier));
                                    __builder6.CloseComponent();
                                }

                                ));
                                __builder5.CloseComponent();
                            }
                        }

                        if (Options.Informations)
                        {
                            __builder5.OpenComponent<MudItem>(87);
                            __builder5.AddComponentParameter(88, "Style", "flex: 1 1 auto");
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(89, "\r\n                        ");
                            __builder5.OpenComponent<MudItem>(90);
                            __builder5.AddComponentParameter(91, "Style", "display: flex; flex: 0 1 auto; align-items: center;");
                            __builder5.AddAttribute(92, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder6) =>
                            {
                                __builder6.OpenComponent<IconesInformations>(93);
                                __builder6.AddComponentParameter(94, "Dossier", Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Dossier>(dossier));
                                __builder6.CloseComponent();
                            }

                            ));
                            __builder5.CloseComponent();
                        }

                    }

                    ));
                    __builder4.CloseComponent();
                }

                ));
                __builder3.CloseComponent();
            }

            ));
            __builder2.CloseComponent();
        }

        ));
        builder.AddComponentReferenceCapture(95, __value => Liste = (Partage.Composants.Listes.ListeDossiersBase<Dossier>)__value);
        builder.CloseComponent();
        builder.AddMarkupContent(96, "\r\n\r\n\r\n");
        builder.AddMarkupContent(97, "<style>\r\n    .libelle-dossier-liste {\r\n        font-weight: 500;\r\n        max-width: 90%;\r\n        white-space: nowrap;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n\r\n    .bordereau-liste {\r\n        white-space: nowrap;\r\n        text-overflow: ellipsis;\r\n        overflow: hidden;\r\n    }\r\n\r\n</style>");
    }
}
