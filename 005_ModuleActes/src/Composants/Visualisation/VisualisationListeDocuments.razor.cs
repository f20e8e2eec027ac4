/*
 * Renders a dense MudList of a case's documents, each row showing a file-type icon, the name
 * inside a tooltip and a MenuDocuments menu that receives the document, EstMenuElementsRecus and
 * IdentifiantDossier. Clicking a row reports that document through OnClickDocument. The selected
 * row is held locally in selectedValue and matched against each document's Index. Actualiser
 * clears that selection, and GetIndexFichier turns a document into a 1-based position in
 * DocumentsList.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants.Helpers;
using Module.Actes.Helpers;
using Module.Actes.Modeles;

namespace Module.Actes.Composants.Visualisation;

public class VisualisationListeDocuments : ComponentBase
{
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;
    
    [Parameter]
    public List<Fichier> DocumentsList { get; set; } = new();

    [Parameter]
    public EventCallback<List<Dossier>> DossiersChanged { get; set; }

    [Parameter]
    public List<Dossier> Dossiers { get; set; } = new();

    [Parameter]
    public EtatDossier Etat { get; set; }

    [Parameter]
    public EventCallback OnActionTermine { get; set; }

    [Parameter]
    public EventCallback<Fichier> OnClickDocument { get; set; }

    [Parameter]
    public bool EstMenuElementsRecus { get; set; } = false;
    
    [Parameter]
    public int IdentifiantDossier { get; set; }
    [Parameter]
    public DocumentActes VisualisationModel { get; set; } = new DocumentActes();
    
    /// <summary>
    /// Starts at 0 and is overwritten by SelectedValueChanged whenever the list's selection
    /// changes.
    /// </summary>
    int selectedValue = 0;
    public MudListItem<int>? SelectedItem { get; set; }

    /// <summary>
    /// Setting selectedValue back to 0 takes effect at the next render of this component; the
    /// method does not re-render by itself.
    /// </summary>
    public void Actualiser()
    {
        selectedValue = 0;
        SelectedItem = null;
    }
    
    /// <summary>
    /// Returns 0 for null, else the 1-based position of the first document with the same
    /// Identifiant: with documents of ids 7 and 9, a file with id 9 gives 2. First throws
    /// InvalidOperationException when no document matches.
    /// </summary>
    private int GetIndexFichier(Fichier fichier)
    {
        if (fichier is null)
            return 0;
            
        Fichier item = DocumentsList.First(d => d.Identifiant == fichier.Identifiant);
        return DocumentsList.IndexOf(item) + 1;
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudList<int>>(0);
        builder.AddAttribute(1, "Class", "doc-list");
        builder.AddAttribute(2, "Dense", true);
        builder.AddAttribute(6, "SelectedValue", selectedValue);
        // The callback is created with this component as receiver, so each selection change stores
        // the value and re-renders the list.
        builder.AddAttribute(7, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, valeur => selectedValue = valeur));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(liste =>
        {
            // Every row reuses sequence 9 and has no key, so Blazor matches rows between renders
            // by their position in DocumentsList.
            foreach (Fichier doc in DocumentsList)
            {
                liste.OpenComponent<MudListItem<int>>(9);
                // Each loop pass captures its own doc, so a click reports the document of that
                // row.
                liste.AddAttribute(10, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClickDocument.InvokeAsync(doc)));
                liste.AddAttribute(11, "Value", doc.Index);
                liste.AddAttribute(12, "ChildContent", (RenderFragment)(element =>
                {
                    element.OpenComponent<MudItem>(13);
                    element.AddAttribute(14, "Class", "d-flex");
                    element.AddAttribute(15, "ChildContent", (RenderFragment)(contenu =>
                    {
                        contenu.OpenComponent<MudIcon>(16);
                        contenu.AddAttribute(17, "Icon", FichierHelper.IconFichier(doc));
                        contenu.AddAttribute(18, "Class", FichierHelper.ClassIcon(doc, ""));
                        contenu.CloseComponent();
                        contenu.AddMarkupContent(19, "\r\n                ");
                        contenu.OpenElement(20, "div");
                        contenu.AddAttribute(21, "class", "libelle-doc");
                        contenu.OpenComponent<MudTooltip>(22);
                        contenu.AddAttribute(23, "Text", doc.Nom);
                        contenu.AddAttribute(24, "ChildContent", (RenderFragment)(infobulle => infobulle.AddContent(25, doc.Nom)));
                        contenu.CloseComponent();
                        contenu.CloseElement();
                        contenu.AddMarkupContent(26, "\r\n                ");
                        contenu.OpenComponent<MenuDocuments>(27);
                        contenu.AddAttribute(28, "Document", doc);
                        contenu.AddAttribute(29, "EstMenuElementsRecus", EstMenuElementsRecus);
                        contenu.AddAttribute(30, "IdentifiantDossier", IdentifiantDossier);
                        contenu.CloseComponent();
                    }));
                    element.CloseComponent();
                }));
                liste.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }
}
