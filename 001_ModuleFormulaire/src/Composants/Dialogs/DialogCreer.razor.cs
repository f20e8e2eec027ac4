/*
 * Shows a wide MudBlazor dialog that hosts the form viewer in creation mode. It passes through the
 * state, the model list and the selection flag it receives as parameters, together with its own
 * cascaded dialog instance. After each render it asks DialogHelper to size the content through
 * BrowserService. An inline style block then gives the content container the height held in the
 * CSS variable named by DialogHelper.CssHeightDialogContent, so that container's class and the
 * style rule must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.Modeles;
using Partage.Helpers;
using Partage.Helpers.Services;
using MudBlazor;

namespace Module.Formulaire.Composants.Dialogs;

public class DialogCreer : ComponentBase
{
    [Inject]
    public BrowserService BrowserService { get; set; }
    /// <summary>
    /// Supplied by the enclosing MudBlazor dialog. Close, the custom title and the nested form all
    /// receive this same instance.
    /// </summary>
    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public int Etat { get; set; }
    [Parameter]
    public List<Modeles.ModeleFormulaire> ModelesFormulaire { get; set; }
    [Parameter]
    public bool ActiverSelection { get; set; } = true;
    /// <summary>
    /// Fixed id handed to the nested form as its IdIframe parameter.
    /// </summary>
    private readonly string idIframe = "creationFormulaire";

    /// <summary>
    /// A Cancel result tells whoever awaits the dialog that it was dismissed without data.
    /// </summary>
    private void Close()
    {
        MudDialog.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// Runs after every render, not only the first, so the content height is recomputed whenever
    /// the dialog re-renders.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await DialogHelper.SetHeightDialogContent(BrowserService);
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "Style", "width:90vw;");
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<Partage.Composants.CustomDialogTitle>(0);
            titre.AddAttribute(1, "MudDialog", MudDialog);
            titre.AddAttribute(2, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        builder.AddAttribute(3, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "Class", "dialog-creer-formulaire-content d-flex flex-column");
            contenu.AddAttribute(2, "ChildContent", (RenderFragment)(formulaire =>
            {
                formulaire.OpenComponent<Visualisation.Formulaire>(0);
                formulaire.AddAttribute(1, "IsCreation", true);
                formulaire.AddAttribute(2, "ActiverSelection", ActiverSelection);
                formulaire.AddAttribute(3, "IdIframe", idIframe);
                formulaire.AddAttribute(4, "MudDialog", MudDialog);
                formulaire.AddAttribute(5, "Etat", Etat);
                formulaire.AddAttribute(6, "ModelesFormulaire", ModelesFormulaire);
                formulaire.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.CloseComponent();

        // The double braces escape literal braces in the interpolated string. The rule targets the
        // class set on the MudItem above.
        builder.OpenElement(4, "style");
        builder.AddMarkupContent(5, $@"
    .dialog-creer-formulaire-content {{
        height: var({DialogHelper.CssHeightDialogContent});
    }}
");
        builder.CloseElement();
    }

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
}
