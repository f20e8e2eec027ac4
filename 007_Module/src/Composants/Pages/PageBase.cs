/*
 * Specializes the shared generic page for invoice folders of one EtatDossier. It supplies toolbar,
 * table and list render fragments, each wrapped in a fixed CascadingValue of the page so children
 * can call back into it. ChargerDossiers loads the saved search criteria for the state and
 * overrides the date criteria when the URL comes from the dashboard. It then fetches the folders
 * and either initialises the list and selects its first folder or applies table filtering from
 * EtatEnfant. AfficherMessage marks the clicked folder as the only selected one, shows the
 * currently displayed folders in a preview dialog and reloads once it closes. The TableauDossiers
 * and ListeBase references are set by the children's reference captures and used by both paths.
 */
using System.Collections.Generic;
using Authentification;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Facture.Modeles;
using Partage.Helpers;
using System.Text.Json;
using System.Linq;
using Partage.Composants.Tableau;
using Partage.Composants.Listes;
using Partage.Composants;
using System;
using Option = Module.Facture.Modeles.OptionsListeDossiers;
using System.Text.Json.Serialization;
using Partage.Helpers.Modeles;
using Microsoft.JSInterop;
using Newtonsoft.Json;

namespace Module.Facture.Composants.Pages;

public class PageBase : Partage.Composants.PageBase<Dossier>
{
  [Inject] IState<AuthentificationState> AuthentificationState { get; set; }
  [Inject] ClientApi.Recherche ClientRecherche { get; set; }
  [Inject] HttpClient HttpClient { get; set; }
  [Inject] ClientApi.Profil ClientProfil { get; set; }
  [Inject] ISnackbar Snackbar { get; set; }
  [Inject] Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }


  [Parameter] public RenderFragment ChildContent { get; set; }
  [Parameter] public EtatDossier EtatEnum { get; set; }
  [Parameter] public int EtatEnfant { get; set; }
  [Inject] public NavigationManager MyNavigationManager { get; set; }

  public List<Recherche>? Recherches { get; set; }
  /// <summary>
  /// Exposes the enum as its integer value, which is what ObtenirListeFacture receives.
  /// </summary>
  public override int Etat => (int)EtatEnum;

  public void ActualiserDossier()
  {
    // Children are given a new list instance holding the same folders before the re-render.
    Dossiers = new List<Dossier>(Dossiers);
    StateHasChanged();
  }

  public override async Task AfficherMessage(Dossier dossier)
  {
    if (dossier == null) return;

    DialogOptions options = new()
    { MaxWidth = MaxWidth.ExtraLarge, BackdropClick = false };

    // On mobile the options are replaced as a whole, so the width and backdrop settings are
    // dropped in favour of full screen.
    if (Partage.Helpers.Ui.EstMobile())
      options = new DialogOptions { FullScreen = true };

    DialogParameters parameters = new();
    // Clears the selection on every loaded folder so the clicked one ends up the only selected
    // folder.
    Dossiers.ForEach(d => d.Selectionne = false);
    dossier.Selectionne = true;

    // obtenir la liste des dossiers affiches
    List<Dossier> dossiersSelectionnes;
    // Table mode asks the grid asynchronously; list mode reads the list component reached through
    // the captured ListeBase.
    if (ModeTableau) dossiersSelectionnes = await TableauDossiers.ObtenirDossiersAffiches();
    else dossiersSelectionnes = ListeBase.ListeDossiers.Liste.ObtenirDossiersAffiches();
    parameters.Add(nameof(Dossiers), dossiersSelectionnes);
    parameters.Add("DossierCourant", dossier);
    parameters.Add(nameof(Etat), EtatEnum);
    parameters.Add("Titre", dossier.Nom);

    // Awaiting Result makes Actualiser run only after the dialog has closed.
    await DialogService.Show<Visualisation.DialogVisualisation>(string.Empty, parameters, options).Result;
    await Actualiser();
  }

  public override async Task ChargerDossiers()
  {
    try
    {
      if (EtatEnum == EtatDossier.Tout)
        return;

      Chargement = true;
      // The criteria are emptied and a render is forced before the await, so the loading state
      // shows without stale criteria.
      Recherches = new List<Recherche>();
      StateHasChanged();

      Recherches = await ClientRecherche.ChargerRecherche(EtatEnum, SessionStorage);

      if (NavigationDepuisTableauDeBord())
      {
        Recherche recherche = Recherches.FirstOrDefault(r => r.Nom == "DateDebut");
        // If DateDebut does not parse, dateDebut is DateTime.MinValue and that value is still
        // assigned to the criterion.
        DateTime.TryParse(DateDebut, out DateTime dateDebut);
        if (recherche != null)
          recherche.ValeurDate = dateDebut;

        Recherche rech = Recherches.FirstOrDefault(r => r.Nom == "DateFin");
        if (rech != null)
        {
          DateTime.TryParse(DateFin, out DateTime dateFin);
          rech.ValeurDate = dateFin;
        }
      }

      Dossiers = await ClientRecherche.ObtenirListeFacture(Recherches, Etat);

      // In list mode, failures while initialising the list or selecting its first folder are
      // swallowed, so loading still finishes.
      if (!ModeTableau)
        try
        {
          await ListeBase.ListeDossiers.Liste.Initialiser();
          await ListeBase.ListeDossiers.Liste.SelectionnerPremierDossier();
          StateHasChanged();
        }
        catch (Exception)
        {
        }
      else
      {
        // For example, EtatEnfant 3 filters the EtatLibelle column to equal
        // Helpers.Etat.ObtenirLibelle(3), while 0 or less clears all filters; a missing grid falls
        // back to a completed task.
        if (EtatEnfant > 0)
          await (TableauDossiers?.DefaultGrid?.FilterByColumnAsync("EtatLibelle", "equal", Helpers.Etat.ObtenirLibelle(EtatEnfant)) ?? Task.CompletedTask);
        else
          await (TableauDossiers?.DefaultGrid?.ClearFilteringAsync() ?? Task.CompletedTask);
      }

      OnChargerDossiers();
      Chargement = false;
      StateHasChanged();
    }
    catch (Exception exception)
    {
      // Any failure is logged, ends the loading state and is shown to the user as an error
      // snackbar.
      Console.WriteLine(exception);
      Chargement = false;
      Snackbar.Add(exception.Message, Severity.Error);
      StateHasChanged();
    }
  }

  protected override void OnInitialized()
  {
    IdModule = Facture.ObtenirIdentifiant();
    // The fragments are built once here, but they read Dossiers and EtatEnum at render time, so
    // later changes still show.
    ComposantBarreOutils = RenderBarreOutils();
    ComposantTableau = RenderTableau();
    ComposantListe = RenderListe();
    _ = EtatEnum;
    var _valeur = "";
    cleModeTableau = _valeur;

    base.OnInitialized();
  }

  public override IRecherche ConvertDynamicRecherche()
  {
    // Round-trips RechercheAvanceeBase through Newtonsoft JSON to turn it into a Recherche; the
    // dynamic variable holds the serialized string.
    dynamic recherche = JsonConvert.SerializeObject(RechercheAvanceeBase);
    return JsonConvert.DeserializeObject<Recherche>(recherche);
  }

  public void MettreAJourListeDossiers(List<Dossier> nouveauxDossiers)
  {
    Dossiers = nouveauxDossiers;
    StateHasChanged();
  }
  public Option ObtenirOptions(EtatDossier etat)
  {
    var options = new Option();
    return options;
  }
  /// <summary>
  /// Returns true for any URL containing "etat" anywhere, whether in the path or in the query.
  /// </summary>
  protected bool NavigationDepuisTableauDeBord()
  {
    List<string> options = ["etat"];
    var url = MyNavigationManager.Uri;
    return options.Any(c => url.Contains(c));
  }

  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    base.BuildRenderTree(builder);
  }

  private RenderFragment RenderBarreOutils() => builder =>
  {
    builder.OpenComponent<CascadingValue<PageBase>>(0);
    builder.AddComponentParameter(1, "Value", this);
    // With IsFixed the cascading value is not tracked for changes, so children receive this page
    // once and keep it.
    builder.AddComponentParameter(2, "IsFixed", true);
    builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(contenu =>
    {
      contenu.OpenComponent<Commun.BarreOutils>(4);
      contenu.AddComponentParameter(5, "Dossiers", Dossiers);
      contenu.AddComponentParameter(6, "Etat", EtatEnum);
      contenu.CloseComponent();
    }));
    builder.CloseComponent();
  };

  private RenderFragment RenderTableau() => builder =>
  {
    builder.OpenComponent<CascadingValue<PageBase>>(7);
    builder.AddComponentParameter(8, "Value", this);
    builder.AddComponentParameter(9, "IsFixed", true);
    builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(contenu =>
    {
      contenu.OpenComponent<Tableaux.TableauDossiers<Dossier>>(11);
      // Table clicks go straight to the dialog, unlike list clicks, which go through
      // ListeBase.OuvrirVisualisation.
      contenu.AddComponentParameter(12, "MessageClick", EventCallback.Factory.Create<Dossier>(this, AfficherMessage));
      contenu.AddComponentReferenceCapture(13, reference => TableauDossiers = (Tableaux.TableauDossiers<Dossier>)reference);
      contenu.CloseComponent();
    }));
    builder.CloseComponent();
  };

  private RenderFragment RenderListe() => builder =>
  {
    builder.OpenComponent<CascadingValue<PageBase>>(14);
    builder.AddComponentParameter(15, "Value", this);
    builder.AddComponentParameter(16, "IsFixed", true);
    builder.AddComponentParameter(17, "ChildContent", (RenderFragment)(contenu =>
    {
      contenu.OpenComponent<ListeBase>(18);
      contenu.AddComponentParameter(19, "Dossiers", Dossiers);
      // This reference is what AfficherMessage and ChargerDossiers use to reach the list
      // component.
      contenu.AddComponentReferenceCapture(20, reference => ListeBase = (ListeBase)reference);
      contenu.CloseComponent();
    }));
    builder.CloseComponent();
  };
}
