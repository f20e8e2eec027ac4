using Fluxor;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Parapheur.Composants.Actions
{
  public partial class Signer : BoutonAction<Module.Parapheur.Modeles.Dossier>
  {
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }
    [Inject]
    public IDialogService DialogService { get; set; }

    private List<int> etatAutorises = new() { 12 };

    protected override void OnInitialized()
    {
      Libelle = Resources.ActionLibelleSigner;
      Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M18.41 5.8L17.2 4.59c-.78-.78-2.05-.78-2.83 0l-2.68 2.68L3 15.96V20h4.04l8.74-8.74 2.63-2.63c.79-.78.79-2.05 0-2.83zM6.21 18H5v-1.21l8.66-8.66 1.21 1.21L6.21 18zM11 20l4-4h6v4H11z\"/>";
      Type = IconBouton.TypeBouton.Primaire;
      Variant = MudBlazor.Variant.Filled;

      base.OnInitialized();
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

      if (DossiersSelectionnes.All(d => (d.EtapeEnCours?.UtilisateurEstAssistant ?? false) && !d.PossedeUneSignatureManuscrite))
      {
        return true;
      }

      return false;
    }

    public override async Task<bool> Executer()
    {
      string message = ResourcesHelper.MessageDossiersASigner(DossiersSelectionnes.Count);

      int dossiersAvecDelegation = DossiersSelectionnes.Count(dossier => dossier.EtapeEnCours.UtilisateurPossedeDroitParDelegation);

      if (dossiersAvecDelegation >= 1)
      {
        message = ResourcesHelper.AdapterEtesVousSur(String.Format(Resources.ConfirmationDossiersASignerAvecDelegations, DossiersSelectionnes.Count, dossiersAvecDelegation));
      }

      // Message de confirmation
      if (!await DemanderValidation(Resources.TitreSignature, message))
      {
        return false;
      }

      DialogOptions dialogOptions;

      if (!Partage.Helpers.Ui.EstMobile())
      {
        dialogOptions = new DialogOptions()
        {
          MaxWidth = MaxWidth.ExtraExtraLarge,
          BackdropClick = false,
        };
      }
      else
      {
        dialogOptions = new DialogOptions
        {
          FullScreen = true
        };
      }
      var parametres = new DialogParameters() { { "Dossiers", DossiersSelectionnes } };
      var choix = await DialogService.Show<Module.Parapheur.Signer.Composants.DialogSigner>(Resources.TitreSignature, parametres, dialogOptions).Result;

      if (choix.Canceled)
      {
        return false;
      }

      HashSet<int> dossiersSuiviObservateurSigne = choix.Data as HashSet<int>;
      if (dossiersSuiviObservateurSigne is null)
      {
        return false;
      }

      foreach (var identifiant in dossiersSuiviObservateurSigne)
      {
        await SupprimerDossier(identifiant);
      }

      return true;
    }
  }
}
