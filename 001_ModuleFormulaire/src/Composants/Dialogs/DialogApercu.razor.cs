/*
 * Shows a PDF preview of a form in a MudBlazor dialog. The title bar is a CustomDialogTitle that
 * closes the dialog as cancelled. The body hosts ApercuPdf, which receives the JSON content and
 * form model id passed to this dialog unchanged.
 */
using Partage.Composants;
using Partage.Composants.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace Module.Formulaire.Composants.Dialogs
{
    /// <summary>
    /// Composant DialogApercu.
    /// </summary>
    public class DialogApercu : ComponentBase
    {
        #region Drawer & Inject
        /// <summary>
        /// Supplied by MudBlazor's dialog service when this component is shown as a dialog; both
        /// Close and the title component rely on it being set.
        /// </summary>
        [CascadingParameter] MudDialogInstance MudDialog { get; set; }
        [Parameter] public int ModeleFormulaireId { get; set; }
        [Parameter] public string ContenuJson { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        #endregion

        #region Méthodes du cycle de vie d'un composant

        /// <summary>
        /// Close.
        /// </summary>
        private void Close()
        {
            // This is the only way the dialog closes, so the caller always receives a cancelled
            // result and never any data.
            MudDialog.Close(DialogResult.Cancel());
        }

        /// <summary>
        /// BuildRenderTree.
        /// </summary>
        /// <param name="__builder"></param>
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<MudBlazor.MudDialog>(0);
            __builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddComponentParameter(3, "MudDialog", MudDialog);
                titre.AddComponentParameter(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
                titre.CloseComponent();
            }));
            __builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(6);
                contenu.AddComponentParameter(7, "xs", 12);
                // Gives the preview area a fixed 80% of the viewport height instead of letting it
                // size to its content.
                contenu.AddComponentParameter(8, "Style", "height: 80vh");
                contenu.AddAttribute(9, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<Visualisation.ApercuPdf>(10);
                    item.AddComponentParameter(11, "ContenuJson", ContenuJson);
                    item.AddComponentParameter(12, "ModeleFormulaireId", ModeleFormulaireId);
                    item.CloseComponent();
                }));
                contenu.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        #endregion
    }
}
