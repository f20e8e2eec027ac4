/*
 * Builds a dashboard with four blocks, one for each state value from 1 to 4. Charger fetches
 * per-state counts for the inherited date range and builds per-user options for each block key. It
 * then turns each count into a one-line list and adds each block's render fragment to the
 * inherited blocElements. Each block fragment nests this module's Bloc, which holds the lines, and
 * a MenuOptions component. Both receive the same options list, so a menu's edits are visible to
 * its block. Option changes are routed to the inherited OnOptionChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Template.Modeles;
using Module.Template.TableauDeBord.Modeles;

namespace Module.Template.TableauDeBord.Composants;
public class TableauDeBord : Partage.Composants.TableauDeBord.TableauDeBord
{
    [Inject] private Module.Template.ClientApi.TableauDeBord ClientTableauDeBord { get; set; }

    [Inject] private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

    private List<Stats> stats = new List<Stats>();
    /// <summary>
    /// Each state list is a field reused across loads and holds exactly one line after Charger.
    /// </summary>
    private List<Ligne> lignesEtatA = new List<Ligne>();
    private List<Ligne> lignesEtatB = new List<Ligne>();
    private List<Ligne> lignesEtatC = new List<Ligne>();
    private List<Ligne> lignesEtatD = new List<Ligne>();
    private List<Modeles.OptionTableauDeBord> options = new List<Modeles.OptionTableauDeBord>();
    private List<Modeles.TableauDeBord> tableauDeBords = new List<Modeles.TableauDeBord>();

    protected override async Task Charger()
    {
        // Counts are requested for the inherited dateDebut and dateFin fields.
        stats = await ClientTableauDeBord.ChargerStatistiques(dateDebut, dateFin);

        // The keys "etatA" to "etatD" must match the nomOption strings passed below, because
        // blocks and menus find their entry by NomOption equality.
        options = new List<Modeles.OptionTableauDeBord>()
        {
            Partage.Composants.Helpers.OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("etatA", "Etat A", AuthentificationState.Value.Authentification),
            Partage.Composants.Helpers.OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("etatB", "Etat B", AuthentificationState.Value.Authentification),
            Partage.Composants.Helpers.OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("etatC", "Etat C", AuthentificationState.Value.Authentification),
            Partage.Composants.Helpers.OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("etatD", "Etat D", AuthentificationState.Value.Authentification)
        };
        tableauDeBords = new List<Modeles.TableauDeBord>();

        _ = AuthentificationState.Value.Authentification.Roles;

        // Clearing first keeps each list at one line when Charger runs again. Without it, lines
        // would pile up on every reload.
        lignesEtatA.Clear();
        lignesEtatB.Clear();
        lignesEtatC.Clear();
        lignesEtatD.Clear();

        // A state absent from stats yields 0. For example, stats holding only Etat 1 with Nombre 5
        // gives A = 5 and B, C, D = 0.
        lignesEtatA.Add(new Ligne()
        {
            Etat = 1,
            Libelle = "Dossiers par état A",
            Valeur = stats.FirstOrDefault(s => s.Etat == 1)?.Nombre ?? 0
        });
        lignesEtatB.Add(new Ligne()
        {
            Etat = 2,
            Libelle = "Dossiers par état B",
            Valeur = stats.FirstOrDefault(s => s.Etat == 2)?.Nombre ?? 0
        });
        lignesEtatC.Add(new Ligne()
        {
            Etat = 3,
            Libelle = "Dossiers par état C",
            Valeur = stats.FirstOrDefault(s => s.Etat == 3)?.Nombre ?? 0
        });
        lignesEtatD.Add(new Ligne()
        {
            Etat = 4,
            Libelle = "Dossiers par état D",
            Valeur = stats.FirstOrDefault(s => s.Etat == 4)?.Nombre ?? 0
        });

        // options.FirstOrDefault yields null for a block whose key has no matching entry.
        tableauDeBords = new List<Modeles.TableauDeBord>()
        {
            new Modeles.TableauDeBord(DossiersParEtat("etatA", "Bloc A", lignesEtatA), options.FirstOrDefault(o => o.NomOption == "etatA")),
            new Modeles.TableauDeBord(DossiersParEtat("etatB", "Bloc B", lignesEtatB), options.FirstOrDefault(o => o.NomOption == "etatB")),
            new Modeles.TableauDeBord(DossiersParEtat("etatC", "Bloc C", lignesEtatC), options.FirstOrDefault(o => o.NomOption == "etatC")),
            new Modeles.TableauDeBord(DossiersParEtat("etatD", "Bloc D", lignesEtatD), options.FirstOrDefault(o => o.NomOption == "etatD"))
        };

        // blocElements is rebuilt from scratch on each load, taking the fragments in A, B, C, D
        // order.
        blocElements = new List<Microsoft.AspNetCore.Components.RenderFragment>();
        foreach (var f in tableauDeBords)
        {
            blocElements.Add(f.Composant);
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    /// <summary>
    /// This wraps a shared Bloc with a title and an options menu. Its inner content is this
    /// module's Bloc, given the shared options list, the key and the state's lines.
    /// </summary>
    private RenderFragment DossiersParEtat(string nomOption, string titre, List<Ligne> lignesEtat)
    {
        return builder =>
        {
            builder.OpenComponent<Partage.Composants.TableauDeBord.Bloc>(0);
            builder.AddComponentParameter(1, "Titre", titre);
            // Only the line count is passed, and MenuOptions uses it to decide whether the options
            // are hidden.
            builder.AddComponentParameter(2, "MenuOptions", MenuOptions(nomOption, lignesEtat.Count));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Bloc>(4);
                contenu.AddComponentParameter(5, "Options", options);
                contenu.AddComponentParameter(6, "NomOption", nomOption);
                contenu.AddComponentParameter(7, "Lignes", lignesEtat);
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment MenuOptions(string nomOption, int nbDossiers)
    {
        return builder =>
        {
            // Sequence numbers 8 to 13 stay fixed for this fragment so the renderer can match the
            // component across renders.
            builder.OpenComponent<MenuOptions>(8);
            builder.AddComponentParameter(9, "NomOption", nomOption);
            builder.AddComponentParameter(10, "Options", options);
            // Option changes from the menu are sent to the inherited OnOptionChanged.
            builder.AddComponentParameter(11, "OptionChanged", EventCallback.Factory.Create<Modeles.OptionTableauDeBord>(this, OnOptionChanged));
            // HiddenOptions is true only when the count is zero or less. After Charger each list
            // has one line, so the count is 1 and the options show even when the state's Valeur is
            // 0.
            builder.AddComponentParameter(12, "HiddenOptions", nbDossiers <= 0);
            // The pie-chart switch is shown on every block built here.
            builder.AddComponentParameter(13, "AfficherMenuDiagrammeCirculaire", true);
            builder.CloseComponent();
        };
    }
}
