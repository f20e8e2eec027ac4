/*
 * Code-behind for a MudBlazor dialog that receives a folder id and name as parameters. After every
 * render it asks the shared dialog helper to adjust the content height, and it closes through the
 * cascaded dialog instance with either an Ok or a Cancel result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Helpers;
using Partage.Helpers.Services;

using Partage.Composants;
using Partage.Composants.Helpers;
using System;
using System.Web;
using Module.Actes.Composants.Tampon;

namespace Module.Actes.Composants.Dialogs;
public partial class DialogTamponner : ComponentBase
{
    [Parameter] public int IdDossier { get; set; }
    [Parameter] public string NomDossier { get; set; }

    [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

    [Inject] private BrowserService BrowserService { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    private readonly string cssHeightContent = "--height-dialog-content";
    
    /// <summary>
    /// The caller receives Ok(true) when modification is true and a cancelled result otherwise.
    /// </summary>
    private void Close(bool modification)
    {
        if (modification)
        {
            MudDialog.Close(DialogResult.Ok(true));
        }
        else
        {
            MudDialog.Close(DialogResult.Cancel());
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // This runs on every render, not only the first.
        await Partage.Helpers.DialogHelper.SetHeightDialogContent(BrowserService, null, 10, "");
        await base.OnAfterRenderAsync(firstRender);
    }
}
