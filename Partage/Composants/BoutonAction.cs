/*
 * Base component for an action on dossiers. Subclasses set the label, icon and options in
 * OnInitialized, then call the base, and may override Executer or EstDesactive. A click re-checks
 * EstDesactive and runs Executer. Only a true result raises OnActionTermine. The helpers update
 * the shared list and notify the page. Rendering depends on Affichage: a menu item, a card inside
 * a grid item, or a button that may be icon-only.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Modeles;

namespace Partage.Composants;

/// <summary>
/// Bouton d'une action sur les dossiers sélectionnés : il se dessine en barre d'outils, icône, élément de menu ou carte,
/// exécute l'action puis prévient la page (OnActionTermine).
/// </summary>
public class BoutonAction<TItem> : ComponentBase where TItem : class, IDossier
{
    [Inject] protected ISnackbar Snackbar { get; set; }
    [Inject] protected IDialogService DialogServiceAction { get; set; }

    /// <summary>
    /// This is the whole list shown by the page. Selection is read from each dossier's Selectionne
    /// flag.
    /// </summary>
    [Parameter] public List<TItem> Dossiers { get; set; } = new();
    [Parameter] public EventCallback<List<TItem>> DossiersChanged { get; set; }
    [Parameter] public EventCallback OnActionTermine { get; set; }
    [Parameter] public EventCallback<TItem> OnSupprimerDossier { get; set; }
    [Parameter] public EventCallback OnActualiserDossier { get; set; }
    [Parameter] public EventCallback OnClick { get; set; }
    [Parameter] public bool IsIcon { get; set; }
    [Parameter] public ModeAffichage Affichage { get; set; } = ModeAffichage.Barre;
    [Parameter] public int Etat { get; set; }
    [Parameter] public int Xs { get; set; } = 12;
    [Parameter] public int Lg { get; set; } = 6;
    [Parameter] public string BoutonId { get; set; }
    /// <summary>
    /// The getter falls back to Text or Primary.
    /// </summary>
    [Parameter] public Variant Variant { get => variante ?? Variant.Text; set => variante = value; }
    [Parameter] public Color Color { get => couleur ?? Color.Primary; set => couleur = value; }

    /// <summary>
    /// Apparence choisie par l'action ; sans choix, le type du bouton la donne.
    /// </summary>
    private Variant? variante;
    /// <summary>
    /// Like variante, it stays null until an action or the page sets it. IconBouton then receives
    /// null rather than the getter's fallback.
    /// </summary>
    private Color? couleur;

    [Parameter] public string Libelle { get; set; }
    /// <summary>
    /// Not a parameter: subclasses set it in OnInitialized.
    /// </summary>
    public string Icone { get; set; }
    public string Tooltip { get; set; }
    /// <summary>
    /// True by default, so an action with no selected dossier is disabled unless the subclass turns
    /// this off.
    /// </summary>
    public bool VerifierPresenceDossiers { get; set; } = true;
    [Parameter] public bool Desactiver { get; set; }
    public IconBouton.TypeBouton Type { get; set; }

    /// <summary>
    /// Each access builds a new list. Distinct drops a dossier listed twice.
    /// </summary>
    public List<TItem> DossiersSelectionnes => Dossiers?.Where(d => d.Selectionne).Distinct().ToList() ?? new List<TItem>();

    /// <summary>
    /// Disabled when the page forces it, or when the action needs a selection and there is none.
    /// </summary>
    public virtual bool EstDesactive() => Desactiver || (VerifierPresenceDossiers && DossiersSelectionnes.Count == 0);

    public virtual async Task<bool> Executer()
    {
        await OnClick.InvokeAsync();
        return true;
    }

    protected async Task Cliquer()
    {
        // This is checked again at click time, because the selection may have changed since the
        // last render.
        if (EstDesactive())
            return;
        // A false result, such as a cancelled dialog or a failure, skips OnActionTermine.
        if (await Executer())
            await OnActionTermine.InvokeAsync();
    }

    public async Task<bool> DemanderValidation(string titre, string question)
    {
        var dialogue = await DialogServiceAction.ShowAsync<ConfirmationDialog>(titre, new DialogParameters { { nameof(ConfirmationDialog.ContentText), question } });
        DialogResult resultat = await dialogue.Result;
        // The result is true only for a non-null result that was not cancelled.
        return resultat is { Canceled: false };
    }

    public async Task SupprimerDossier(TItem dossier)
    {
        // This removes the dossier from the page's list in place. The same list instance is then
        // sent through DossiersChanged, and after that OnSupprimerDossier receives the removed
        // dossier.
        Dossiers?.Remove(dossier);
        await DossiersChanged.InvokeAsync(Dossiers);
        await OnSupprimerDossier.InvokeAsync(dossier);
    }

    public Task SupprimerDossier(int identifiant)
    {
        TItem dossier = Dossiers?.FirstOrDefault(d => d.Identifiant == identifiant);
        // An identifier that matches no dossier does nothing.
        return dossier == null ? Task.CompletedTask : SupprimerDossier(dossier);
    }

    public async Task ActualiserDossiers()
    {
        await DossiersChanged.InvokeAsync(Dossiers);
        await OnActualiserDossier.InvokeAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        bool desactive = EstDesactive();
        var clic = EventCallback.Factory.Create(this, Cliquer);

        // Affichage is tested as flags, so a value that includes Menu or MenuItem renders a menu
        // item even if it also carries Carte or Grille.
        if (Affichage.HasFlag(ModeAffichage.Menu) || Affichage.HasFlag(ModeAffichage.MenuItem))
        {
            builder.OpenComponent<MudMenuItem>(0);
            builder.AddComponentParameter(1, "Icon", Icone);
            builder.AddComponentParameter(2, "Disabled", desactive);
            // MudMenuItem expects a MouseEventArgs callback, so a typed callback is built for the
            // same Cliquer method.
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, Cliquer));
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(texte => texte.AddContent(5, Libelle)));
            builder.CloseComponent();
            return;
        }

        if (Affichage.HasFlag(ModeAffichage.Carte) || Affichage.HasFlag(ModeAffichage.Grille))
        {
            builder.OpenComponent<MudItem>(6);
            builder.AddComponentParameter(7, "xs", Xs);
            builder.AddComponentParameter(8, "lg", Lg);
            // The card form never shows an icon-only button. Its width comes from Xs and Lg, which
            // default to 12 and 6.
            builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(item => Bouton(item, false, desactive, clic)));
            builder.CloseComponent();
            return;
        }

        // The icon-only form is used when IsIcon is set or Affichage is exactly Icone. Otherwise a
        // full toolbar button is drawn.
        Bouton(builder, IsIcon || Affichage == ModeAffichage.Icone, desactive, clic);
    }

    private void Bouton(RenderTreeBuilder builder, bool icone, bool desactive, EventCallback clic)
    {
        builder.OpenComponent<IconBouton>(10);
        builder.AddComponentParameter(11, "Id", BoutonId);
        builder.AddComponentParameter(12, "Libelle", Libelle);
        builder.AddComponentParameter(13, "Icon", Icone);
        builder.AddComponentParameter(14, "Type", Type);
        // The raw nullable fields are passed rather than the properties, so an unset variant or
        // colour reaches IconBouton as null.
        builder.AddComponentParameter(15, "Variant", variante);
        builder.AddComponentParameter(16, "Color", couleur);
        builder.AddComponentParameter(17, "Disabled", desactive);
        builder.AddComponentParameter(18, "IsIcon", icone);
        builder.AddComponentParameter(19, "OnClick", clic);
        builder.CloseComponent();
    }
}
