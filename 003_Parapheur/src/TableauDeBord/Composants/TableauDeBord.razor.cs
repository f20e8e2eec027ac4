/*
 * Builds the parapheur dashboard from four blocks: folders per organisation, emitted folders, per
 * nature and per service. A full Charger starts the four loads without awaiting them and builds
 * one option entry per block from the current authentication. It then publishes one RenderFragment
 * per block into the inherited blocElements. Each load raises its own flag, replaces its list from
 * ClientApi.TableauDeBord and calls StateHasChanged, so blocks refresh independently as responses
 * arrive. The fragments read the fields when rendered, which is why fragments built before the
 * data lands still show it. chargementUnitaire makes the call right after a full load a no-op.
 */
using Authentification.Service;
using Authentification.Store;
using Fluxor.Blazor.Web.Components;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Module.Parapheur.Helpers;
using Module.Parapheur.TableauDeBord.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Composants.TableauDeBord;
using Partage.Helpers;

namespace Module.Parapheur.TableauDeBord.Composants;

public class TableauDeBord : Partage.Composants.TableauDeBord.TableauDeBord
{
    /// <summary>
    /// Lists start empty rather than null so the fragments can read Count before the first
    /// response; each chargement flag goes to its block as Chargement.
    /// </summary>
    private List<DossierEmis> dossiersEmis = new();
    private bool chargementDossiersEmis;
    private List<DossierTableauDeBord> dossiersParNature = new();
    private bool chargementDossiersParNature;
    private List<DossierTableauDeBord> dossiersParOrganisation = new();
    private bool chargementDossiersParOrganisation;
    private List<DossierTableauDeBord> dossiersParService = new();
    private bool chargementDossiersParService;
    private List<OptionTableauDeBord> options = new();
    private List<Modeles.TableauDeBord> tableauDeBords = new();
    private int heightAppBarMobile;
    private bool chargementUnitaire;
    /// <summary>
    /// Each name keys both an entry in options and a block, and is passed to the child as
    /// NomOption.
    /// </summary>
    private const string nomOptionsDossiersEmis = "DossiersEmis";
    private const string nomOptionsParOrganisation = "DossiersParOrganisation";
    private const string nomOptionsParNature = "DossiersParNature";
    private const string nomOptionsParService = "DossiersParService";
    
    [Inject] private ClientApi.TableauDeBord ClientTableauDeBord { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override Task Charger()
    {
        // Set at the end of each full load and consumed here, so calls alternate between reloading
        // and doing nothing.
        if (chargementUnitaire)
        {
            chargementUnitaire = false;
            return Task.CompletedTask;
        }
        
        // Each call runs synchronously up to its first await after raising its flag; the emitted
        // one also rebuilds its categories first. The blocks below are therefore built while
        // requests are pending.
        ChargerDossiersParOrganisation();
        ChargerDossiersParNature();
        ChargerDossiersParService();
        ChargerDossiersEmis();

        options = new List<OptionTableauDeBord>
        {
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions(nomOptionsDossiersEmis, Resources.DossiersEmisTitre, AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions(nomOptionsParOrganisation, Resources.DossiersParOrganisationTitre, AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions(nomOptionsParNature, Resources.DossiersParNatureTitre, AuthentificationState.Value.Authentification),
            OptionsHelper<OptionTableauDeBord>.ObtenirOptions(nomOptionsParService, Resources.DossiersParServiceTitre, AuthentificationState.Value.Authentification),
        };

        // Display order is organisation, emitted, nature, service, independent of the options
        // order above; FirstOrDefault gives null when no option has the name.
        tableauDeBords = new List<Modeles.TableauDeBord>
        {
            new (DossiersParOrganisation(nomOptionsParOrganisation), options.FirstOrDefault(o => o.NomOption == nomOptionsParOrganisation)),
            new (DossiersEmis(nomOptionsDossiersEmis), options.FirstOrDefault(o => o.NomOption == nomOptionsDossiersEmis)),
            new (DossiersParNature(nomOptionsParNature), options.FirstOrDefault(o => o.NomOption == nomOptionsParNature)),
            new (DossiersParService(nomOptionsParService), options.FirstOrDefault(o => o.NomOption == nomOptionsParService))
        };

        // Rebuilt rather than appended to, so repeated loads do not duplicate blocks.
        blocElements = new List<RenderFragment>();
        foreach (var tableauDeBord in tableauDeBords)
            blocElements.Add(tableauDeBord.Composant);
        
        chargementUnitaire = true;
        return Task.CompletedTask;
    }
    
    private async Task ChargerDossiersEmis()
    {
        chargementDossiersEmis = true;
        // Rebuilt before the request, so sums from an earlier load do not carry over and five
        // categories show while waiting.
        dossiersEmis = new List<DossierEmis>
        {
            new (Resources.DossiersEmisEnPreparation, "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>", 15, "/parapheur/preparer"),
            new (Resources.DossiersEmisEnCours, Etat.ObtenirIcone(12), new List<int> { 12, 13, 101, 102, 104 }, "/parapheur/suivi/etats/En attente de signature,En attente de visa,En cours de signature,En attente de signature ou visa serveur libératoire"),
            new (Resources.DossiersEmisTraites, Etat.ObtenirIcone(2), 2, "/parapheur/suivi/etats/Traité"),
            new (Resources.DossiersEmisRefuses, Etat.ObtenirIcone(14), 14, "/parapheur/suivi/etats/Refusé"),
            new (Resources.DossiersEmisAnnules, Etat.ObtenirIcone(8), 8, "/parapheur/suivi/etats/Annulé")
        };
        
        var dossiersParEtat = await ClientTableauDeBord.ObtenirDossiersEmis();
        // On a null response the flag is cleared and the categories keep the counts they were
        // built with.
        if (dossiersParEtat == null)
        {
            chargementDossiersEmis = false;
            StateHasChanged();
            return;
        }
        
        foreach (var item in dossiersParEtat)
        {
            // Each row is added to the first category whose Etats holds its state, and rows
            // matching none are dropped. For example, rows (12, 3) and (101, 2) both add to the
            // in-progress entry, giving it 5 more.
            var dossierEmis = dossiersEmis.FirstOrDefault(m => m.Etats.Contains(item.Etat));
            if (dossierEmis != null)
                dossierEmis.NombreDossier += item.Nombre;
        }

        chargementDossiersEmis = false;
        StateHasChanged();
    }

    private async Task ChargerDossiersParNature()
    {
        chargementDossiersParNature = true;
        // Replaces the list wholesale; the nature fragment picks it up at the re-render requested
        // below.
        dossiersParNature = await ClientTableauDeBord.ObtenirDossiersParNature();
        chargementDossiersParNature = false;
        StateHasChanged();
    }

    private async Task ChargerDossiersParOrganisation()
    {
        chargementDossiersParOrganisation = true;
        dossiersParOrganisation = await ClientTableauDeBord.ObtenirDossiersParOrganisation();
        chargementDossiersParOrganisation = false;
        StateHasChanged();
    }
    
    private async Task ChargerDossiersParService()
    {
        chargementDossiersParService = true;
        dossiersParService = await ClientTableauDeBord.ObtenirDossiersParService();
        chargementDossiersParService = false;
        StateHasChanged();
    }

    private string GetCssClass(Modeles.TableauDeBord tableauDeBord)
    {
        // Even index gives " is-pair", odd gives " is-impair", with a leading space for appending
        // to other classes. The emitted block at index 1 gets " is-impair". An unknown item has
        // index -1, and -1 % 2 is -1, so it also gets " is-impair".
        return tableauDeBords.IndexOf(tableauDeBord) % 2 != 0 ? " is-impair" : " is-pair";
    }

    private void OnAuthentificationStateOnStateChanged(object sender, EventArgs e)
    {
        // Reloads only when the sender is the Fluxor state with a valid authentication and the
        // base-relative path contains "tableaudebord" in any letter case. The task Charger returns
        // is not awaited.
        var state = sender as Fluxor.State<AuthentificationState>;
        if (state == null ||
            !state.Value.Authentification.EstValide())
            return;
        
        if (!Navigation.ToBaseRelativePath(Navigation.Uri).ToLower().Contains("tableaudebord"))
            return;
        Charger();
    }

    /// <summary>
    /// The lambda captures this and reads fields at render time, not when created. Sequence numbers
    /// are fixed literals, unique across this class's fragments, because the Blazor diff matches
    /// frames by them between renders.
    /// </summary>
    private RenderFragment DossiersParOrganisation(string nomOption) => __builder =>
    {
        __builder.OpenComponent<Bloc>(0);
        __builder.AddComponentParameter(1, "Titre", Resources.DossiersParOrganisationTitre);
        // Both the empty state and HiddenOptions key on an empty list, so they switch on together.
        __builder.AddComponentParameter(2, "AfficherVide", dossiersParOrganisation.Count <= 0);
        __builder.AddComponentParameter(3, "MenuOptions", MenuOptions(nomOption, dossiersParOrganisation.Count));
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Composants.DossiersParOrganisation>(5);
            contenu.AddComponentParameter(6, "Options", options);
            contenu.AddComponentParameter(7, "NomOption", nomOption);
            contenu.AddComponentParameter(8, "Dossiers", dossiersParOrganisation);
            contenu.AddComponentParameter(9, "Chargement", chargementDossiersParOrganisation);
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();
    };
    
    private RenderFragment DossiersEmis(string nomOption) => __builder =>
    {
        // Passes no AfficherVide. Once loading starts, its list always holds five categories, so
        // its menu count is not zero from then on.
        __builder.OpenComponent<Bloc>(10);
        __builder.AddComponentParameter(11, "Titre", Resources.DossiersEmisTitre);
        __builder.AddComponentParameter(12, "MenuOptions", MenuOptions(nomOption, dossiersEmis.Count));
        __builder.AddAttribute(13, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Composants.DossiersEmis>(14);
            contenu.AddComponentParameter(15, "Options", options);
            contenu.AddComponentParameter(16, "NomOption", nomOption);
            contenu.AddComponentParameter(17, "Dossiers", dossiersEmis);
            contenu.AddComponentParameter(18, "Chargement", chargementDossiersEmis);
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();
    };

    private RenderFragment DossiersParNature(string nomOption) => __builder =>
    {
        __builder.OpenComponent<Bloc>(19);
        __builder.AddComponentParameter(20, "Titre", Resources.DossiersParNatureTitre);
        __builder.AddComponentParameter(21, "AfficherVide", dossiersParNature.Count <= 0);
        __builder.AddComponentParameter(22, "MenuOptions", MenuOptions(nomOption, dossiersParNature.Count));
        __builder.AddAttribute(23, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Composants.DossiersParNature>(24);
            contenu.AddComponentParameter(25, "Options", options);
            contenu.AddComponentParameter(26, "NomOption", nomOption);
            contenu.AddComponentParameter(27, "Dossiers", dossiersParNature);
            contenu.AddComponentParameter(28, "Chargement", chargementDossiersParNature);
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();
    };
    
    private RenderFragment DossiersParService(string nomOption) => __builder =>
    {
        __builder.OpenComponent<Bloc>(29);
        __builder.AddComponentParameter(30, "Titre", Resources.DossiersParServiceTitre);
        __builder.AddComponentParameter(31, "AfficherVide", dossiersParService.Count <= 0);
        __builder.AddComponentParameter(32, "MenuOptions", MenuOptions(nomOption, dossiersParService.Count));
        __builder.AddAttribute(33, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Composants.DossiersParService>(34);
            contenu.AddComponentParameter(35, "Options", options);
            contenu.AddComponentParameter(36, "NomOption", nomOption);
            contenu.AddComponentParameter(37, "Dossiers", dossiersParService);
            contenu.AddComponentParameter(38, "Chargement", chargementDossiersParService);
            contenu.CloseComponent();
        }));
        __builder.CloseComponent();
    };

    private RenderFragment MenuOptions(string nomOption, int nbDossiers) => __builder =>
    {
        // Delegations are offered in every block except emitted folders; the pie-chart entry is
        // enabled for all.
        var afficherMenuDelegations = nomOption != nomOptionsDossiersEmis;
        __builder.OpenComponent<Composants.MenuOptions>(39);
        __builder.AddComponentParameter(40, "NomOption", nomOption);
        __builder.AddComponentParameter(41, "Options", options);
        // Creating the callback with this as receiver makes Blazor re-render the dashboard after
        // OnOptionChanged completes.
        __builder.AddComponentParameter(42, "OptionChanged", EventCallback.Factory.Create<OptionTableauDeBord>(this, OnOptionChanged));
        __builder.AddComponentParameter(43, "HiddenOptions", nbDossiers <= 0);
        __builder.AddComponentParameter(44, "AfficherMenuDelegations", afficherMenuDelegations);
        __builder.AddComponentParameter(45, "AfficherMenuDiagrammeCirculaire", true);
        __builder.CloseComponent();
    };
}
