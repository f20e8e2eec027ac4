using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Partage.Composants;

using Module.Helios.ClientApi;
using Module.Helios.Modeles;
using Dossier = Module.Helios.Modeles.Dossier;

using MudBlazor;
using System.Net.Http;
using Partage.Composants.Helpers;

namespace Module.Helios.Composants.Dialogs;

/// <summary>
/// La boite de dialogue de refus des dossiers
/// </summary>
public class DialogRefuser : ComponentBase
{
    #region Proprietes

    private const int LongueurMax = 250;
    public bool Chargement { get; set; }

    public int Progression { get; set; }

    [Parameter]
    public List<Dossier> Dossiers { get; set; } = [];

    #endregion

    #region Injections

    [Inject]
    private ClientApi.Viser ClientViser { get; set; } = null!;
    [Inject]
    private IDialogService DialogService { get; set; } = null!;
    [Inject]
    private ISnackbar Snackbar { get; set; } = null!;
    [Inject]
    private HttpClient HttpClient { get; set; } = null!;
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    #endregion
    #region Attributs instanciés
    /// <summary>
    /// L'instance de l'objet de dialogue auquel est lié cette boite de dialogue
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    #endregion

    #region Attributs privés
    private string motifRefus = "";
    private bool verificationText = true;
    #endregion

    #region Méthodes

    protected override async Task OnInitializedAsync()
    {
        try
        {
            Chargement = true;
            VerifierTexte(motifRefus);
        }
        finally
        {
            Chargement = false;
            await base.OnInitializedAsync();
        }
    }

    /// <summary>
    /// Champ obligatoire
    /// </summary>
    /// <param name="value"></param>
    private void VerifierTexte(string value)
    {
        motifRefus = value;
        verificationText = string.IsNullOrEmpty(motifRefus);
    }


    /// <summary>
    /// Fermer la boite de dialogue
    /// </summary>
    private void Cancel() => MudDialog.Cancel();
    /// <summary>
    /// Refuser les dossiers un par un
    /// </summary>
    private async Task<List<Dossier>> RefuserDossiers()
    {
        List<Dossier> dossiersRefuses = [];
        foreach (Dossier dossier in Dossiers)
        {
            Progression++;
            StateHasChanged();
            bool result = await ClientViser.RefuserDossier(dossier.Identifiant, motifRefus);
            if (!result)
            {
                Snackbar.Add(string.Format(Resources.NonRefusDossier, dossier.Libelle), Severity.Error);
            }
            else
            {
                dossier.Commentaire = motifRefus;
                dossiersRefuses.Add(dossier);
            }
        }

        return dossiersRefuses;
    }

    private async Task Submit()
    {
        List<Dossier> result = await RefuserDossiers();
        MudDialog.Close(DialogResult.Ok(result));
    }

    private Color CouleurLongueur()
    {
        if (string.IsNullOrEmpty(motifRefus) || motifRefus.Length <= LongueurMax)
            return Color.Default;

        return Color.Error;
    }

    #endregion

    #region Rendu

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "Style", "width:35vw");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)RendreTitre);
        builder.AddAttribute(3, "DialogContent", (RenderFragment)RendreContenu);
        builder.AddAttribute(4, "DialogActions", (RenderFragment)RendreActions);
        builder.CloseComponent();
    }

    private void RendreTitre(RenderTreeBuilder builder)
    {
        builder.OpenComponent<CustomDialogTitle>(0);
        builder.AddComponentParameter(1, "MudDialog", MudDialog);
        builder.AddComponentParameter(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
        builder.CloseComponent();
    }

    private void RendreContenu(RenderTreeBuilder builder)
    {
        if (Chargement)
        {
            builder.OpenComponent<Partage.Composants.Chargement>(0);
            builder.CloseComponent();
            return;
        }

        if (Progression > 0)
        {
            builder.OpenComponent<MudText>(1);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(0, Resources.RefusEnCours)));
            builder.CloseComponent();
            builder.AddMarkupContent(3, " ");
            builder.OpenComponent<MudProgressLinear>(4);
            builder.AddComponentParameter(5, "Color", Color.Primary);
            builder.AddComponentParameter(6, "Value", (double)Progression);
            builder.AddComponentParameter(7, "Min", 0d);
            builder.AddComponentParameter(8, "Max", (double)Dossiers.Count);
            builder.AddComponentParameter(9, "Class", "my-7");
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<MudItem>(10);
        builder.AddComponentParameter(11, "xs", 12);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)RendreSaisieMotif);
        builder.CloseComponent();
        builder.AddMarkupContent(13, " ");
        builder.OpenComponent<MudItem>(14);
        builder.AddAttribute(15, "ChildContent", (RenderFragment)RendreCompteur);
        builder.CloseComponent();
    }

    private void RendreSaisieMotif(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudTextField<string>>(0);
        builder.AddComponentParameter(1, "Immediate", true);
        builder.AddComponentParameter(2, "Required", true);
        builder.AddComponentParameter(3, "RequiredError", PartageResources.SaisieObligatoire);
        builder.AddComponentParameter(4, "Label", Resources.MotifRefus);
        builder.AddComponentParameter(5, "Variant", Variant.Text);
        builder.AddComponentParameter(6, "Value", motifRefus);
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, VerifierTexte));
        builder.AddComponentParameter(8, "Lines", 10);
        builder.CloseComponent();
    }

    private void RendreCompteur(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudText>(0);
        builder.AddComponentParameter(1, "Color", CouleurLongueur());
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(texte =>
        {
            texte.AddContent(0, motifRefus?.Length);
            texte.AddContent(1, " / ");
            texte.AddContent(2, LongueurMax.ToString());
        }));
        builder.CloseComponent();
    }

    private void RendreActions(RenderTreeBuilder builder)
    {
        if (Progression != 0)
            return;

        builder.OpenComponent<IconBouton>(0);
        builder.AddComponentParameter(1, "Libelle", PartageResources.Valider);
        builder.AddComponentParameter(2, "Color", Color.Primary);
        builder.AddComponentParameter(3, "Variant", Variant.Filled);
        builder.AddComponentParameter(4, "Type", IconBouton.TypeBouton.Valider);
        builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, Submit));
        builder.AddComponentParameter(6, "Disabled", verificationText);
        builder.CloseComponent();
        builder.AddMarkupContent(7, " ");
        builder.OpenComponent<IconBouton>(8);
        builder.AddComponentParameter(9, "Libelle", PartageResources.Annuler);
        builder.AddComponentParameter(10, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
        builder.AddComponentParameter(11, "Type", IconBouton.TypeBouton.Annuler);
        builder.AddComponentParameter(12, "OnClick", EventCallback.Factory.Create(this, Cancel));
        builder.CloseComponent();
    }

    #endregion
}
