/*
 * Code-behind for a form-model configuration component. It keeps a JavaScript builder in sync with
 * the form model held by the cascaded GestionModeleFormulaire parent. After each render it copies
 * the builder's components into that model once the builder is marked loaded. On the first render
 * it shows the builder. It also builds a ticketed preview URL for an iframe.
 */
using Authentification.Modeles;
using Authentification.Store;
using Compatibilite;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Formulaire.Composants.GestionModeleFormulaire;

public partial class Configuration : ComponentBase
{
    /// <summary>
    /// OnClickPreview sets afficherPreview and chargementPreview; chargementPreview stays true only
    /// while the URL is built and the iframe awaited.
    /// </summary>
    private bool afficherPreview;
    private string idIframePreview = "iframe-preview";
    private string? urlIframePreview;
    private bool chargementPreview;

    private IEnumerable<int>? selectedIdsNature
    {
        // Reads and writes go straight to the shared model, so this component keeps no copy of the
        // selection.
        get => GestionModeleFormulaire.ModeleFormulaire.IdsNature;
        set => GestionModeleFormulaire.ModeleFormulaire.IdsNature = value.ToList();
    }

    [Inject] public IJSRuntime JsRuntime { get; set; } = null!;

    [Inject] ResourcesHelper ResourcesHelper { get; set; } = null!;

    [Inject] protected IState<AuthentificationState> AuthentificationState { get; set; } = null!;

    [CascadingParameter]
    public GestionModeleFormulaire GestionModeleFormulaire { get; set; } = null!;

    [Inject] public V4 CompatibiliteV4 { get; set; } = null!;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This check comes before the first-render branch, so on the first render the model
        // components are read before BuilderCharge is set below.
        if (GestionModeleFormulaire.BuilderCharge)
        {
            GestionModeleFormulaire.ModeleFormulaire.Components = await GestionModeleFormulaire.ObtenirComponentsBuilder();
        }
        if (firstRender)
        {
            // With no components, destroyBuilder runs before afficherFormioBuilder receives null.
            if (GestionModeleFormulaire.ModeleFormulaire.Components == null)
            {
                await JsRuntime.InvokeVoidAsync("destroyBuilder");
            }
            await JsRuntime.InvokeVoidAsync("afficherFormioBuilder", GestionModeleFormulaire.ModeleFormulaire.Components);
            GestionModeleFormulaire.BuilderCharge = true;
        }
        // Actualiser runs after every render, including the first.
        GestionModeleFormulaire.Actualiser();
        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task OnClickPreview()
    {
        chargementPreview = true;
        afficherPreview = true;
        Authentification.Modeles.Authentification auth = AuthentificationState.Value.Authentification;
        string token = GestionModeleFormulaire.ModeleFormulaire.Token;
        // A null or empty token falls back to "preview", giving the path Form/preview/true.
        if (string.IsNullOrEmpty(token))
        {
            token = "preview";
        }
        urlIframePreview = await CompatibiliteV4.ConstruireUrlCompleteAvecTicket(auth.Utilisateur.NomUtilisateur, "Form/" + token + "/true");
        await JsRuntime.InvokeVoidAsync("attendreIframe", idIframePreview);
        chargementPreview = false;
    }

    private void OnCheckSessionRequired(bool value)
    {
        GestionModeleFormulaire.ModeleFormulaire.IsSessionRequired = value;
        // Clearing the session requirement also clears IsReferentIncluded; setting it leaves that
        // flag unchanged.
        if (!value) GestionModeleFormulaire.ModeleFormulaire.IsReferentIncluded = false;
    }
}
