/*
 * List action that puts a visa on selected dossiers. The user first confirms. If the server lists
 * authorized certificate serial numbers for the first selected dossier, the user must pick a local
 * certificate whose serial number is in that list. Each dossier is then checked against the server
 * state and moved on only if it is waiting for a server-liberatoire visa. Every selected dossier
 * is afterwards passed to SupprimerDossier.
 */
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

using MudBlazor;

using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;

using Module.Actes.ClientApi;

namespace Module.Actes.Viser.Actions;

public class Viser : BoutonAction<Modeles.Dossier>
{
    [Inject]
    public IDialogService DialogService { get; set; }
    [Inject]
    public Module.Actes.ClientApi.Viser ClientViser { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Choisi le certificat sur la machine en cours d'utilisation
    /// </summary>
    private async Task<Certificat> ChoisirCertificat()
    {
        // Centered, large dialog that a backdrop click cannot close; on mobile it is replaced by a
        // full-screen dialog.
        DialogOptions options = new DialogOptions { Position = DialogPosition.Center, BackdropClick = false, MaxWidth = MaxWidth.Large };
        if (Partage.Helpers.Ui.EstMobile()) { options = new DialogOptions { Position = DialogPosition.Center, FullScreen = true }; }

        var parametres = new DialogParameters
        {
            { nameof(DialogCertificats.AfficherCertificatsDistants), false }
        };
        // AfficherCertificatsDistants is passed as false.
        var dialog = DialogService.Show<DialogCertificats>("Selection certificat", parametres, options);

        // The same Result task is awaited twice, which returns the same outcome. A certificate is
        // returned only when the data is a Certificat and the dialog was not cancelled.
        if (((await dialog.Result).Data is Certificat certificat) && (!(await dialog.Result).Canceled))
        {
            return certificat;
        }
        // Cancelling or closing without a certificate throws OperationCanceledException, which
        // propagates out of Executer.
        throw new System.OperationCanceledException("Certif annulé");
    }

    /// <summary>
    /// Execute l'action de viser un ou plusieurs dossier(s)
    /// </summary>
    /// <returns>True : tout s'est bien passé !</returns>
    public override async Task<bool> Executer()
    {
        // The confirmation text depends on the number of selected dossiers. A refusal returns
        // false before any server call.
        string msg = ResourcesHelper.MessageDossiersAViser(DossiersSelectionnes.Count);
        if (!(await DemanderValidation("Viser", msg))) return false;

        // On controle les certifs
        System.Collections.Generic.List<string> idCertificatsAutorises =
            await ClientViser.DoitPresenterCertificat(DossiersSelectionnes.First().Identifiant);
        // S'il existe un ou plusieurs identifiants de certificat
        // On force le choix du certif côté poste utilisateur
        if (idCertificatsAutorises.Any())
        {
            // A mismatch aborts the whole action before any dossier is changed.
            Certificat certif = await ChoisirCertificat();

            if (certif != null && !idCertificatsAutorises.Contains(certif.NumeroSerie))
            {
                // A certificate outside the authorized list shows an error and returns false.
                Snackbar.Add(PartageResources.ErreurAuthentificationParCertificat, Severity.Error);
                return false;
            }
        }

        // Each dossier's state is read from the server, not taken from the local model. A dossier
        // in the wrong state gets an error message but does not stop the loop.
        foreach (var doc in DossiersSelectionnes)
        {
          if (await ClientViser.ObtenirEtat(doc.Identifiant) != (int)Modeles.EtatDossier.EnAttenteVisaServeurLiberatoire)
          {
            Snackbar.Add(string.Format(Module.Actes.Resources.ViserErreurEtat, doc.Libelle), Severity.Error);
          }
          else
          {
            // Only dossiers in EnAttenteVisaServeurLiberatoire reach ModifierEtat.
            await ClientViser.ModifierEtat(doc.Identifiant);
            Snackbar.Add(string.Format(Module.Actes.Resources.ViserSucces, doc.Libelle), Severity.Success);
          }
        }

        // Runs after all visas, for every selected dossier, including those rejected for their
        // state.
        foreach (var dossier in DossiersSelectionnes)
        {
            await SupprimerDossier(dossier);
        }

        // Returns true even when some dossiers failed the state check.
        return true;
    }

    protected override void OnInitialized()
    {
        // Label, SVG path icon, list type and styling are all set before base.OnInitialized runs.
        Libelle = Module.Actes.Resources.Viser;
        Icone = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
        Type = IconBouton.TypeBouton.Liste;
        Color = MudBlazor.Color.Primary;
        Variant = MudBlazor.Variant.Filled;

        base.OnInitialized();
    }

    /// <summary>
    /// Construit l'interface graphique du composant sélection de dossiers
    /// </summary>
    /// <param name="__builder"></param>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        base.BuildRenderTree(__builder);
    }
}
