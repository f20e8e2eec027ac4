/*
 * Renders a multi-select dropdown of users in which each row shows an avatar and a name, with rows
 * virtualized over Options. The selection is exchanged with the parent as a list of integer
 * identifiers. Assigning Identifiants rebuilds the selected user objects from Options. A change
 * made in the dropdown rewrites both the objects and the identifiers, then raises
 * IdentifiantsChanged. Options must be set before Identifiants, and Identifiants must be set
 * before the first render, because SelectedValues starts null.
 */
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Composants.Modeles;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;

namespace Module.Parapheur.Composants.Champs;

public class SelectUtilisateurRecherche : ComponentBase
{
    [Parameter]
    public List<int> Identifiants
    {
        get => identifiants;
        set
        {
            identifiants = value;
            // Keeps Options order and drops unknown identifiers: with Options holding ids 1, 2 and
            // 3, assigning [3, 9, 1] selects users 1 then 3.
            SelectedValues = Options.Where(o => identifiants.Contains(o.Identifiant)).ToList();
        }
    }

    private List<int>? identifiants;

    [Parameter]
    public List<UtilisateurRecherche> Options { get; set; }

    [Parameter]
    public string? Label { get; set; }

    [Parameter]
    public EventCallback<List<int>?> IdentifiantsChanged { get; set; }
    
    private List<UtilisateurRecherche>? SelectedValues { get; set; }
    
        
    
    [Inject] 
    private Partage.Helpers.Avatar Avatar { get; set; }
    
    [Inject] 
    private IConfiguration Configuration { get; set; }
    
    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    /// <summary>
    /// Gives the text shown for a selected user in the closed field, which is its name, or null for
    /// a null user.
    /// </summary>
    private Func<UtilisateurRecherche?, string?> utilisateurRechercheDisplayConverter = u => u?.NomUtilisateur;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudSelect<UtilisateurRecherche>>(0);
        builder.AddAttribute(1, "ToStringFunc", utilisateurRechercheDisplayConverter);
        builder.AddAttribute(2, "AnchorOrigin", Origin.BottomCenter);
        builder.AddAttribute(3, "Label", Label);
        builder.AddAttribute(4, "Dense", true);
        builder.AddAttribute(5, "MultiSelection", true);
        builder.AddAttribute(6, "Clearable", true);
        // Copies the current selection into a fresh set on every render, so the dropdown always
        // reflects SelectedValues as it stands.
        builder.AddAttribute(7, "SelectedValues", (IEnumerable<UtilisateurRecherche>)SelectedValues!.ToHashSet());
        builder.AddAttribute(8, "SelectedValuesChanged", EventCallback.Factory.Create<IEnumerable<UtilisateurRecherche>>(this, OnChangeValues));
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<Virtualize<UtilisateurRecherche>>(10);
            contenu.AddAttribute(11, "Items", Options);
            // Virtualize renders only the visible rows, and each row's value is the user object
            // itself, which the selection then works with.
            contenu.AddAttribute(12, "ChildContent", (RenderFragment<UtilisateurRecherche>)(item => ligne =>
            {
                ligne.OpenComponent<MudSelectItem<UtilisateurRecherche>>(13);
                ligne.AddAttribute(14, "Value", item);
                ligne.AddAttribute(15, "ChildContent", (RenderFragment)(element =>
                {
                    element.OpenComponent<MudItem>(16);
                    element.AddAttribute(17, "ChildContent", (RenderFragment)(avatarContenu =>
                    {
                        avatarContenu.OpenComponent<MudAvatar>(18);
                        avatarContenu.AddAttribute(19, "Style", " vertical-align: bottom;");
                        // Builds the avatar image address from the user's identifier through the
                        // injected Avatar helper.
                        avatarContenu.AddAttribute(20, "Image", Avatar.ObtenirUrl(item.Identifiant, true));
                        avatarContenu.AddAttribute(21, "Size", Size.Small);
                        avatarContenu.CloseComponent();
                        avatarContenu.AddContent(22, item.NomUtilisateur);
                    }));
                    element.CloseComponent();
                }));
                ligne.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.CloseComponent();
    }
    
    private void OnChangeValues(IEnumerable<UtilisateurRecherche> values)
    {
        SelectedValues = values.ToList();
        // Writes the backing field directly, so the property setter does not filter the new
        // selection against Options again.
        identifiants   = values.Select(c => c.Identifiant).ToList();

        IdentifiantsChanged.InvokeAsync(identifiants);
    }
}
