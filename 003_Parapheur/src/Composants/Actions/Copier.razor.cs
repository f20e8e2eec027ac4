/*
 * Button action that asks the server to copy each selected dossier and inserts a local clone at
 * the top of Dossiers for every copy that succeeded. The server reply must be the new numeric
 * identifier; the clone takes that identifier and the current local time as its creation date.
 */
using MudBlazor;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System;
using Microsoft.AspNetCore.Components;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Parapheur.Composants.Actions
{
  public partial class Copier : BoutonAction<Module.Parapheur.Modeles.Dossier>
  {
    protected override void OnInitialized()
    {
      Libelle = Resources.Copier;
      Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>";
      Type = Partage.Composants.IconBouton.TypeBouton.SecondaireAction;

      base.OnInitialized();
    }

    [Inject]
    private IDialogService DialogService { get; set; }

    [Inject]
    private HttpClient HttpClient { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    private bool AutoriseAction(Module.Parapheur.Modeles.Dossier dossier)
    {
      if (dossier is null)
      {
        return false;
      }

      // Only state 15 is accepted; a null dossier is refused just before this.
      List<int> etatAutorises = new() { 15 };

      return etatAutorises.Contains(dossier.Etat);
    }

    public override async Task<bool> Executer()
    {
      // Stops on a null or empty selection before the confirmation dialog opens.
      if (DossiersSelectionnes is null || !DossiersSelectionnes.Any())
      {
        Snackbar.Add(Resources.AucunDossierSelectionne, Severity.Warning);
        return false;
      }

      if (!await DemanderValidation(Resources.CopieDossier, ResourcesHelper.AdapterEtesVousSur(Resources.CopieDossierValidation)))
      {
        return false;
      }

      foreach (var dossier in DossiersSelectionnes)
      {
        var url = $"ParapheurDossiers/CopierParapheur?idMsg={dossier.Identifiant}";
        var requetePOST = await HttpClient.GetAsync(url);
        var idMsg = await requetePOST.Content.ReadAsStringAsync();

        // A body that does not parse as an int marks this copy as failed, and the loop moves on to
        // the next dossier.
        if (!int.TryParse(idMsg, out int identifiant))
        {
          Snackbar.Add(String.Format(Resources.CopierDossierImpossible, dossier.Libelle), Severity.Error);
          continue;
        }

        Modeles.Dossier dossierClone = dossier.Clone();

        // The creation date comes from the client clock in dd/MM/yyyy HH:mm:ss format, not from
        // the server.
        dossierClone.DateCreation = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
        dossierClone.Identifiant = identifiant;
        // Insert at index 0 puts the copy first in the list; the original dossier keeps its place.
        base.Dossiers.Insert(0, dossierClone);

        Snackbar.Add(string.Format(Resources.CopierDossierSuccess, dossier.Libelle), Severity.Success);
      }

      return true;
    }
  }
}
