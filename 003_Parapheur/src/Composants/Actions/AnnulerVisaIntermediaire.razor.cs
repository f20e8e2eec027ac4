/*
 * Button action that removes the intermediate visa from the first selected dossier after a
 * confirmation dialog. Executer asks the user, calls ClientDossier.AnnulerVisaIntermediaire, and
 * reports the outcome in a snackbar. On success it either reloads the dossier's next steps and
 * refreshes the list, or removes the dossier from the list, and only the removal path returns
 * true.
 */
using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Parapheur.Composants.Actions
{
  public partial class AnnulerVisaIntermediaire : BoutonAction<Module.Parapheur.Modeles.Dossier>
  {
    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private Module.Parapheur.ClientApi.Dossier ClientDossier { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Inject]
    public IState<Authentification.Store.AuthentificationState> AuthentificationState { get; set; }

    protected override void OnInitialized()
    {
      Libelle = Resources.AnnulerVisaIntermediaire;
      Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M14 12c0-1.1-.9-2-2-2s-2 .9-2 2 .9 2 2 2 2-.9 2-2zm-2-9c-4.97 0-9 4.03-9 9H0l4 4 4-4H5c0-3.87 3.13-7 7-7s7 3.13 7 7-3.13 7-7 7c-1.51 0-2.91-.49-4.06-1.3l-1.42 1.44C8.04 20.3 9.94 21 12 21c4.97 0 9-4.03 9-9s-4.03-9-9-9z\"/>";
      Type = IconBouton.TypeBouton.Primaire;
      Variant = MudBlazor.Variant.Filled;

      base.OnInitialized();
    }

    public override async Task<bool> Executer()
    {
      // First needs a non-empty selection; any other selected dossiers are ignored.
      var dossier = DossiersSelectionnes.First();

      string message = ResourcesHelper.AdapterEtesVousSur(Resources.ConfirmationSuppressionVisaIntermediaire);
      var ecranConfirmation = new DialogParameters { { "ContentText", message } };
      var confirmationDialog = await DialogService.Show<Partage.Composants.ConfirmationDialog>("Confirmation", ecranConfirmation).Result;

      // Closing or cancelling the dialog stops here, before any server call is made.
      if (confirmationDialog.Canceled)
      {
        return false;
      }

      var reussi = await ClientDossier.AnnulerVisaIntermediaire(dossier.Identifiant);

      if (!reussi)
      {
        // The failure is written to the console and shown as an error, and the dossier stays in
        // the list unchanged.
        var messageErreur = string.Format(Resources.ErreurSuppressionVisaIntermediaire, dossier.Libelle);
        Console.WriteLine(messageErreur);
        Snackbar.Add(messageErreur, Severity.Error);
        return false;
      }

      Snackbar.Add(string.Format(Resources.SuccesSuppressionVisaIntermediaire, dossier.Libelle), Severity.Success);

      // When Etat is 200 the dossier is kept: its EtapesSuivantes are cleared and refilled in
      // place from the reloaded copy, so the object already in the list shows the new steps, and
      // false is returned.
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
