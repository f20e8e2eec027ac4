/*
 * Module dashboard that loads act statistics for the selected period and builds three blocks:
 * actions, processing and follow-up. Charger fetches the statistics, sorts them into three lists
 * by their Libelle, reads each block's display options for the signed-in user, then fills
 * blocElements with one render fragment per block. Each fragment cascades this component to its
 * content, wraps the content in a shared Bloc with a title and an options menu, and hands the
 * block component its list, its loading flag and the shared options list. Menu changes go to the
 * base's OnOptionChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Actes.ClientApi;
using Module.Actes.TableauDeBord.Modeles;
using Authentification.Store;
using Fluxor;
using Partage.Composants.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Actes.TableauDeBord.Composants;

public class TableauDeBord : Partage.Composants.TableauDeBord.TableauDeBord
{
    [Inject] private ClientApi.TableauDeBord ClientTableauDeBord { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    private List<ActesStats> stats = new();
    private List<Modeles.OptionTableauDeBord> options = new();
    private List<Modeles.TableauDeBord> tableauDeBords = new();
    /// <summary>
    /// These three lists are readonly and refilled in place, so each block component keeps the same
    /// list instance across reloads.
    /// </summary>
    private readonly List<ActesTableauDeBord> actionsActes = new();
    private readonly List<ActesTableauDeBord> suiviActes = new();
    private readonly List<ActesTableauDeBord> traitementActes = new();
    /// <summary>
    /// Set to true at the start of ChargerStatsActes and cleared only when a matching statistics
    /// group arrives; a group absent from the response leaves its block loading.
    /// </summary>
    private bool chargementActionsActes;
    private bool chargementSuiviActes;
    private bool chargementTraitementActes;

    /// <summary>
    /// Order matters here: statistics are sorted into lists first, then options are built, and only
    /// then the fragments, because each fragment is paired with its option by name.
    /// </summary>
    protected override async Task Charger()
    {
        stats = await ClientTableauDeBord.ChargerStatistiques(dateDebut, dateFin);
        ChargerStatsActes();
        // The option names must match the names later passed to each fragment and used by the
        // lookups below.
        options = new List<Modeles.OptionTableauDeBord>
        {
            OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("ActionActes", "ActionActes", AuthentificationState.Value.Authentification),
            OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("SuiviActes", "SuiviActes", AuthentificationState.Value.Authentification),
            OptionsHelper<Modeles.OptionTableauDeBord>.ObtenirOptions("TraitementActes", "TraitementActes", AuthentificationState.Value.Authentification)
        };

        // This order sets the on-screen order of the blocks: actions, then processing, then
        // follow-up.
        tableauDeBords = new List<Modeles.TableauDeBord>
        {
            new(ActionsActes("ActionActes"), options.FirstOrDefault(o => o.NomOption == "ActionActes")),
            new(TraitementActes("TraitementActes"), options.FirstOrDefault(o => o.NomOption == "TraitementActes")),
            new(SuiviActes("SuiviActes"), options.FirstOrDefault(o => o.NomOption == "SuiviActes")),
        };

        // The list is rebuilt from scratch on each load, so reloading never duplicates blocks.
        blocElements = new List<RenderFragment>();

        foreach (var tableauDeBord in tableauDeBords)
        {
            blocElements.Add(tableauDeBord.Composant);
        }
    }

    private void ChargerStatsActes()
    {
        chargementActionsActes = true;
        chargementSuiviActes = true;
        chargementTraitementActes = true;

        foreach (var stat in stats)
        {
            // Only the labels "Actions", "Suivi" and "Traitement" are used and others are ignored;
            // a repeated label replaces the earlier group, because its list is cleared first.
            switch (stat.Libelle)
            {
                case "Actions":
                    actionsActes.Clear();
                    foreach (var item in stat.Etats)
                    {
                        actionsActes.Add(item);
                    }
                    chargementActionsActes = false;
                    break;
                case "Suivi":
                    suiviActes.Clear();
                    foreach (var item in stat.Etats)
                    {
                        suiviActes.Add(item);
                    }
                    chargementSuiviActes = false;
                    break;
                case "Traitement":
                    traitementActes.Clear();
                    foreach (var item in stat.Etats)
                    {
                        traitementActes.Add(item);
                    }
                    chargementTraitementActes = false;
                    break;
            }
        }

        // Requests a re-render so the blocks pick up the new lists and cleared loading flags.
        StateHasChanged();
    }
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }

    /// <summary>
    /// Sequence numbers 0 to 12 are kept distinct from those of the other fragments. The lists and
    /// flags are read when the fragment renders, not when it is created.
    /// </summary>
    private RenderFragment ActionsActes(string nomOption) => builder =>
    {
        builder.OpenComponent<CascadingValue<TableauDeBord>>(0);
        builder.AddComponentParameter(1, "Value", this);
        // IsFixed tells Blazor that the cascaded reference never changes, so consumers do not
        // subscribe to updates; a reload reaches them through normal re-rendering.
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(bloc =>
        {
            bloc.OpenComponent<Partage.Composants.TableauDeBord.Bloc>(4);
            bloc.AddComponentParameter(5, "Titre", Resources.Actions);
            // The item count is passed so that the menu is hidden for an empty block.
            bloc.AddComponentParameter(6, "MenuOptions", MenuOptions(nomOption, actionsActes.Count));
            bloc.AddComponentParameter(7, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Actions>(8);
                contenu.AddComponentParameter(9, "Options", options);
                contenu.AddComponentParameter(10, "NomOption", nomOption);
                contenu.AddComponentParameter(11, "Dossiers", actionsActes);
                contenu.AddComponentParameter(12, "Chargement", chargementActionsActes);
                contenu.CloseComponent();
            }));
            bloc.CloseComponent();
        }));
        builder.CloseComponent();
    };
    /// <summary>
    /// Same structure as ActionsActes, with sequence numbers 13 to 25, the Suivi component and the
    /// follow-up list.
    /// </summary>
    private RenderFragment SuiviActes(string nomOption) => builder =>
    {
        builder.OpenComponent<CascadingValue<TableauDeBord>>(13);
        builder.AddComponentParameter(14, "Value", this);
        builder.AddComponentParameter(15, "IsFixed", true);
        builder.AddComponentParameter(16, "ChildContent", (RenderFragment)(bloc =>
        {
            bloc.OpenComponent<Partage.Composants.TableauDeBord.Bloc>(17);
            bloc.AddComponentParameter(18, "Titre", Resources.Suivi);
            bloc.AddComponentParameter(19, "MenuOptions", MenuOptions(nomOption, suiviActes.Count));
            bloc.AddComponentParameter(20, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Suivi>(21);
                contenu.AddComponentParameter(22, "Options", options);
                contenu.AddComponentParameter(23, "NomOption", nomOption);
                contenu.AddComponentParameter(24, "Dossiers", suiviActes);
                contenu.AddComponentParameter(25, "Chargement", chargementSuiviActes);
                contenu.CloseComponent();
            }));
            bloc.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Same structure as ActionsActes, with sequence numbers 26 to 38, the Traitement component and
    /// the processing list.
    /// </summary>
    private RenderFragment TraitementActes(string nomOption) => builder =>
    {
        builder.OpenComponent<CascadingValue<TableauDeBord>>(26);
        builder.AddComponentParameter(27, "Value", this);
        builder.AddComponentParameter(28, "IsFixed", true);
        builder.AddComponentParameter(29, "ChildContent", (RenderFragment)(bloc =>
        {
            bloc.OpenComponent<Partage.Composants.TableauDeBord.Bloc>(30);
            bloc.AddComponentParameter(31, "Titre", Resources.Traitement);
            bloc.AddComponentParameter(32, "MenuOptions", MenuOptions(nomOption, traitementActes.Count));
            bloc.AddComponentParameter(33, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Traitement>(34);
                contenu.AddComponentParameter(35, "Options", options);
                contenu.AddComponentParameter(36, "NomOption", nomOption);
                contenu.AddComponentParameter(37, "Dossiers", traitementActes);
                contenu.AddComponentParameter(38, "Chargement", chargementTraitementActes);
                contenu.CloseComponent();
            }));
            bloc.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// Every block gets the pie chart switch, since AfficherMenuDiagrammeCirculaire is always true;
    /// a count of 0 hides the menu.
    /// </summary>
    private RenderFragment MenuOptions(string nomOption, int nbDossiers) => builder =>
    {
        builder.OpenComponent<MenuOptions>(39);
        builder.AddComponentParameter(40, "NomOption", nomOption);
        builder.AddComponentParameter(41, "Options", options);
        builder.AddComponentParameter(42, "OptionChanged", EventCallback.Factory.Create<Modeles.OptionTableauDeBord>(this, OnOptionChanged));
        builder.AddComponentParameter(43, "HiddenOptions", nbDossiers <= 0);
        builder.AddComponentParameter(44, "AfficherMenuDiagrammeCirculaire", true);
        builder.CloseComponent();
    };
}
