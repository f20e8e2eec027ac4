/*
 * Builds the sent-invoices panel of the dashboard. Charger takes the date range and asks the
 * cascaded page to load statistics. It then sorts the non-reception statistics into three lists by
 * their label and rebuilds the option set. If the user holds the consult role, it also builds
 * three block fragments into blocElements. Each fragment wraps a Bloc with an option menu and a
 * list component, which receives one list, its loading flag, the options and the page dates. The
 * lists are long-lived fields that are cleared and refilled, and fragments read them when they
 * render, so the blocks show the latest load.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Facture.TableauDeBord.Modeles;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;

namespace Module.Facture.TableauDeBord.Composants;

public class TableauDeBordEnvoi : Partage.Composants.TableauDeBord.TableauDeBord
{
    [CascadingParameter] public PageTableauDeBord PageTableauDeBord { get; set; }

    [Inject] private Module.Facture.ClientApi.TableauDeBord ClientTableauDeBord { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Set to true at the start of each load and cleared only when a statistic with the matching
    /// label is found; if that statistic is missing, the flag stays true.
    /// </summary>
    private bool chargementFacturesAcceptees;
    private bool chargementFacturesRecentes;
    private bool chargementFacturesRetournees;

    /// <summary>
    /// Passed by reference to the child components and refilled in place rather than replaced, so
    /// fragments built earlier still point at the current data.
    /// </summary>
    private readonly List<FactureTableauDeBord> facturesAcceptees = new();
    private readonly List<FactureTableauDeBord> facturesRecentes = new();
    private readonly List<FactureTableauDeBord> facturesRetournees = new();
    private List<OptionTableauDeBord> options = new();

    private List<Module.Facture.TableauDeBord.Modeles.TableauDeBord> tableauDeBordsEnvoi = new();

    /// <summary>
    /// Statistics must be loaded before they can be split. If Stats is null, the method returns
    /// early and leaves the previous lists, options and blocElements untouched.
    /// </summary>
    protected override async Task Charger()
    {
        (DateTime dateDebut, DateTime dateFin) = RechercheDate.ObtenirDates();

        await PageTableauDeBord.ChargerStatistiques(dateDebut, dateFin);

        if (PageTableauDeBord.Stats == null) return;

        ChargerStatsFactures();

        // Each option is looked up later by its NomOption, so the names here must match the
        // strings used in the lookups below and the ones passed to the fragments.
        options = new List<OptionTableauDeBord>
        {
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("FacturesRecentes", "FacturesRecentes", AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("FacturesRetournees", "FacturesRetournees", AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions("FacturesAcceptees", "FacturesAcceptees", AuthentificationState.Value.Authentification)
        };

        // Reset first so that a user without the role gets an empty list, and therefore an empty
        // blocElements and no blocks.
        tableauDeBordsEnvoi = new List<Module.Facture.TableauDeBord.Modeles.TableauDeBord>();

        if (AuthentificationState.Value.Authentification.Roles.Any(m => m == "125-Général-Consulter envoyées"))
            tableauDeBordsEnvoi = new List<Module.Facture.TableauDeBord.Modeles.TableauDeBord>
            {
                new(FacturesRecentes("FacturesRecentes"), options.FirstOrDefault(o => o.NomOption == "FacturesRecentes")),
                new(FacturesRetournees("FacturesRetournees"), options.FirstOrDefault(o => o.NomOption == "FacturesRetournees")),
                new(FacturesAcceptees("FacturesAcceptees"), options.FirstOrDefault(o => o.NomOption == "FacturesAcceptees"))
            };

        // Rebuilt on each load in the fixed order recent, returned, accepted, which is the order
        // of tableauDeBordsEnvoi.
        blocElements = new List<RenderFragment>();
        foreach(Module.Facture.TableauDeBord.Modeles.TableauDeBord t in tableauDeBordsEnvoi) blocElements.Add(t.Composant);

        await Task.CompletedTask;
    }

    /// <summary>
    /// Matches statistics by exact label with EstReception false and drops zero-valued elements.
    /// For example, "Factures retournées" with values 3, 0 and 1 adds two entries. EstReception is
    /// copied onto each element so that the link builder picks the sent-invoices route.
    /// </summary>
    private void ChargerStatsFactures()
    {
        chargementFacturesRecentes = true;
        chargementFacturesRetournees = true;
        chargementFacturesAcceptees = true;

        InitialiserFactures();

        foreach(Stats stat in PageTableauDeBord.Stats)
        {
            if(stat.Libelle == "Factures récentes" && !stat.EstReception)
            {
                foreach(FactureTableauDeBord element in stat.Elements.Where(element => element.Valeur != 0))
                {
                    element.EstReception = stat.EstReception;
                    facturesRecentes.Add(element);
                }

                chargementFacturesRecentes = false;
            }

            if(stat.Libelle == "Factures retournées" && !stat.EstReception)
            {
                foreach(FactureTableauDeBord element in stat.Elements.Where(element => element.Valeur != 0))
                {
                    element.EstReception = stat.EstReception;
                    facturesRetournees.Add(element);
                }

                chargementFacturesRetournees = false;
            }

            if(stat.Libelle == "Factures acceptées" && !stat.EstReception)
            {
                foreach(FactureTableauDeBord element in stat.Elements.Where(element => element.Valeur != 0))
                {
                    element.EstReception = stat.EstReception;

                    facturesAcceptees.Add(element);
                }

                chargementFacturesAcceptees = false;
            }
        }

        // Triggers a re-render so the blocks pick up the refilled lists and the cleared loading
        // flags.
        StateHasChanged();
    }

    private void InitialiserFactures()
    {
        facturesRecentes.Clear();
        facturesRetournees.Clear();
        facturesAcceptees.Clear();
    }

    private void OnAuthentificationStateOnStateChanged(object sender, EventArgs e)
    {
        var authentificationState = sender as State<AuthentificationState>;
        // Ignores a sender that is not a State<AuthentificationState>, and ignores authentication
        // that is not valid.
        if(!(authentificationState?.Value.Authentification.EstValide() ?? false)) return;

        // Reloads only when the relative URL contains "tableaudebord", compared in lower case.
        if(Navigation.ToBaseRelativePath(Navigation.Uri).ToLower().Contains("tableaudebord"))
        {
            Charger();
        }
    }

    public async Task Reinitialiser()
    {
        await Initialiser();
    }

    /// <summary>
    /// Titre is set before base initialisation runs.
    /// </summary>
    protected override void OnInitialized()
    {
        Titre = "Envoi";
        base.OnInitialized();
    }

    /// <summary>
    /// The returned fragment reads facturesRecentes, its flag and the page dates when it renders,
    /// not when it is created. Sequence numbers 0–10 here, 11–21 and 22–32 in the sibling
    /// fragments, and 33–38 in the menu stay distinct.
    /// </summary>
    private RenderFragment FacturesRecentes(string nomOption)
    {
        return (RenderTreeBuilder builder) =>
        {
            builder.OpenComponent<Bloc>(0);
            builder.AddAttribute(1, "Titre", Resources.FactureRecente);
            builder.AddAttribute(2, "MenuOptions", MenuOptions(nomOption, facturesRecentes.Count));
            builder.AddAttribute(3, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder builder2)
            {
                builder2.OpenComponent<FacturesRecentes>(4);
                builder2.AddAttribute(5, "Options", options);
                builder2.AddAttribute(6, "NomOption", nomOption);
                builder2.AddAttribute(7, "Dossiers", facturesRecentes);
                builder2.AddAttribute(8, "Chargement", chargementFacturesRecentes);
                builder2.AddAttribute(9, "DateDebut", PageTableauDeBord.DateDebut);
                builder2.AddAttribute(10, "DateFin", PageTableauDeBord.DateFin);
                builder2.CloseComponent();
            });
            builder.CloseComponent();
        };
    }

    private RenderFragment FacturesRetournees(string nomOption)
    {
        return (RenderTreeBuilder builder) =>
        {
            builder.OpenComponent<Bloc>(11);
            builder.AddAttribute(12, "Titre", Resources.FactureRetournee);
            builder.AddAttribute(13, "MenuOptions", MenuOptions(nomOption, facturesRetournees.Count));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder builder2)
            {
                builder2.OpenComponent<FacturesRetournees>(15);
                builder2.AddAttribute(16, "Options", options);
                builder2.AddAttribute(17, "NomOption", nomOption);
                builder2.AddAttribute(18, "Dossiers", facturesRetournees);
                builder2.AddAttribute(19, "Chargement", chargementFacturesRetournees);
                builder2.AddAttribute(20, "DateDebut", PageTableauDeBord.DateDebut);
                builder2.AddAttribute(21, "DateFin", PageTableauDeBord.DateFin);
                builder2.CloseComponent();
            });
            builder.CloseComponent();
        };
    }

    private RenderFragment FacturesAcceptees(string nomOption)
    {
        return (RenderTreeBuilder builder) =>
        {
            builder.OpenComponent<Bloc>(22);
            builder.AddAttribute(23, "Titre", Resources.FactureAcceptees);
            builder.AddAttribute(24, "MenuOptions", MenuOptions(nomOption, facturesAcceptees.Count));
            builder.AddAttribute(25, "ChildContent", (RenderFragment)delegate(RenderTreeBuilder builder2)
            {
                builder2.OpenComponent<FacturesAcceptees>(26);
                builder2.AddAttribute(27, "Options", options);
                builder2.AddAttribute(28, "NomOption", nomOption);
                builder2.AddAttribute(29, "Dossiers", facturesAcceptees);
                builder2.AddAttribute(30, "Chargement", chargementFacturesAcceptees);
                builder2.AddAttribute(31, "DateDebut", PageTableauDeBord.DateDebut);
                builder2.AddAttribute(32, "DateFin", PageTableauDeBord.DateFin);
                builder2.CloseComponent();
            });
            builder.CloseComponent();
        };
    }

    /// <summary>
    /// HiddenOptions is true when nbDossiers is zero or less. Option changes go to OnOptionChanged
    /// with this component as receiver, and the pie-chart menu entry is always offered.
    /// </summary>
    private RenderFragment MenuOptions(string nomOption, int nbDossiers)
    {
        return delegate(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MenuOptions>(33);
            builder.AddAttribute(34, "NomOption", nomOption);
            builder.AddAttribute(35, "Options", options);
            builder.AddAttribute(36, "OptionChanged", EventCallback.Factory.Create<OptionTableauDeBord>(this, OnOptionChanged));
            builder.AddAttribute(37, "HiddenOptions", nbDossiers <= 0);
            builder.AddAttribute(38, "AfficherMenuDiagrammeCirculaire", true);
            builder.CloseComponent();
        };
    }
}
