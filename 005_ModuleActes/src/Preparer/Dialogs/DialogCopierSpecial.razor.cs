/*
 * Shows a dialog of checkboxes, one per field of an act plus one each for its document and its
 * annexes, and returns the user's choices. The dialog's render tree is built by hand in
 * BuildRenderTree, and Option builds each checkbox. Each checkbox is bound to one bool property of
 * a single CopieSpecialDialogResult created in OnInitializedAsync. Valider closes the dialog with
 * that object as an Ok result. Cancel, reached from both the title's close button and the Annuler
 * button, closes it with no data.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Module.Actes.Modeles;
using Partage.Composants.Helpers;

namespace Module.Actes.Preparer.Dialogs;

public class DialogCopierSpecial : ComponentBase
{
    /// <summary>
    /// Inline style that Option applies to every checkbox label through MudText.
    /// </summary>
    private const string StyleLibelle = "font-size: 11.904px; font-weight: 500;";
    /// <summary>
    /// SVG path markup that is passed as the Icon of the Valider button.
    /// </summary>
    private const string IconeValider = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41z\"/>";
    private const string IconeAnnuler = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Dialog instance cascaded by MudBlazor; Cancel and Valider close the dialog through it, and
    /// it is also handed to the title component.
    /// </summary>
    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    /// <summary>
    /// Single object edited in place by every checkbox and returned as-is on Valider.
    /// </summary>
    private CopieSpecialDialogResult CopieSpecialDialogResult;

    protected override async Task OnInitializedAsync()
    {
        // Created before the first render, because Option reads its properties; Numero starts true
        // and its checkbox is disabled, so the user cannot clear it.
        CopieSpecialDialogResult = new CopieSpecialDialogResult();
        CopieSpecialDialogResult.Numero = true;
        await base.OnInitializedAsync();
    }

    private void Cancel()
    {
        // Closes the dialog as cancelled, so the caller receives no CopieSpecialDialogResult.
        MudDialog.Cancel();
    }

    private void Valider()
    {
        // The Ok result carries the same instance the checkboxes wrote to, with whatever they hold
        // at click time.
        MudDialog.Close(DialogResult.Ok(CopieSpecialDialogResult));
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers restart at 0 inside each RenderFragment lambda because every fragment
        // has its own builder.
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(0);
            titre.AddAttribute(1, "MudDialog", MudDialog);
            // Creating the callback with this as receiver makes the component re-render after the
            // handler runs.
            titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(2, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.AddMarkupContent(0, "<h6>Informations</h6>");
            contenu.OpenComponent<MudGrid>(1);
            contenu.AddAttribute(2, "Class", "liste-entete");
            contenu.AddAttribute(3, "ChildContent", (RenderFragment)(grille =>
            {
                // The final true disables the Numero checkbox, so its preset value cannot be
                // changed.
                grille.AddContent(0, Option("Numéro", CopieSpecialDialogResult.Numero, valeur => CopieSpecialDialogResult.Numero = valeur, true));
                grille.AddContent(1, Option("Date décision", CopieSpecialDialogResult.DateDecision, valeur => CopieSpecialDialogResult.DateDecision = valeur));
                grille.AddContent(2, Option("Nature", CopieSpecialDialogResult.Nature, valeur => CopieSpecialDialogResult.Nature = valeur));
                grille.AddContent(3, Option("Matière", CopieSpecialDialogResult.Matiere, valeur => CopieSpecialDialogResult.Matiere = valeur));
                grille.AddContent(4, Option("Objet", CopieSpecialDialogResult.Objet, valeur => CopieSpecialDialogResult.Objet = valeur));
            }));
            contenu.CloseComponent();

            // Numbering continues from 4 so that no two frames in this fragment share a sequence
            // number.
            contenu.AddMarkupContent(4, "<h6>Pièce(s) jointe(s)</h6>");
            contenu.OpenComponent<MudGrid>(5);
            contenu.AddAttribute(6, "Class", "liste-entete");
            contenu.AddAttribute(7, "ChildContent", (RenderFragment)(grille =>
            {
                grille.AddContent(0, Option("Document", CopieSpecialDialogResult.Document, valeur => CopieSpecialDialogResult.Document = valeur));
                grille.AddContent(1, Option("Annexe(s)", CopieSpecialDialogResult.Annexes, valeur => CopieSpecialDialogResult.Annexes = valeur));
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(3, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<IconBouton>(0);
            actions.AddAttribute(1, "Libelle", PartageResources.Valider);
            actions.AddAttribute(2, "Variant", Variant.Filled);
            actions.AddAttribute(3, "Color", Color.Primary);
            actions.AddAttribute(4, "Type", IconBouton.TypeBouton.Valider);
            actions.AddAttribute(5, "Icon", IconeValider);
            actions.AddAttribute(6, "OnClick", EventCallback.Factory.Create(this, Valider));
            actions.CloseComponent();

            actions.OpenComponent<IconBouton>(7);
            actions.AddAttribute(8, "Libelle", PartageResources.Annuler);
            actions.AddAttribute(9, "Type", IconBouton.TypeBouton.Annuler);
            actions.AddAttribute(10, "Icon", IconeAnnuler);
            actions.AddAttribute(11, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds a half-width grid item (xs 6 of 12, so two per row) holding one labelled checkbox.
    /// The checkbox shows the value read during this render, and a click calls modifier. Example:
    /// ticking Nature calls modifier(true), which sets Nature to true; the re-render triggered by
    /// the EventCallback then builds the box again, reading true.
    /// </summary>
    private RenderFragment Option(string libelle, bool valeur, Action<bool> modifier, bool desactive = false) => builder =>
    {
        builder.OpenComponent<MudItem>(0);
        builder.AddAttribute(1, "xs", 6);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudCheckBox<bool>>(0);
            // Disabled is omitted entirely when desactive is false, leaving the checkbox at its
            // default enabled state.
            if (desactive)
            {
                item.AddAttribute(1, "Disabled", true);
            }
            item.AddAttribute(2, "Value", valeur);
            item.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create(this, modifier));
            item.AddAttribute(4, "ChildContent", (RenderFragment)(caseACocher =>
            {
                caseACocher.OpenComponent<MudText>(0);
                caseACocher.AddAttribute(1, "Style", StyleLibelle);
                caseACocher.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, libelle)));
                caseACocher.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
