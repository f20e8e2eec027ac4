/*
 * Loads a list of dossiers (acts) for one workflow state, and shows them in a toolbar with either
 * a table or a list. It also opens a dialog to create, edit or view a single dossier.
 * ChargerDossiers first loads the classifications, then derives the subject, category and nature
 * lists from them, and only then fetches the dossiers. The derived lists are needed to fill each
 * dossier's subject label. OnInitialized builds three render fragments that cascade the page to
 * its children and capture the table and list component references. AfficherMessage and
 * ChargerDossiers later reach one of these two references, depending on ModeTableau. The Dossiers
 * list and the classification lists are shared state, read by the fragments at each render and
 * changed by loading and by dialog results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Newtonsoft.Json;
using Authentification.Store;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Commun;
using Module.Actes.Composants.Dialogs;
using Module.Actes.Composants.Tableaux;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using Module.Actes.Preparer.Dialogs;
using Module.Actes.Helpers;
using Microsoft.AspNetCore.Components.Web;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Listes;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Partage.Composants.Modeles;

namespace Module.Actes.Composants.Pages;

public class PageBase : Partage.Composants.PageBase<Dossier>
{
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public bool EstMenuElementsRecus { get; set; } // Utilisé pour la médiation avec la page de type "Visualisation"

    /// <summary>
    /// Exposes the enum as an int for the shared base page; the same value is passed to dialogs and
    /// to profile management.
    /// </summary>
    public override int Etat => (int)EtatEnum;

    [Parameter]
    public EtatDossier EtatEnum { get; set; }

    [Inject]
    private IState<AuthentificationState> AuthentificationState { get; set; }

    /// <summary>
    /// The three derived classification lists start empty and are replaced by ChargerDossiers; the
    /// fragments and dialogs read whichever instance is current when they run.
    /// </summary>
    public List<Classification> CategorieMatieres { get; set; } = [];

    [Inject]
    private ClientApi.Nomenclature ClientNomenclature { get; set; }

    [Inject]
    private ClientApi.Profil ClientProfil { get; set; }

    [Inject]
    private ClientApi.Rechercher ClientRecherche { get; set; }

    /// <summary>
    /// Starts true, so anything that depends on natures waits; it is set false once the
    /// classifications have been loaded.
    /// </summary>
    public bool ChargementNatures { get; set; } = true;

    public List<Classification> Classifications { get; set; } = [];
    
    [Inject]
    private HttpClient HttpClient { get; set; }

    public List<Classification> MatieresEnfants { get; set; } = [];

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    public List<Classification> Natures { get; set; } = [];

    /// <summary>
    /// Builds a new list instance holding the same dossiers before rerendering, so the page's list
    /// reference changes while the items stay the same.
    /// </summary>
    public void ActualiserDossier()
    {
        Dossiers = [.. Dossiers];
        
        StateHasChanged();
    }

    public override async Task AfficherMessage(Dossier dossier)
    {
        // A null dossier opens nothing and skips the final refresh.
        if (dossier == null)
        {
            return;
        }

        var fullScreen = false;

        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Medium,
            BackdropClick = false
        };

        if (Ui.EstMobile())
        {
            // On mobile the options are replaced entirely, which drops the medium width and the
            // backdrop-click setting; the fullScreen flag is also passed to the creation dialog.
            options = new DialogOptions
            {
                FullScreen = true,
            };

            fullScreen = true;
        }
        
        var parameters = new DialogParameters();

        Dossiers.ForEach(d => { d.Selectionne = false; }); // Déselectionne les dossiers pour les prochaines actions

        // The dialog receives the dossiers as currently displayed, taken from the table component
        // (asynchronously) or from the list, to match the active mode.
        List<Dossier> dossiersAffiches;
        
        if (ModeTableau)
        {
            dossiersAffiches = await TableauDossiers.ObtenirDossiersAffiches();
        }
        else
        {
            dossiersAffiches = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();
        }
        
        parameters.Add("Dossiers", dossiersAffiches);
        parameters.Add("DossierCourant", dossier);

        // Only the Preparer state opens the editing dialog, which needs the classification lists;
        // every other state opens the read-only visualisation dialog.
        if (EtatEnum == EtatDossier.Preparer)
        {
            parameters.Add("FullScreen", fullScreen);
            parameters.Add("MatieresEnfants", MatieresEnfants);
            parameters.Add("CategorieMatieres", CategorieMatieres);
            parameters.Add("Natures", Natures);

            var dialogResult = await DialogService.Show<DialogCreer>(dossier.Libelle, parameters, options).Result;

            // A list result mixes deletions and updates. For example, [A with Etat -1, B with Etat
            // 2] removes A from Dossiers by Identifiant and copies B's act data onto the displayed
            // B.
            if (dialogResult.Data is List<Dossier> lstDossierModifie)
            {
                var dossiers = lstDossierModifie.Where(d => d.Etat == -1).ToList();

                foreach (var item in dossiers)
                {
                    var dossierSupprime = Dossiers.FirstOrDefault(d => d.Identifiant == item.Identifiant);

                    // If no displayed dossier matches, FirstOrDefault yields null and Remove finds
                    // nothing to remove.
                    Dossiers.Remove(dossierSupprime);
                }

                foreach (var dossierMaj in lstDossierModifie.Except(dossiers).ToList())
                {
                    // Each remaining dossier must already be in Dossiers by Identifiant; otherwise
                    // the index is -1 and the indexer throws.
                    var indexDossier = Dossiers.IndexOf(Dossiers.FirstOrDefault(d => d.Identifiant == dossierMaj.Identifiant));

                    var dossierAffiche = Dossiers[indexDossier];

                    dossierAffiche.Actes = dossierMaj.Actes;
                    dossierAffiche.Libelle = dossierMaj.Actes.Nom;
                    dossierAffiche.DateDecision = dossierMaj.Actes.Transaction.ActDate.Value;
                    dossierAffiche.Nature = dossierMaj.Actes.NatureActeLong;
                    // The subject label is recomputed from the act's content code against the
                    // child subjects loaded in ChargerDossiers.
                    dossierAffiche.LibelleMatiere = ClassificationHelper.ObtenirLibelleMatiere(dossierMaj.Actes.Transaction.Content, MatieresEnfants);
                    dossierAffiche.Objet = dossierMaj.Actes.Transaction.Subject.ToString();
                }

                // Only the table needs an explicit refresh here; list mode relies on the
                // Actualiser call at the end.
                if (ModeTableau)
                {
                    await TableauDossiers.Actualiser();
                }
            }

            // Modifie le dossier dans les dossiers
            if (dialogResult.Data is Dossier dossierModifie)
            {
                // A single dossier result replaces the displayed entry in place, keeping its
                // position.
                var index = Dossiers.IndexOf(Dossiers.FirstOrDefault(d => d.Identifiant == dossierModifie.Identifiant));
            
                Dossiers[index] = dossierModifie;

                if (ModeTableau)
                {
                    await TableauDossiers.Actualiser();
                }
            }
        }
        else
        {
            // The page itself is passed, so the dialog can reach this page's members.
            parameters.Add("Page", this);
            parameters.Add("Etat", Etat);
            parameters.Add("Titre", dossier.Libelle);
            parameters.Add("EstMenuElementsRecus", EstMenuElementsRecus);
        
            await DialogService.Show<DialogVisualisation>(string.Empty, parameters, options).Result;
        }

        // Runs after either dialog closes, including when it is closed without a result.
        await Actualiser();
    }

    public override async Task ChargerDossiers()
    {
        try
        {
            // The return still goes through the finally block, so Chargement is reset and
            // OnChargerDossiers(true) is raised even though nothing is loaded.
            if (EtatEnum == EtatDossier.ToutRemonter)
            {
                return;
            }

            Chargement = true;
            ChargementNatures = true;

            // Rendering before the first await shows the loading state while the classifications
            // and dossiers are fetched.
            StateHasChanged();

            // Classifications must come first: AlimentationDossier needs MatieresEnfants to build
            // subject labels.
            Classifications = await ClientNomenclature.ChargerClassifications();

            MatieresEnfants = ClassificationHelper.ChargerMatieresEnfants(Classifications);
            CategorieMatieres = ClassificationHelper.ChargerCategorieMatieres(Classifications);
            Natures = ClassificationHelper.ChargerNatures(Classifications);

            ChargementNatures = false;

            string rechercheTemp =
                JsonConvert.SerializeObject(RechercheAvanceeBase); // On sérialise à RechercheAvanceeBase pour conserver les valeurs saisies

            // The JSON round trip also turns the dynamic search into a concrete Recherche copy, so
            // the date changes below do not alter RechercheAvanceeBase.
            var recherche = JsonConvert.DeserializeObject<Recherche>(rechercheTemp);

            var restreindre = false;

            // Either bound alone switches the creation date to a custom range; a bound that fails
            // to parse leaves the copied value unchanged.
            if (!string.IsNullOrEmpty(DateDebut) || !string.IsNullOrEmpty(DateFin))
            {
                restreindre = true;

                recherche.DateCreation.Code = CodeDate.Personnalisee;

                if (!string.IsNullOrEmpty(DateDebut) && DateTime.TryParse(DateDebut, out DateTime dateDebut))
                {
                    recherche.DateCreation.DateDebut = dateDebut;
                }

                if (!string.IsNullOrEmpty(DateFin) && DateTime.TryParse(DateFin, out DateTime dateFin))
                {
                    // On ajoute une journée et on enlève une seconde car
                    // on veut les dossiers jusqu'à 23:59:59 de la date de fin

                    recherche.DateCreation.DateFin = dateFin.AddDays(1).AddSeconds(-1);
                }
            }

            // The flag tells the dashboard navigation handling whether an explicit date range was
            // applied.
            await GestionNavigationDepuisTableauDeBord(recherche, restreindre);

            Dossiers = await ClientRecherche.ChargerRecherche(EtatEnum, recherche, EstMenuElementsRecus);

            // Fills the derived display fields on the freshly loaded dossiers.
            AlimentationDossier();

            if (!ModeTableau)
            {
                // In list mode, initialising the list and selecting its first dossier can fail
                // without stopping the load; the exception is swallowed.
                try
                {
                    await ListeBase.ListeDossiers.Liste.Initialiser();
                    await ListeBase.ListeDossiers.Liste.SelectionnerPremierDossier();

                    StateHasChanged();
                }
                catch (Exception)
                {
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);

            // Any failure in loading leaves an empty list rather than the previous results.
            Dossiers = [];
        }
        finally
        {
            Chargement = false;
            OnChargerDossiers(true);
        }
    }        

    /// <summary>
    /// Builds a new Recherche from the current search values through a JSON round trip.
    /// </summary>
    public override IRecherche ConvertDynamicRecherche()
    {
        var rechercheTemp = JsonConvert.SerializeObject(RechercheAvanceeBase);

        return JsonConvert.DeserializeObject<Recherche>(rechercheTemp);
    }

    public override async Task GestionProfilsPredefinis()
    {
        await ClientProfil.GestionProfilsPredefinis(Etat);
    }

    /// <summary>
    /// Column options depend on the state and the menu. For example, Recu disables selection, and
    /// the received-elements menu hides five columns and shows the reply state instead.
    /// </summary>
    public OptionsListeDossiers ObtenirOptions(EtatDossier etat)
    {
        var optionsListeDossiers = new OptionsListeDossiers();

        if (etat == EtatDossier.Recu)
        {
            optionsListeDossiers.Selection = false;
        }

        if (EstMenuElementsRecus)
        {
            optionsListeDossiers.DateDeDecision = false;
            optionsListeDossiers.Redacteur = false;
            optionsListeDossiers.Objet = false;
            optionsListeDossiers.Classification = false;
            optionsListeDossiers.Etat = false;
            optionsListeDossiers.EtatReponse = true;
        }

        return optionsListeDossiers;
    }

    public override async Task<DialogResult> OuvrirDialogRechercheAvanceeModule(string titre, DialogParameters parametres, DialogOptions options)
    {
        // Adds the state to the caller's parameter set so the search dialog knows which state it
        // filters.
        parametres.Add("Etat", Etat);
        return await DialogService.Show<RechercheAvancee>(PartageResources.RechercheAvancee, parametres, options).Result;
    }

    protected override void OnInitialized()
    {
        // The fragments are created once here; they read the current fields each time they render,
        // not the values at creation.
        IdModule = Actes.ObtenirIdentifiant();

        ComposantBarreOutils = RenderBarreOutils();
        ComposantTableau = RenderTableau();
        ComposantListe = RenderListe();

        // The key selects where table mode is stored for each state; states not listed get an
        // empty key.
        cleModeTableau = EtatEnum switch
        {
            EtatDossier.Viser => "actesViserTableau",
            EtatDossier.Signer => "actesSignerTableau",
            EtatDossier.Preparer => "actesPreparerTableau",
            EtatDossier.Historique => "actesHistoriqueTableau",
            EtatDossier.Suivi => "actesSuiviTableau",
            _ => string.Empty
        };

        // Called last, so the fragments and the key are set before the base initialisation runs.
        base.OnInitialized();
    }

    // Alimentation de la date de la décision
    private void AlimentationDossier()
    {
        if (Dossiers == null || !Dossiers.Any())
        {
            return;
        }
        
        foreach (var dossier in Dossiers)
        {
            if (dossier.Actes == null)
            {
                continue;
            }

            if (dossier.Actes.Transaction == null)
            {
                continue;
            }

            // Only dossiers with both Actes and a Transaction get a decision date; ActDate must
            // hold a value here.
            dossier.DateDecision = dossier.Actes.Transaction.ActDate.Value;

            // Without content or without loaded child subjects, the existing label is kept.
            if (!string.IsNullOrEmpty(dossier.Actes.Transaction.Content) && MatieresEnfants.Any())
            {
                dossier.LibelleMatiere = ClassificationHelper.ObtenirLibelleMatiere(dossier.Actes.Transaction.Content, MatieresEnfants);
            }

            // An empty subject leaves the previous Objet in place.
            if (!string.IsNullOrEmpty(dossier.Actes.Transaction.Subject))
            {
                dossier.Objet = dossier.Actes.Transaction.Subject;
            }
        }
    }

    private RenderFragment RenderBarreOutils()
    {
        return builder =>
        {
            // IsFixed cascades the page once without tracking changes, which holds because the
            // value is always this instance. Sequence numbers stay distinct across the three
            // fragments (0–27).
            builder.OpenComponent<CascadingValue<PageBase>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "IsFixed", true);
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<BarreOutils>(4);
                // Dossiers is read when the fragment runs, so a reassigned list reaches the
                // toolbar at the next render.
                contenu.AddComponentParameter(5, "Dossiers", Dossiers);
                contenu.AddComponentParameter(6, "Etat", EtatEnum);
                contenu.AddComponentParameter(7, "MatieresEnfants", MatieresEnfants);
                contenu.AddComponentParameter(8, "Natures", Natures);
                contenu.AddComponentParameter(9, "CategorieMatieres", CategorieMatieres);
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment RenderTableau()
    {
        return builder =>
        {
            builder.OpenComponent<CascadingValue<PageBase>>(10);
            builder.AddComponentParameter(11, "Value", this);
            builder.AddComponentParameter(12, "IsFixed", true);
            builder.AddComponentParameter(13, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<Tableaux.TableauDossiers<Dossier>>(14);
                // Row clicks in the table go to AfficherMessage for that dossier.
                contenu.AddComponentParameter(15, "MessageClick",
                    EventCallback.Factory.Create<Dossier>(this, async (Dossier d) => { await AfficherMessage(d); }));
                // The captured reference is what AfficherMessage and ChargerDossiers use in table
                // mode.
                contenu.AddComponentReferenceCapture(16, valeur =>
                {
                    TableauDossiers = (Tableaux.TableauDossiers<Dossier>)valeur;
                });
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }

    private RenderFragment RenderListe()
    {
        return builder =>
        {
            builder.OpenComponent<CascadingValue<PageBase>>(17);
            builder.AddComponentParameter(18, "Value", this);
            builder.AddComponentParameter(19, "IsFixed", true);
            builder.AddComponentParameter(20, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<ListeBase>(21);
                contenu.AddComponentParameter(22, "Dossiers", Dossiers);
                contenu.AddComponentParameter(23, "Etat", EtatEnum);
                contenu.AddComponentParameter(24, "MatieresEnfants", MatieresEnfants);
                contenu.AddComponentParameter(25, "Natures", Natures);
                contenu.AddComponentParameter(26, "CategoriesMatieres", CategorieMatieres);
                // The captured list component is used in list mode to read the displayed dossiers
                // and to initialise the selection.
                contenu.AddComponentReferenceCapture(27, valeur =>
                {
                    ListeBase = (ListeBase)valeur;
                });
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
}
