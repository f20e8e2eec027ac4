/*
 * Lets the user rename a document while keeping its extension fixed. On initialization the file's
 * current label is split into a base name, which the user edits, and an extension, which is shown
 * beside the text field and cannot be edited. Each edit goes through a character check that
 * restores the previous name if the new one fails. Validating joins the base name and the
 * extension again and closes the dialog with the full new name as its result. An empty name, a
 * label without an extension, or an unchanged name cancels the dialog instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Resources = Module.Parapheur.Resources;

namespace Module.Parapheur.Preparer
{
    public class DialogEditerLibelleDocument : ComponentBase
    {
        private const string IconeFermer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }
        [Parameter] public Fichier FichierBase { get; set; }
        /// <summary>
        /// Editable part of the name, bound to the text field; the character check restores its
        /// previous value when an edit fails.
        /// </summary>
        private string nouveauLibelleDuDocument;
        /// <summary>
        /// Extension taken from the original label, with its leading dot; it is fixed for the life
        /// of the dialog.
        /// </summary>
        private string extensionDocument;

        protected override void OnInitialized()
        {
            // Only the last dot counts: for "rapport.final.pdf" the extension is ".pdf" and the
            // editable name is "rapport.final".
            extensionDocument = Path.GetExtension(FichierBase.Libelle);
            nouveauLibelleDuDocument = Path.GetFileNameWithoutExtension(FichierBase.Libelle);
            base.OnInitialized();
        }

        private void Cancel() => MudDialog.Cancel();

        private void VerificationNouveauLibelle(string value)
        {
            // The current name is kept so it can be restored if the new value fails the check.
            var ancienLibelle = nouveauLibelleDuDocument;
            nouveauLibelleDuDocument = value;
            // The pattern needs at least one character and rejects < > : " / \ | ? * and control
            // characters 0x00 to 0x1F, so an empty value fails as well. Because the field's Value
            // is bound to nouveauLibelleDuDocument, restoring it makes the field show the last
            // accepted name again: typing "a/b" brings back the previous text.
            if (!System.Text.RegularExpressions.Regex.IsMatch(value, @"^[^<>:\""/\\|?*\x00-\x1F]+$"))
            {
                Snackbar.Add("Le nouveau nom du fichier contient des caractères invalides.", Severity.Warning);
                nouveauLibelleDuDocument = ancienLibelle;
            }
        }

        private void Submit()
        {
            // A label without an extension, such as "notes", leaves extensionDocument empty, so
            // renaming such a file always cancels.
            if (string.IsNullOrEmpty(nouveauLibelleDuDocument) || 
                nouveauLibelleDuDocument == FichierBase.Libelle || 
                string.IsNullOrEmpty(extensionDocument))
            {
                MudDialog.Cancel();
                return;
            }
            
            var nouveauNomDocument = nouveauLibelleDuDocument + extensionDocument;
            
            // Typing the original base name back gives the original label, for example "rapport" +
            // ".pdf" = "rapport.pdf", which counts as no change.
            if (nouveauNomDocument == FichierBase.Libelle)
            {
                MudDialog.Cancel();
                return;
            }
            // The caller receives a string holding the full name with its extension.
            MudDialog.Close(DialogResult.Ok(nouveauNomDocument));
        }

        /// <summary>
        /// The render tree is built by hand. Each sequence number is a fixed constant tied to its
        /// call site so that Blazor can compare renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "Style", "width:50vw");
            builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(3);
                titre.AddAttribute(4, "MudDialog", MudDialog);
                titre.AddAttribute(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(7);
                contenu.AddAttribute(8, "Class", "d-flex itemMobile");
                contenu.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudIcon>(10);
                    item.AddAttribute(11, "Style", "height:auto;margin-top: 20px; margin-right: 4px;");
                    item.AddAttribute(12, "Icon", PdfViewer.IconFichier(FichierBase));
                    item.AddAttribute(13, "Class", PdfViewer.ClassIcon(FichierBase, ""));
                    item.CloseComponent();
                    item.OpenComponent<MudTextField<string>>(14);
                    item.AddAttribute(15, "Value", nouveauLibelleDuDocument);
                    item.AddAttribute(16, "ValueChanged", EventCallback.Factory.Create<string>(this, VerificationNouveauLibelle));
                    item.AddAttribute(17, "Label", "Nom du document");
                    item.AddAttribute(18, "Variant", Variant.Text);
                    item.AddAttribute(19, "Immediate", true);
                    item.AddAttribute(20, "Required", true);
                    item.AddAttribute(21, "RequiredError", Resources.ChampObligatoire);
                    item.AddAttribute(22, "Adornment", Adornment.End);
                    // The extension is lowercased only for display: ".PDF" shows as ".pdf", but
                    // Submit appends it as captured.
                    item.AddAttribute(23, "AdornmentText", extensionDocument.ToLower());
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(24, "DialogActions", (RenderFragment)(actions =>
            {
                actions.OpenComponent<IconBouton>(25);
                // The check never accepts an empty edit, so the button is disabled only when the
                // original label has no base name.
                actions.AddAttribute(26, "Disabled", string.IsNullOrEmpty(nouveauLibelleDuDocument));
                actions.AddAttribute(27, "Variant", Variant.Filled);
                actions.AddAttribute(28, "Libelle", Resources.Valider);
                actions.AddAttribute(29, "Type", IconBouton.TypeBouton.Principal);
                actions.AddAttribute(30, "OnClick", EventCallback.Factory.Create(this, Submit));
                actions.CloseComponent();
                actions.OpenComponent<IconBouton>(31);
                actions.AddAttribute(32, "Libelle", Resources.Annuler);
                actions.AddAttribute(33, "Type", IconBouton.TypeBouton.Tertiaire);
                actions.AddAttribute(34, "Icon", IconeFermer);
                actions.AddAttribute(35, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
