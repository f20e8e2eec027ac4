/*
 * Button action that visas the selected dossiers. It asks for confirmation, then handles each
 * dossier in turn. When a dossier needs a certificate, the user picks one and it is verified
 * before the visa API is called. SupprimerDossier runs and a success message appears only after
 * every visa has succeeded. The first failure stops processing and shows an error snackbar.
 */
using Microsoft.AspNetCore.Components;
using Module.Helios.Modeles;
using MudBlazor;
using System.Net.Http.Json;
using Partage.Composants;
using Partage.Composants.Certificats;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
namespace Module.Helios.Viser.Actions;

public class Viser : BoutonAction<Dossier>
{
    [Inject]
    private CertificatService CertificatService { get; set; } = default!;

    [Inject]
    private ClientApi.Preparer ClientPreparer { get; set; } = default!;

    [Inject]
    private ClientApi.Viser ClientViser { get; set; } = default!;

    [Inject]
    private HttpClient HttpClient { get; set; } = default!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = default!;

    public override async Task<bool> Executer()
    {
        // This is the default text for several dossiers. With exactly one dossier selected, it is
        // replaced by the single-dossier text formatted with that dossier's Libelle.
        var acquitement = Resources.ConfirmationEnvoiDossier;
        if (DossiersSelectionnes.Count == 1)
        {
            acquitement = string.Format(Resources.ConfirmationEnvoiUnDossier, DossiersSelectionnes.First().Libelle);
        }
        // If the user declines, no dossier is visaed and the action returns false.
        if (!await DemanderValidation(Resources.EnvoyerDossier, ResourcesHelper.AdapterEtesVousSur(acquitement)))
            return false;
        // Visas run one at a time in selection order. The first false result shows an error
        // snackbar that requires interaction and then returns. No dossier then reaches
        // SupprimerDossier, including ones already visaed in this loop.
        foreach (var dossier in DossiersSelectionnes)
        {
            var viserStatut = await ViserDossier(dossier);
            if (!viserStatut)
            {
                Snackbar.Add(PartageResources.ErreurAuthentificationParCertificat, Severity.Error, config => { config.RequireInteraction = true; config.CloseAfterNavigation = true; });
                return false;
            }
        }
        // This loop is reached only when every dossier's visa returned true.
        foreach (var dossier in DossiersSelectionnes)
        {
            await SupprimerDossier(dossier);
        }
        Snackbar.Add($"{Resources.EnvoiDossierSuccesLibelle}", Severity.Success);
        return true;
    }

    /// <summary>
    /// When no certificate is required, the visa API result is returned directly. Otherwise the
    /// chosen certificate is checked against the inherited Etat, and a failed check returns false
    /// before any visa call.
    /// </summary>
    public async Task<bool> ViserDossier(Dossier dossier)
    {
        var preparer = await ClientPreparer.VerifierCertificatRequis(dossier.Identifiant);
        if (!preparer)
        {
            return await ClientViser.ViserDossier(dossier.Identifiant);
        }
        else
        {
            var certificatResult = await CertificatService.ChoisirCertificat();
            var viserStatut = await ClientPreparer.VerifierCertificat(certificatResult, Etat);
            if (!viserStatut)
            {
                return false;
            }
            else
            {
                var viserResult = await ClientViser.ViserDossier(dossier.Identifiant);
                return viserResult;
            }
        }
    }
    /// <summary>
    /// The label, SVG path markup, button type and variant are all set before base.OnInitialized,
    /// so the base sees them.
    /// </summary>
    protected override void OnInitialized()
    {
        Libelle = Resources.Viser;
        this.Icone = """
                <path d="M0 0h24v24H0z" fill="none"/><path d="M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z"/>
                """;
        this.Type = IconBouton.TypeBouton.Principale;
        this.Variant = MudBlazor.Variant.Filled;
        base.OnInitialized();
    }
}
