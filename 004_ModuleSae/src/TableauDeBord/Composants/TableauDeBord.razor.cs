/*
 * Builds the archiving module's dashboard on top of the shared dashboard. Charger fetches
 * per-state counts for the current date range. It then builds three options (waiting, archived,
 * error), each with a one-line list holding its count. Each state is wrapped in a render fragment
 * that draws a shared block containing this module's block and options menu. The options list is
 * handed both to the blocks and to the menus, so a change made in a menu is seen by its block. The
 * resulting fragments are stored in blocElements for the base to render.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Sae.ClientApi;
using Module.Sae.Helpers;
using Module.Sae.Modeles;
using Module.Sae.TableauDeBord.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using TableauDeBordPartage = Partage.Composants.TableauDeBord.TableauDeBord;
using Partage.Composants.TableauDeBord;

namespace Module.Sae.TableauDeBord.Composants;

public class TableauDeBord: TableauDeBordPartage
{
    protected override async Task Charger()
    {
        // A null result from the client becomes an empty list, so each count below falls back to
        // 0.
        stats = await ClientTableauDeBord.ChargerStatistiques(dateDebut, dateFin) ?? new();
        // The options are later read by index, so this order must match the order of the
        // dashboards built below.
        options = new()
        {
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("saeEnAttente", Resources.EnAttenteArchivage, AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("saeArchive", Resources.DossiersArchives, AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("saeErreur", Resources.Erreur, AuthentificationState.Value.Authentification)
        };
        // Each list holds exactly one line: the count of the stats entry with that state, or 0
        // when it is absent.
        lignesEtatA = new() { new Ligne { Etat = (int)EtatDossier.EnAttente, Libelle = Resources.EnAttenteArchivage, Valeur = stats.FirstOrDefault(s => s.Etat == (int)EtatDossier.EnAttente)?.Nombre ?? 0 } };
        lignesEtatB = new() { new Ligne { Etat = (int)EtatDossier.Archive, Libelle = Resources.DossiersArchives, Valeur = stats.FirstOrDefault(s => s.Etat == (int)EtatDossier.Archive)?.Nombre ?? 0 } };
        lignesEtatC = new() { new Ligne { Etat = (int)EtatDossier.Erreur, Libelle = Resources.Erreur, Valeur = stats.FirstOrDefault(s => s.Etat == (int)EtatDossier.Erreur)?.Nombre ?? 0 } };
        // Pairs each block's fragment with the option of the same name, using index 0, 1 and 2.
        tableauDeBords = new()
        {
            new Modeles.TableauDeBord(DossiersParEtat("saeEnAttente", Resources.EnAttenteArchivage, lignesEtatA), options[0]),
            new Modeles.TableauDeBord(DossiersParEtat("saeArchive", Resources.DossiersArchives, lignesEtatB), options[1]),
            new Modeles.TableauDeBord(DossiersParEtat("saeErreur", Resources.Erreur, lignesEtatC), options[2])
        };
        blocElements = tableauDeBords.Select(t => t.Composant).ToList();
    }

    [Inject]
    private ClientApi.TableauDeBord ClientTableauDeBord { get; set; } = default!;
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    List<Stats> stats = new();
    private List<Ligne> lignesEtatA = new();
    private List<Ligne> lignesEtatB = new();
    private List<Ligne> lignesEtatC = new();

    private List<Ligne> lignesEtatD = new();

    private List<OptionTableauDeBord> options = new();
    
    private List<Modeles.TableauDeBord> tableauDeBords = new();

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    /// <summary>
    /// The shared block gets the title and the menu, and this module's block gets the same options
    /// list, so both look up their option by the same name.
    /// </summary>
    private RenderFragment DossiersParEtat(string nomOption, string titre, List<Ligne> lignesEtat) => __builder =>
    {
        __builder.OpenComponent<Partage.Composants.TableauDeBord.Bloc>(0);
        __builder.AddComponentParameter(1, "Titre", titre);
        __builder.AddComponentParameter(2, "MenuOptions", MenuOptions(nomOption, lignesEtat.Count));
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
        {
            __builder2.OpenComponent<Composants.Bloc>(4);
            __builder2.AddComponentParameter(5, "Options", options);
            __builder2.AddComponentParameter(6, "NomOption", nomOption);
            __builder2.AddComponentParameter(7, "Lignes", lignesEtat);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    };

    private RenderFragment MenuOptions(string nomOption, int nbDossiers)
    {
        return __builder =>
        {
            __builder.OpenComponent<Composants.MenuOptions>(8);
            __builder.AddComponentParameter(9, "NomOption", nomOption);
            __builder.AddComponentParameter(10, "Options", options);
            __builder.AddComponentParameter(11, "OptionChanged", EventCallback.Factory.Create<OptionTableauDeBord>(this, OnOptionChanged));
            // Here the count is the number of lines in the list, which is always 1 for the three
            // blocks, so the options stay visible.
            __builder.AddComponentParameter(12, "HiddenOptions", nbDossiers <= 0);
            __builder.AddComponentParameter(13, "AfficherMenuDiagrammeCirculaire", true);
            __builder.CloseComponent();
        };
    }
}
