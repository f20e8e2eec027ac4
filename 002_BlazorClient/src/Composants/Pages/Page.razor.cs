/*
 * Hosts the dossiers for one EtatDossier. At initialization it builds three render fragments, for
 * the toolbar, the table and the list, and wraps each child in a fixed CascadingValue of this
 * page. It also sets a per-state key for the table mode. ChargerDossiers copies the advanced
 * search into a Recherche through a JSON round trip, fetches the matching dossiers for the current
 * state, and reinitializes the list view when not in table mode. AfficherMessage opens
 * DialogVisualisation on the dossiers the active view displays, then refreshes through Actualiser
 * once the dialog closes.
 */
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Template.Composants.Dialogs;
using Module.Template.Composants.Commun;
using Module.Template.Composants.Tableaux;
using Module.Template.Modeles;
using Newtonsoft.Json;
using Microsoft.AspNetCore.Components;
using Partage.Helpers.Modeles;

namespace Module.Template.Composants.Pages;

public class PageBase : Partage.Composants.PageBase<Dossier>
{
    [Parameter]
    public EtatDossier EtatEnum { get; set; }

    /// <summary>
    /// Exposes the enum as the int the base class works with. An Etat of 0 makes ChargerDossiers
    /// return before any request is sent.
    /// </summary>
    public override int Etat => (int)EtatEnum;
    [Inject] private ClientApi.Profil ClientProfil { get; set; }

    [Inject] private ClientApi.Recherche ClientRecherche { get; set; }

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    public override async Task AfficherMessage(Dossier dossier)
    {
        if (dossier == null)
        {
            return;
        }

        DialogOptions options = new()
        {
            MaxWidth = MaxWidth.Large,
            BackdropClick = false
        };


        // On mobile the options object is replaced outright. The large width and the disabled
        // backdrop click are dropped, and full screen is used instead.
        if (Partage.Helpers.Ui.EstMobile())
        {
            options = new DialogOptions()
            {
                FullScreen = true,
            };
        }

        var parameters = new DialogParameters();
        // Only the clicked dossier stays flagged: every loaded dossier is cleared first, then this
        // one is set.
        Dossiers.ForEach(d => { d.Selectionne = false; });
        dossier.Selectionne = true;

        List<Dossier> listeDossiers;
        // The dialog receives the dossiers the active view currently displays, taken from the
        // table or from the list's inner component.
        if (ModeTableau)
        {
            listeDossiers = await TableauDossiers.ObtenirDossiersAffiches();
        }
        else
        {
            listeDossiers = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();
        }

        parameters.Add("Dossiers", listeDossiers);
        parameters.Add("DossierCourant", dossier);
        parameters.Add("Etat", EtatEnum);
        parameters.Add("Page", this);
        parameters.Add("Titre", dossier.Libelle);

        // Awaiting Result waits until the dialog closes, and only then is the page refreshed.
        await DialogService.Show<DialogVisualisation>(string.Empty, parameters, options).Result;
        await Actualiser(true);
    }

    public override async Task ChargerDossiers()
    {
        try
        {
            if (Etat == 0)
            {
                return;
            }

            // Sets the loading flag and forces a render before the request, so the loading state
            // can show while it runs.
            Chargement = true;
            StateHasChanged();
            // Serializing and then deserializing copies the advanced search into a typed
            // Recherche. The copy is null when the serialized value is JSON null.
            string valeur = JsonConvert.SerializeObject(RechercheAvanceeBase);
            var recherche = JsonConvert.DeserializeObject<Recherche>(valeur);
            var envoyerDate = GestionParametresDate(recherche?.DateCreation);
            await GestionNavigationDepuisTableauDeBord(recherche, envoyerDate);
            Dossiers = await ClientRecherche.ChargerRecherche((EtatDossier)Etat, recherche, SessionStorage);
            tousLesDossiers = Dossiers;
            if (!ModeTableau)
            {
                try
                {
                    // In list mode the list component is reinitialized with the new data. Any
                    // exception from this step is swallowed, so it never reaches the outer
                    // handler.
                    await ListeBase.ListeDossiers.Liste.Initialiser();
                    StateHasChanged();
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception e)
        {
            // Errors are only written to the console, and the page keeps the Dossiers it had
            // before.
            Console.WriteLine(e);
        }
        finally
        {
            // Runs on every path, including the early return when Etat is 0 and any caught
            // exception.
            OnChargerDossiers(true);
        }
    }


    /// <summary>
    /// Uses the same JSON round trip as ChargerDossiers and returns the typed copy as an
    /// IRecherche.
    /// </summary>
    public override IRecherche ConvertDynamicRecherche()
    {
        var valeur = JsonConvert.SerializeObject(RechercheAvanceeBase);
        return JsonConvert.DeserializeObject<Recherche>(valeur);
    }

    public override async Task GestionProfilsPredefinis()
    {
        await ClientProfil.GestionProfilsPredefinis(Etat);
    }

    public override Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
    {
        return base.OuvrirDialogRechercheAvanceeModule(titre, parametres, options);
    }

    protected override void OnInitialized()
    {
        this.IdModule = Module.Template.Template.ObtenirIdentifiant();
        ComposantBarreOutils = RenderBarreOutils();
        ComposantTableau = RenderTableau();
        ComposantListe = RenderListe();
        // EtatA, EtatB and EtatC each map to their own table-mode key. Any other state gets an
        // empty key.
        var cleTableau = EtatEnum switch
        {
            EtatDossier.EtatA => "templateRecuTableau",
            EtatDossier.EtatB => "templateViserTableau",
            EtatDossier.EtatC => "templateSignerTableau",
            _ => string.Empty
        };
        this.cleModeTableau = cleTableau;
        // The fragments and the key are assigned before base.OnInitialized runs, so the base class
        // already sees them set.
        base.OnInitialized();
    }


    /// <summary>
    /// Returns the default options, with Etat switched off only for EtatC.
    /// </summary>
    public OptionsListeDossiers ObtenirOptions(EtatDossier etat)
    {
        OptionsListeDossiers options = new();

        if (etat == EtatDossier.EtatC)
            options.Etat = false;
        return options;
    }

    private RenderFragment RenderBarreOutils() => builder =>
    {
        builder.OpenComponent<CascadingValue<PageBase>>(0);
        builder.AddComponentParameter(1, "Value", this);
        // IsFixed means the cascade does not track changes to the value. The value is this page
        // instance, which does not change.
        builder.AddComponentParameter(2, "IsFixed", true);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<BarreOutils>(4);
            contenu.AddComponentParameter(5, "Etat", EtatEnum);
            contenu.AddComponentParameter(6, "Dossiers", Dossiers);
            contenu.AddComponentParameter(7, "DossiersChanged",
                EventCallback.Factory.Create<List<Dossier>>(this, (List<Dossier> valeur) => { Dossiers = valeur; }));
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private RenderFragment RenderTableau() => builder =>
    {
        builder.OpenComponent<CascadingValue<PageBase>>(8);
        builder.AddComponentParameter(9, "Value", this);
        builder.AddComponentParameter(10, "IsFixed", true);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<TableauDossiers<Dossier>>(12);
            contenu.AddComponentParameter(13, "MessageClick",
                EventCallback.Factory.Create<Dossier>(this, async (Dossier d) => await AfficherMessage(d)));
            // Captures the table instance so AfficherMessage can ask it which dossiers it
            // currently displays.
            contenu.AddComponentReferenceCapture(14, valeur => { TableauDossiers = (TableauDossiers<Dossier>)valeur; });
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private RenderFragment RenderListe() => builder =>
    {
        builder.OpenComponent<CascadingValue<PageBase>>(15);
        builder.AddComponentParameter(16, "Value", this);
        builder.AddComponentParameter(17, "IsFixed", true);
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<ListeBase>(19);
            // Only Dossiers is passed as a parameter; ListeBase reaches the page itself through
            // the cascade.
            contenu.AddComponentParameter(20, "Dossiers", Dossiers);
            // Captures ListeBase so AfficherMessage and ChargerDossiers can reach its
            // ListeDossiers.
            contenu.AddComponentReferenceCapture(21, valeur => { ListeBase = (ListeBase)valeur; });
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
