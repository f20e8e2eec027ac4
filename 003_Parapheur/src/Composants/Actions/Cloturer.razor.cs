/*
 * Button action that closes the selected dossiers through the server. EstDesactive disables the
 * button unless every selected dossier is in an allowed state and, when intervention on others'
 * dossiers is off, is owned by the current user. Executer asks once for confirmation, then
 * re-checks each dossier with AutoriseAction before calling the close endpoint. Closed dossiers
 * are removed from the list one at a time, and failures are reported per dossier without stopping
 * the loop.
 */
using Fluxor;
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Actions
{
  /// <summary>
  /// Classe permettant de gérer le bouton cloturer.
  /// </summary>
  public partial class Cloturer : BoutonAction<Module.Parapheur.Modeles.Dossier>
  {
    [Inject]
    private IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// States in which closing is allowed, shared by EstDesactive and AutoriseAction.
    /// </summary>
    private List<int> etatAutorises = new() { 2, 3, 8, 14 };

    protected override void OnInitialized()
    {
      Libelle = Resources.ActionLibelleCloturer;
      Icone = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M14.5 14.2l2.9 1.7-.8 1.3L13 15v-5h1.5v4.2zM22 14c0 4.41-3.59 8-8 8-2.02 0-3.86-.76-5.27-2H4c-1.15 0-2-.85-2-2V9c0-1.12.89-1.96 2-2v-.5C4 4.01 6.01 2 8.5 2c2.34 0 4.24 1.79 4.46 4.08.34-.05.69-.08 1.04-.08 4.41 0 8 3.59 8 8zM6 7h5v-.74C10.88 4.99 9.8 4 8.5 4 7.12 4 6 5.12 6 6.5V7zm14 7c0-3.31-2.69-6-6-6s-6 2.69-6 6 2.69 6 6 6 6-2.69 6-6z\"/>";

      base.OnInitialized();
    }

    /// <summary>
    /// Checks one dossier and shows the warning for the first failing rule: null, a state outside
    /// etatAutorises, or, when AutoriserInterventionDossier is false, a user who is not the owner.
    /// </summary>
    private bool AutoriseAction(Module.Parapheur.Modeles.Dossier dossier)
    {
      if (dossier is null)
      {
        Snackbar.Add(Resources.CloturerErreurDossierVide, Severity.Warning);
        return false;
      }

      if (!etatAutorises.Contains(dossier.Etat))
      {
        Snackbar.Add(string.Format(Resources.CloturerErreurMauvaisEtat, dossier.Libelle), Severity.Warning);
        return false;
      }

      if (!Parapheur.Configuration.AutoriserInterventionDossier)
      {
        if (!dossier.EstProprietaire(AuthentificationState.Value.Authentification.Utilisateur.Identifiant))
        {
          Snackbar.Add(string.Format(Resources.CloturerErreurDroits, dossier.Libelle), Severity.Warning);
          return false;
        }
      }

      return true;
    }

    public override bool EstDesactive()
    {
      if (base.EstDesactive())
      {
        return true;
      }

      if (!DossiersSelectionnes.All((dossier) => etatAutorises.Contains(dossier.Etat)))
      {
        return true;
      }

      var idUtilisateur = AuthentificationState.Value.Authentification.Utilisateur.Identifiant;
      // When AutoriserInterventionDossier is true the lambda holds for every dossier, so ownership
      // only matters when it is false.
      if (!DossiersSelectionnes.All((dossier) => Parapheur.Configuration.AutoriserInterventionDossier || dossier.EstProprietaire(idUtilisateur)))
      {
        return true;
      }

      if (Parapheur.Configuration.AutoriserInterventionDossier)
      {
        // Only dossiers whose Selectionne flag is set are checked; if any of them has
        // EstSuiviObservateur set, the button is disabled.
        if (!DossiersSelectionnes.Where(d => d.Selectionne).All((d) => !d.EstSuiviObservateur))
        {
          return true;
        }
      }
      return false;
    }

    public override async Task<bool> Executer()
    {
      // The plural message carries the count, so three selected dossiers format
      // ConfirmationDossiersACloturer with 3.
      string message = DossiersSelectionnes.Count > 1 ? string.Format(Resources.ConfirmationDossiersACloturer, DossiersSelectionnes.Count) : Resources.ConfirmationDossierACloturer;

      message = ResourcesHelper.AdapterEtesVousSur(message);

      // Message de confirmation
      if (!await DemanderValidation(Resources.TitreCloturer, message))
      {
        return false;
      }

      foreach (var dossier in DossiersSelectionnes)
      {
        // A refused dossier gets both AutoriseAction's own warning and ActionImpossible, then is
        // skipped.
        if (!AutoriseAction(dossier))
        {
          Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
          continue;
        }

        var url = $"ParapheurDossiers/CloturerDossier?idMsg={dossier.Identifiant}";

        var requeteGET = await HttpClient.GetAsync(url);
        var reponse = await requeteGET.Content.ReadAsStringAsync();

        // Only a body equal to true after trimming and lower-casing counts as success, so True
        // followed by a newline passes and any other text is reported as an error.
        if (reponse.ToLower().Trim() != "true")
        {
          Snackbar.Add(string.Format(Resources.CloturerErreur, dossier.Libelle), Severity.Error);
          continue;
        }

        await SupprimerDossier(dossier);
        Snackbar.Add(string.Format(Resources.CloturerSucces, dossier.Libelle), Severity.Success);
      }

      // True is returned even when every dossier failed or was skipped.
      return true;
    }
  }
}
