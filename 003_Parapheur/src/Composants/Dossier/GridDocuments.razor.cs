/*
 * Shows a parapheur's files in a Syncfusion grid: its annexes when IsAnnexes is true, otherwise
 * its main documents. The render tree is built in code. BuildRenderTree sets the grid options and
 * leaves the columns to RenderColonnes, whose cell templates read each row's Fichier.
 * ActionsTemplate adds tooltip icon buttons through AjouterBouton, and those buttons pass the row
 * to Fichiers helpers that open dialogs, download files or preview them. IsAnnexes and
 * Fichiers.EstModifiable decide which columns and buttons appear, and the grid instance is
 * captured into Grid when it renders.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Syncfusion.Blazor.Grids;
using System.Net.Http;
using static System.Net.WebRequestMethods;

namespace Module.Parapheur.Composants.Dossier;

public class GridDocuments : ComponentBase
{
    /// <summary>
    /// SVG inner markup given as the Icon value of MudIcon and MudIconButton below.
    /// </summary>
    private const string IconeCoche = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M9 16.17L4.83 12l-1.42 1.41L9 19 21 7l-1.41-1.41L9 16.17z\"/>";
    private const string IconeInformation = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm1 15h-2v-6h2v6zm0-8h-2V7h2v2z\"/>";
    private const string IconeModification = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 17.25V21h3.75L17.81 9.94l-3.75-3.75L3 17.25zM20.71 7.04c.39-.39.39-1.02 0-1.41l-2.34-2.34c-.39-.39-1.02-.39-1.41 0l-1.83 1.83 3.75 3.75 1.83-1.83z\"/>";
    private const string IconeApercu = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 4.5C7 4.5 2.73 7.61 1 12c1.73 4.39 6 7.5 11 7.5s9.27-3.11 11-7.5c-1.73-4.39-6-7.5-11-7.5zM12 17c-2.76 0-5-2.24-5-5s2.24-5 5-5 5 2.24 5 5-2.24 5-5 5zm0-8c-1.66 0-3 1.34-3 3s1.34 3 3 3 3-1.34 3-3-1.34-3-3-3z\"/>";
    private const string IconeTelechargement = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";
    private const string IconeQrCode = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><g><path d=\"M3,11h8V3H3V11z M5,5h4v4H5V5z\"/><path d=\"M3,21h8v-8H3V21z M5,15h4v4H5V15z\"/><path d=\"M13,3v8h8V3H13z M19,9h-4V5h4V9z\"/><rect height=\"2\" width=\"2\" x=\"19\" y=\"19\"/><rect height=\"2\" width=\"2\" x=\"13\" y=\"13\"/><rect height=\"2\" width=\"2\" x=\"15\" y=\"15\"/><rect height=\"2\" width=\"2\" x=\"13\" y=\"17\"/><rect height=\"2\" width=\"2\" x=\"15\" y=\"19\"/><rect height=\"2\" width=\"2\" x=\"17\" y=\"17\"/><rect height=\"2\" width=\"2\" x=\"17\" y=\"13\"/><rect height=\"2\" width=\"2\" x=\"19\" y=\"15\"/></g></g>";

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree, so it stays null until the grid has
    /// rendered once.
    /// </summary>
    public SfGrid<Fichier> Grid { get; set; }

    /// <summary>
    /// Must be set before rendering, because the data source, the column choice and every action
    /// button read it without a null check.
    /// </summary>
    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; }

    /// <summary>
    /// Chooses both the data source and the column and button layout.
    /// </summary>
    [Parameter]
    public bool IsAnnexes { get; set; }

    DialogOptions dialogOptions = new DialogOptions() { MaxWidth = MaxWidth.ExtraExtraLarge, FullWidth = true, BackdropClick = false };
    [Inject] private IDialogService DialogService { get; set; }
    [Inject] private HttpClient HttpClient { get; set; }
    [Inject] private IConfiguration Configuration { get; set; }
    [Inject] private IJSRuntime JsRuntime { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SfGrid<Fichier>>(0);
        // The grid gets the collection itself, and IsAnnexes picks Annexes or DocumentsPrincipaux.
        builder.AddAttribute(1, "DataSource", IsAnnexes ? Parapheur.Annexes : Parapheur.DocumentsPrincipaux);
        builder.AddAttribute(2, "AllowSorting", true);
        builder.AddAttribute(3, "AllowPaging", false);
        builder.AddAttribute(4, "AllowFiltering", true);
        builder.AddAttribute(5, "AllowGrouping", false);
        builder.AddAttribute(6, "AllowReordering", false);
        builder.AddAttribute(7, "AllowResizing", true);
        builder.AddAttribute(8, "RowHeight", 30d);
        // The grid's ChildContent holds a GridColumns component, whose own ChildContent is
        // RenderColonnes.
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<GridColumns>(10);
            content.AddAttribute(11, "ChildContent", (RenderFragment)RenderColonnes);
            content.CloseComponent();
        }));
        // Stores the live SfGrid instance each time the grid renders.
        builder.AddComponentReferenceCapture(12, reference => Grid = (SfGrid<Fichier>)reference);
        builder.CloseComponent();
    }

    private void RenderColonnes(RenderTreeBuilder builder)
    {
        // The selection checkbox column appears only for annexes that EstModifiable allows to be
        // changed. Inside this branch IsAnnexes is true, so the first argument is always false.
        if (IsAnnexes && Fichiers.EstModifiable(!IsAnnexes, Parapheur))
        {
            builder.OpenComponent<GridColumn>(0);
            builder.AddAttribute(1, "Type", ColumnType.CheckBox);
            builder.AddAttribute(2, "AllowFiltering", false);
            builder.AddAttribute(3, "AllowSorting", false);
            builder.AddAttribute(4, "Width", "40");
            builder.CloseComponent();
        }

        builder.OpenComponent<GridColumn>(5);
        builder.AddAttribute(6, "Field", "Libelle");
        builder.AddAttribute(7, "HeaderText", "Libellé");
        builder.AddAttribute(8, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
        // The grid passes each row as object, so it is cast back to Fichier before the template
        // uses it.
        builder.AddAttribute(9, "Template", (RenderFragment<object>)(context => LibelleTemplate(context as Fichier)));
        builder.CloseComponent();

        if (IsAnnexes)
        {
            builder.OpenComponent<GridColumn>(10);
            builder.AddAttribute(11, "HeaderText", "Publique");
            builder.AddAttribute(12, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            // A delegate is passed instead of a bool, so the flag is read when the cell renders.
            builder.AddAttribute(13, "Template", (RenderFragment<object>)(context => CocheTemplate(() => (context as Fichier).EstPublique)));
            builder.CloseComponent();

            builder.OpenComponent<GridColumn>(14);
            builder.AddAttribute(15, "HeaderText", "A signer");
            builder.AddAttribute(16, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
            builder.AddAttribute(17, "Template", (RenderFragment<object>)(context => CocheTemplate(() => (context as Fichier).EstASigner)));
            builder.CloseComponent();
        }

        // Sorting and filtering use the raw Taille field, but the cell shows the formatted text
        // from TailleTemplate.
        builder.OpenComponent<GridColumn>(18);
        builder.AddAttribute(19, "Field", "Taille");
        builder.AddAttribute(20, "HeaderText", "Taille");
        builder.AddAttribute(21, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Left);
        builder.AddAttribute(22, "Template", (RenderFragment<object>)(context => TailleTemplate(context as Fichier)));
        builder.CloseComponent();

        builder.OpenComponent<GridColumn>(23);
        builder.AddAttribute(24, "HeaderText", "Actions");
        builder.AddAttribute(25, "TextAlign", Syncfusion.Blazor.Grids.TextAlign.Right);
        builder.AddAttribute(26, "Template", (RenderFragment<object>)(context => ActionsTemplate(context as Fichier)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the label with a tooltip of the same text. Clicking it downloads the file, the same as
    /// the download button.
    /// </summary>
    private RenderFragment LibelleTemplate(Fichier fic) => builder =>
    {
        builder.OpenComponent<MudTooltip>(0);
        builder.AddAttribute(1, "Text", fic.Libelle);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudText>(3);
            content.AddAttribute(4, "Style", "cursor:pointer");
            content.AddAttribute(5, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => Fichiers.Telecharger(fic, HttpClient, JsRuntime, Configuration)));
            content.AddAttribute(6, "Typo", Typo.body1);
            content.AddAttribute(7, "ChildContent", (RenderFragment)(texte => texte.AddContent(8, fic.Libelle)));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    };

    /// <summary>
    /// When the flag is false nothing is rendered, so the cell stays empty and no cross icon is
    /// shown.
    /// </summary>
    private static RenderFragment CocheTemplate(Func<bool> estCoche) => builder =>
    {
        if (estCoche())
        {
            builder.OpenComponent<MudIcon>(0);
            builder.AddAttribute(1, "Icon", IconeCoche);
            builder.CloseComponent();
        }
    };

    /// <summary>
    /// Turns the byte count into readable text with TailleFormat.BytesToString.
    /// </summary>
    private static RenderFragment TailleTemplate(Fichier tail) => builder =>
    {
        builder.OpenComponent<MudText>(0);
        builder.AddAttribute(1, "Typo", Typo.body1);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(3, TailleFormat.BytesToString(tail.Taille))));
        builder.CloseComponent();
    };

    /// <summary>
    /// Each button gets its own sequence number, 0 to 4, and AjouterBouton wraps it in a region. A
    /// button left out by a condition therefore does not shift the sequence numbers of the others
    /// when Blazor compares renders.
    /// </summary>
    private RenderFragment ActionsTemplate(Fichier fichier) => builder =>
    {
        // The informations dialog is opened synchronously, so the call is wrapped to return a
        // completed Task.
        AjouterBouton(builder, 0, Resources.ToolTipDocumentInformation, IconeInformation, null, "OnClick", () =>
        {
            Fichiers.OuvrirDialogInformations(Parapheur.Identifiant, fichier, DialogService);
            return Task.CompletedTask;
        });

        // Main documents check editability with true, and annexes with false.
        if (Fichiers.EstModifiable(!IsAnnexes, Parapheur))
        {
            AjouterBouton(builder, 1, Resources.ToolTipDocumentModification, IconeModification, null, "OnClick",
                () => Fichiers.OuvrirDialogModification(Parapheur, fichier, false, DialogService));
        }

        // Lowercasing makes the test ignore case: "Rapport.PDF" becomes "rapport.pdf" and gets the
        // preview button, but "rapport.pdf.zip" does not. A null Libelle would throw here.
        if (fichier.Libelle.ToLower().EndsWith(".pdf"))
        {
            AjouterBouton(builder, 2, Resources.ApercuPDF, IconeApercu, "telechargement", "onclick",
                () => Fichiers.Afficher(fichier, HttpClient, JsRuntime, Configuration));
        }

        AjouterBouton(builder, 3, Resources.TooltipTelechargerDocument, IconeTelechargement, "telechargement", "onclick",
            () => Fichiers.Telecharger(fichier, HttpClient, JsRuntime, Configuration));

        // Only main documents get the QR-code button. It sends Parapheur.DocumentPrincipal, not
        // this row's fichier, so every row's button downloads the same document.
        if (!IsAnnexes)
        {
            AjouterBouton(builder, 4, Resources.TooltipQRCode, IconeQrCode, "telechargement", "onclick",
                () => Fichiers.TelechargerDocumentPrincipalAvecQrCode(Parapheur.Identifiant, Parapheur.DocumentPrincipal, HttpClient, JsRuntime));
        }
    };

    /// <summary>
    /// The region lets each button restart its inner sequence numbers at 0 without clashing with
    /// the other buttons in the same cell.
    /// </summary>
    private void AjouterBouton(RenderTreeBuilder builder, int sequence, string texte, string icone, string classe, string evenement, Func<Task> action)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTooltip>(0);
        builder.AddAttribute(1, "Text", texte);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudIconButton>(3);
            // The Class attribute is added only when a class is given. The information and
            // modification buttons pass null and get no class.
            if (classe != null)
            {
                content.AddAttribute(4, "Class", classe);
            }
            content.AddAttribute(5, "Icon", icone);
            content.AddAttribute(6, "Size", Size.Small);
            // The attribute name comes from the caller. Here "OnClick" is used for the dialog
            // buttons and "onclick" for the buttons with the "telechargement" class, and both are
            // bound to the same EventCallback built from the action.
            content.AddAttribute(7, evenement, EventCallback.Factory.Create<MouseEventArgs>(this, action));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
