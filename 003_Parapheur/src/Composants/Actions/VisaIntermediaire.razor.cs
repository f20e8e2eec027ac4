/*
 * Button action that adds one or more intermediate visa users to a single selected dossier.
 * EstDesactive allows it only for one dossier in state 12 or 13, for a user holding the 86-Viser
 * or 86-Signer role and, when a current step exists, having rights on it. Executer re-checks the
 * dossier, lets the user pick people in DialogListeUtilisateurs and posts one request per person.
 * It then either reloads the next steps and refreshes the list, or removes the dossier.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Composants.Dialog;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;

namespace Module.Parapheur.Composants.Actions
{
  public partial class VisaIntermediaire : BoutonAction<Module.Parapheur.Modeles.Dossier>
  {
    [Inject]
    public HttpClient HttpClient { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Inject]
    public IDialogService DialogService { get; set; }

    [Inject]
    public Module.Parapheur.ClientApi.Dossier ClientDossier { get; set; }
    
    [Inject]
    public Natures ClientNatures { get; set; }

    [Inject]
    public IState<AuthentificationState> AuthentificationState { get; set; }

    /// <summary>
    /// Allowed states for EstDesactive; AutoriseAction repeats the same two values in its switch.
    /// </summary>
    private List<int> etatAutorises = new() { 13, 12 };

    protected override void OnInitialized()
    {
      Libelle = "Visa intermédiaire";
      Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 12c2.21 0 4-1.79 4-4s-1.79-4-4-4-4 1.79-4 4 1.79 4 4 4zm-9-2V7H4v3H1v2h3v3h2v-3h3v-2H6zm9 4c-2.67 0-8 1.34-8 4v2h16v-2c0-2.66-5.33-4-8-4z\"/>";

      base.OnInitialized();
    }

    private bool AutoriseAction(Module.Parapheur.Modeles.Dossier dossier)
    {
      if (dossier is null)
      {
        return false;
      }

      // Any earlier step with TypeEtape 1 blocks the action, whatever the state.
      if (dossier.EtapePrecedentes.Any(e => e.TypeEtape == 1))
      {
        return false;
      }

      return dossier.Etat switch
      {
        12 => true,
        13 => true,
        _ => false,
      };
    }

    public override bool EstDesactive()
    {
      if (base.EstDesactive())
      {
        return true;
      }

      if (!DossiersSelectionnes.All(d => etatAutorises.Contains(d.Etat)))
      {
        return true;
      }

      // Several selected dossiers always disable the button, since Executer only handles the
      // first.
      if (DossiersSelectionnes.Count > 1)
      {
        return true;
      }

      IEnumerable<string> roles = AuthentificationState.Value.Authentification.Roles;

      // Either role is enough; the button is disabled only when both are missing.
      if (!roles.Any(m => m == "86-Viser"))
      {
        if (!roles.Any(m => m == "86-Signer"))
        {
          return true;
        }
      }

      Module.Parapheur.Modeles.Avatar etapeEnCours = DossiersSelectionnes.FirstOrDefault()?.EtapeEnCours;
      if (etapeEnCours != null)
      {
        // With a current step, the result follows its UtilisateurPossedeDroit flag; with none, the
        // button stays enabled.
        return !etapeEnCours.UtilisateurPossedeDroit;
      }

      return false;
    }

    public override async Task<bool> Executer()
    {
      var dossier = DossiersSelectionnes.First();

      if (!AutoriseAction(dossier))
      {
        Snackbar.Add(Resources.ActionImpossible, Severity.Warning);
        return false;
      }

      var authentification = AuthentificationState.Value.Authentification;

      // The user-loading task is started here and handed to the dialog without being awaited,
      // built from the organisation, the service identifier (cast to Element<long>) and the
      // dossier.
      var taskChargerUtilisateurs = ClientNatures.ObtenirUtilisateursVisaIntermediaire(authentification.Organisation.Identifiant, ((Authentification.Modeles.Element<long>)authentification.Service).Identifiant, dossier);

      var dialogOptions = new DialogOptions()
      {
        MaxWidth = MaxWidth.ExtraLarge,
        FullWidth = true,
        FullScreen = Partage.Helpers.Ui.EstMobileOuPortrait()
      };

      var parametres = new DialogParameters() { { "TaskChargerUtilisateurs", taskChargerUtilisateurs }, { "SelectionMultiple", true } };
      var choix = await DialogService.Show<DialogListeUtilisateurs>(base.Libelle, parametres, dialogOptions).Result;

      if (choix.Canceled)
      {
        return false;
      }

      // Data must be a HashSet<Utilisateur>; null or any other type ends the action with false.
      HashSet<Utilisateur> utilisateursSelectionnes = choix.Data as HashSet<Utilisateur>;
      if (utilisateursSelectionnes is null)
      {
        return false;
      }

      bool estAjoute = false;

      foreach (Utilisateur utilisateurSelectionne in utilisateursSelectionnes)
      {
        var url = $"ParapheurDossiers/AjouterVisaIntermediaire?idMsg={dossier.Identifiant}&idUtilisateurVisaIntermediaire={utilisateurSelectionne.Identifiant}";
        var requetePOST = await HttpClient.PostAsync(url, new StringContent(""));
        var reponse = await requetePOST.Content.ReadAsStringAsync();

        // Success needs the trimmed, lower-cased body to equal true; a failure for one user does
        // not stop the others.
        if (reponse.ToLower().Trim() != "true")
        {
          Snackbar.Add(string.Format(Resources.VisaIntermediaireImpossible, utilisateurSelectionne.ToString(), dossier.Libelle), Severity.Error);
          continue;
        }

        estAjoute = true;
        Snackbar.Add(string.Format(Resources.VisaIntermediaireSuccess, utilisateurSelectionne.ToString(), dossier.Libelle), Severity.Success);
      }

      // estAjoute turns true once at least one user was added; if none succeeded, nothing is
      // refreshed.
      if (!estAjoute)
      {
        return false;
      }

      // With Etat 200 the dossier stays and only its next steps are refreshed from the server;
      // otherwise it is removed and true is returned.
      if (Etat == 200)
      {
        var id = dossier.Identifiant;
        var dossierRetrouve = await ClientDossier.ChargerDossier(id);

        if (dossierRetrouve != null)
        {
          dossier.EtapesSuivantes.Clear();
          dossier.EtapesSuivantes.AddRange(dossierRetrouve.EtapesSuivantes);
        }

        await ActualiserDossiers();
        return false;
      }

      await SupprimerDossier(dossier);

      return true;
    }
  }
}
