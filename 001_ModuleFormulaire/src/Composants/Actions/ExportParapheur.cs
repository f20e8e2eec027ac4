using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using Module.Formulaire.ClientApi;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.Modeles;
using MudBlazor;
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using Partage.Composants;

namespace Module.Formulaire.Composants.Actions
{
  /// <summary>
  /// Menu action exporting one form to the parapheur. It works on the single selected dossier of a
  /// list, or on DossierCourant inside the visualisation dialog.
  /// </summary>
  public class ExportParapheur : BoutonAction<Dossier>
  {
    /// <summary>
    /// Identifiant du référent formulaire
    /// </summary>
    [Parameter]
    public int IdReferentFormulaire { get; set; }
    /// <summary>
    /// Identifiant du référent configuration
    /// </summary>
    [Parameter]
    public int IdReferentConfiguration { get; set; }
    /// <summary>
    /// Identifant de l'iframe
    /// </summary>
    [Parameter]
    public String IdIframe { get; set; }

    /// <summary>
    /// Indique si composant est utilisé depuis le dialog de visualisation
    /// </summary>
    [Parameter]
    public Boolean EstDialogVisualisation { get; set; }
    [Inject]
    public ClientApi.Preparer ClientPreparer { get; set; }
    [Inject]
    public IState<AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Indique si l'utilisateur a le droit d'exporter vers le parapheur
    /// </summary>
    private bool droitExportParapheur;

    /// <summary>
    /// Dossier courant
    /// </summary>
    [Parameter]
    public Dossier DossierCourant { get; set; } = new Dossier();

    /// <summary>
    /// OnInitialized
    /// </summary>    
    protected override void OnInitialized()
    {
      Libelle = "Export vers Parapheur";
      Icone = PartageResources.IconParapheurGris;
      var authentification = AuthentificationState.Value.Authentification;

      // The export right comes only from the role code "86", compared as a string.
      droitExportParapheur = authentification.Roles.Any(m => m == "86");

      // Si l'export se fait depuis le dialog de visualisation, ne pas vérifier 
      // la présence de dossiers sélectionnés
      if (EstDialogVisualisation)
      {
        VerifierPresenceDossiers = false;
      }
      // Désactivation du bouton si l'utilisateur n'a pas les droits pour exporter et si aucun formulaire n'est sélectionné
      Desactiver = !droitExportParapheur || ObtenirIdFormulaire() == 0;

      base.OnInitialized();
    }

    /// <summary>
    /// Détermine si le bouton doit être désactivé
    /// </summary>
    /// <returns>Vrai si le bouton doit être désactivé</returns>
    public override bool EstDesactive()
    {
      // Recomputed on each call because the selection can change after initialisation.
      Desactiver = !droitExportParapheur || ObtenirIdFormulaire() == 0;
      return Desactiver;
    }
    [Inject]
    public ClientApi.ModeleFormulaire ClientModeleFormulaire { get; set; }
    [Inject]
    public ClientApi.FormulaireUtilisateur ClientFormulaireUtilisateur { get; set; }
    [Inject]
    public IDialogService DialogService { get; set; }
    [Inject]
    public IJSRuntime JsRuntime { get; set; }


    /// <summary>
    /// Exporter vers le parapheur
    /// </summary>
    public override async Task<bool> Executer()
    {
      // Recupération du formulaire
      Module.Formulaire.Modeles.ModeleFormulaire modeleformulaire = await ClientModeleFormulaire.ChargerModele(ObtenirIdModeleFormulaire());

      // Si le typeExport du modèle n'est pas 'exportParapheur', demande à l'utilisateur de choisir le type de conversion
      if (modeleformulaire.TypeExport != "ExportParapheur")
      {
        // A conversion configuration is asked for only when the model has none stored (null, empty
        // or "{}").
        if ((String.IsNullOrEmpty(modeleformulaire.TypeExportConfiguration) || modeleformulaire.TypeExportConfiguration == "{}") && modeleformulaire.TypeExport != "ExportParapheur")
        {

          // Option d'affichage de la boite de dialogue
          DialogOptions options = new DialogOptions() { MaxWidth = MaxWidth.Medium, BackdropClick = false };

          // Passage des paramètres à la boite de dialogue
          DialogParameters parametres = new DialogParameters { { "IdReferentFormulaire", IdReferentFormulaire }, { "IdReferentConfiguration", IdReferentConfiguration } };

          // Affichage de la boite de dialogue
          var dialog = await DialogService.Show<DialogExportParapheur>(string.Empty, parametres, options).Result;

          // Si l'utilisateur a annulé, arrêt du traitement d'export
          if (dialog.Canceled)
          {
            return false;
          }

          // Validation que la boite de dialogue retourne bien une instance de ExportVersParapheurConfiguration
          var exportVersParapheurConfiguration = dialog.Data as ExportVersParapheurConfiguration;

          if (exportVersParapheurConfiguration is null)
          {
            Snackbar.Add("La configuration de l'export est incorrecte", MudBlazor.Severity.Error);
            return false;
          }

          // Conversion et affectation de la configuration de l'export au modèle de formulaire
          modeleformulaire.TypeExportConfiguration = JsonConvert.SerializeObject(exportVersParapheurConfiguration);
        }
      }

      // Si la méthode a été appelée depuis le dialog de visualisation, enregistrer le formulaire
      // (les données présentes dans le formulaire ne sont pas automatiquement transmise lors du clique sur le bouton)
      if (!String.IsNullOrEmpty(IdIframe))
      {
        // forcerExport is true, so the save messages speak of export whatever the model settings.
        int? result = await ClientFormulaireUtilisateur.Enregistrer(DossierCourant, modeleformulaire, IdIframe, JsRuntime, Snackbar, true);

        // Null means the save failed and its error was already shown, so the export stops.
        if (result is null)
        {
          return false;
        }
        else
        {
          // Si on exporte un dossier, il s'agit de l'export au format PDF, le fichier PDF a déjà été généré
          // lors de l'appel au service FormulaireUtilisateurController.Enregistrer (paramètre exportModeleFormulaire à true)
          // Donc on n'appelle pas la méthode suivante
          if (modeleformulaire.TypeExport == "ExportParapheur")
          {
            return true;
          }
        }
      }

      // Le code suivant est nécessaire dans le cas d'un modeleFormulaire dont le
      // TypeExport n'est pas ExportParapheur
      await ClientPreparer.ExporterVersParapheur(new List<int> { ObtenirIdFormulaire() }, Snackbar, -1, modeleformulaire.TypeExportConfiguration);
      return await base.Executer();
    }

    /// <summary>
    /// Renvoi l'identifiant du dossier sélectionné ouu affiché dansle dialog de visualisation
    /// </summary>
    /// <returns>Identifiant du formulaire</returns>
    private int ObtenirIdFormulaire()
    {
      if (!EstDialogVisualisation)
      {
        if (DossiersSelectionnes.Count != 1)
        {
          return 0;
        }
        return DossiersSelectionnes.First().Identifiant;
      }
      else
      {
        return DossierCourant.Identifiant;
      }
    }
    /// <summary>
    /// Renvoi l'identifiant du modèle du dossier sélectionné ouu affiché dansle dialog de visualisation
    /// </summary>
    /// <returns>Identifiant du formulaire</returns>
    private int ObtenirIdModeleFormulaire()
    {
      if (!EstDialogVisualisation)
      {
        if (DossiersSelectionnes.Count != 1)
        {
          return 0;
        }
        return DossiersSelectionnes.First().IdentifiantFormulaire;
      }
      else
      {
        return DossierCourant.IdentifiantFormulaire;
      }
    }
  }
}
