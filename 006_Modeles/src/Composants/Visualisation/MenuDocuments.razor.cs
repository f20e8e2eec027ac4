/*
 * Builds a dense single-selection list of a dossier's documents. The main document comes first
 * with value 0. Each non-null attachment follows, with its 1-based position in
 * Document.PiecesJointes as its value, and attachments are hidden when Etat is Preparer. Each row
 * shows an icon, a label with a tooltip and a MenuVerticalDocuments, which receives the dossier
 * whose Identifiant equals IdentifiantDossier. Clicking a row raises OnClickApercu: with no
 * argument for the main document, or with the clicked attachment.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Helios.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Helios.Composants.Visualisation;

public class MenuDocuments : ComponentBase
{
    /// <summary>
    /// Raw SVG path markup given to MudIcon for the main document row, which always uses this
    /// markup and the icon-excel class whatever the file's extension.
    /// </summary>
    private const string IconeDocumentPrincipal = "<path d=\"M13.92 2.4h-7.68c-1.060 0-1.92 0.86-1.92 1.92v0 15.36c0 1.060 0.86 1.92 1.92 1.92v0h11.52c1.060 0 1.92-0.86 1.92-1.92v0-11.52l-5.76-5.76zM15.648 19.68h-1.728l-1.92-3.264-1.92 3.264h-1.728l2.784-4.32-2.784-4.32h1.728l1.92 3.264 1.92-3.264h1.728l-2.784 4.32 2.784 4.32zM12.96 9.12v-5.28l5.28 5.28h-5.28z\"/>";

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter] public List<Dossier> Dossiers { get; set; } = [];
    [Parameter] public DocumentHelios Document { get; set; } = new();
    [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
    [Parameter] public EtatDossier Etat { get; set; }
    [Parameter] public EventCallback<object> OnClickApercu { get; set; }
    [Parameter] public EventCallback OnClickApercuPj { get; set; }
    [Parameter] public int IdentifiantDossier { get; set; }
    public MudListItem<int>? SelectedItem { get; set; }

    /// <summary>
    /// The selected row's value. It starts at 0, the main document's value, so the main document is
    /// selected on the first render.
    /// </summary>
    private int selectedValue = 0;

    /// <summary>
    /// Takes the attachment's extension from Fichier.Libelle in lower case and adds a space after a
    /// non-empty cssClass. For example, "Rapport.PDF" with "x" gives "x icon-pdf", while an unknown
    /// extension with "x" gives "x " with the trailing space.
    /// </summary>
    public static string ClassIcon(PieceJointe pieceJointe, string cssClass = "")
    {
        var extensionPj = Path.GetExtension(pieceJointe.Fichier.Libelle)?.ToLower();
        if (!string.IsNullOrEmpty(cssClass))
            cssClass += " ";

        return ClassIconParExtension(extensionPj, cssClass);
    }

    /// <summary>
    /// The match is exact and case-sensitive, so ext must include the leading dot and be lower
    /// case. ClassIcon lowers it first. An extension outside the listed cases, or null, returns
    /// cssClass unchanged.
    /// </summary>
    public static string ClassIconParExtension(string ext, string cssClass = "")
    {
        var css = cssClass;
        switch (ext)
        {
            case ".pdf":
                css += "icon-pdf";
                break;
            case ".doc":
            case ".docx":
            case ".odt":
                css += "icon-word";
                break;
            case ".xls":
            case ".xlsx":
            case ".ods":
            case ".xml":
                css += "icon-excel";
                break;
            default:
                css += "";
                break;
        }

        return css;
    }

    /// <summary>
    /// Uses the header number as the file name. When the lowered nature contains pesv2, omrc or
    /// sepa, ".xml" is added unless the name already ends with it. For example, nature "PESV2" with
    /// number "ABC" gives "ABC.xml", and "ABC.xml" stays as is. A null nature or number counts as
    /// empty.
    /// </summary>
    private string LibelleDocPrincipal()
    {
        string nature = (Document.Entete.Nature ?? "").ToLower();
        string nomDoc = Document.Entete.Numero ?? "";

        if (nature.Contains("pesv2") || nature.Contains("omrc") || nature.Contains("sepa"))
        {
            // si le nom du fichier n'a pas l'extension .xml on la lui ajoute
            if (System.IO.Path.GetExtension(nomDoc) != ".xml")
                nomDoc += ".xml";
        }

        return nomDoc;
    }


    /// <summary>
    /// First throws when no attachment has this Identifiant. The +1 keeps value 0 free for the main
    /// document. Attachments that share an Identifiant all get the position of the first one.
    /// </summary>
    private int GetIndexFichier(PieceJointe item)
    {
        // Find the existing object in the document's list
        var piece = Document.PiecesJointes.First(p => p.Identifiant == item.Identifiant);
        return Document.PiecesJointes.IndexOf(piece) + 1;
    }

    /// <summary>
    /// Returns null when Dossiers is null or when no dossier matches IdentifiantDossier.
    /// </summary>
    private Dossier? DossierCourant()
    {
        return Dossiers?.FirstOrDefault(d => d.Identifiant == IdentifiantDossier);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudList<int>>(0);
        builder.AddComponentParameter(1, "Class", "doc-list");
        builder.AddComponentParameter(2, "Dense", true);
        builder.AddComponentParameter(3, "SelectionMode", SelectionMode.SingleSelection);
        builder.AddComponentParameter(6, "SelectedValue", selectedValue);
        // Only the local field changes and the parent is not told; MudList receives the new value
        // again on the next render.
        builder.AddComponentParameter(7, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, valeur => { selectedValue = valeur; }));
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)(liste =>
        {
            if (Document != null)
                AjouterDocumentPrincipal(liste);

            // Document defaults to a new instance, so the null checks matter only when a parent
            // passes null explicitly.
            if (Document != null && Etat != EtatDossier.Preparer)
            {
                foreach (var pieceJointe in Document.PiecesJointes.Where(pj => pj != null))
                    AjouterPieceJointe(liste, pieceJointe);
            }
        }));
        builder.CloseComponent();
    }

    private void AjouterDocumentPrincipal(RenderTreeBuilder liste)
    {
        liste.OpenComponent<MudListItem<int>>(0);
        // No argument is passed, so the parent's handler receives null for the main document.
        liste.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickApercu.InvokeAsync()));
        liste.AddComponentParameter(2, "Value", 0);
        liste.AddComponentParameter(3, "ChildContent", (RenderFragment)(element =>
        {
            element.OpenComponent<MudItem>(4);
            element.AddComponentParameter(5, "Class", "d-flex");
            element.AddComponentParameter(6, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudIcon>(7);
                ligne.AddComponentParameter(8, "Icon", IconeDocumentPrincipal);
                ligne.AddComponentParameter(9, "Class", "icon-excel");
                ligne.CloseComponent();

                ligne.OpenElement(10, "div");
                ligne.AddAttribute(11, "class", "libelle-doc");
                ligne.OpenComponent<MudTooltip>(12);
                ligne.AddComponentParameter(13, "Text", LibelleDocPrincipal());
                ligne.AddComponentParameter(14, "ChildContent", (RenderFragment)(bulle => bulle.AddContent(15, LibelleDocPrincipal())));
                ligne.CloseComponent();
                ligne.CloseElement();

                ligne.OpenComponent<MenuVerticalDocuments>(16);
                ligne.AddComponentParameter(17, "Dossier", DossierCourant());
                ligne.AddComponentParameter(18, "Principal", true);
                ligne.AddComponentParameter(19, "LibelleDocPrincipal", LibelleDocPrincipal());
                ligne.CloseComponent();
            }));
            element.CloseComponent();
        }));
        liste.CloseComponent();
    }

    private void AjouterPieceJointe(RenderTreeBuilder liste, PieceJointe pieceJointe)
    {
        liste.OpenComponent<MudListItem<int>>(0);
        // The foreach variable is new on each iteration, so each row's click passes its own
        // attachment.
        liste.AddComponentParameter(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickApercu.InvokeAsync(pieceJointe)));
        liste.AddComponentParameter(2, "Value", GetIndexFichier(pieceJointe));
        liste.AddComponentParameter(3, "ChildContent", (RenderFragment)(element =>
        {
            element.OpenComponent<MudItem>(4);
            element.AddComponentParameter(5, "Class", "d-flex");
            element.AddComponentParameter(6, "ChildContent", (RenderFragment)(ligne =>
            {
                ligne.OpenComponent<MudIcon>(7);
                ligne.AddComponentParameter(8, "Icon", FichierUtils.ObtenirIcone(pieceJointe.Fichier.Libelle));
                ligne.AddComponentParameter(9, "Class", ClassIcon(pieceJointe, ""));
                ligne.CloseComponent();

                ligne.OpenElement(10, "div");
                ligne.AddAttribute(11, "class", "libelle-doc");
                ligne.OpenComponent<MudTooltip>(12);
                ligne.AddComponentParameter(13, "Text", pieceJointe.Fichier.Libelle);
                ligne.AddComponentParameter(14, "ChildContent", (RenderFragment)(bulle => bulle.AddContent(15, pieceJointe.Fichier.Libelle)));
                ligne.CloseComponent();
                ligne.CloseElement();

                ligne.OpenComponent<MenuVerticalDocuments>(16);
                ligne.AddComponentParameter(17, "Dossier", DossierCourant());
                ligne.AddComponentParameter(18, "DocumentPj", pieceJointe);
                ligne.AddComponentParameter(19, "Principal", false);
                ligne.CloseComponent();
            }));
            element.CloseComponent();
        }));
        liste.CloseComponent();
    }
}
