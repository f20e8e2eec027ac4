/*
 * Shows the labels of the files passed in FichiersDuZip as a single-choice list and lets the user
 * pick the main one. On submit, each file is flagged as principal or not, and the dialog closes
 * with the whole list. Cancelling closes with no result. The render tree is built by hand and
 * keeps the list selection in selectedItem, which Submit reads.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Parapheur.Modeles;
using MudBlazor;

namespace Module.Parapheur.Preparer;

public class DialogFichierZip : ComponentBase
{
    [Inject]
    private IDialogService DialogService { get; set; } = null!;

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = null!;

    [CascadingParameter]
    private MudDialogInstance MudDialog { get; set; } = null!;

    [Parameter]
    public List<Fichier> FichiersDuZip { get; set; } = [];
    
    /// <summary>
    /// Result list handed back through DialogResult.Ok; it is filled only by
    /// FichierPrincipalEtAnnexes.
    /// </summary>
    private readonly List<Fichier> retourFichiers = [];
    
    /// <summary>
    /// Libelle of the chosen list item, or null until the user clicks one; the match is by label
    /// text, not by object.
    /// </summary>
    private string selectedItem;
    
    private void Cancel() => MudDialog.Cancel();
    
    /// <summary>
    /// Walks FichiersDuZip once and sets EstPrincipal on the same Fichier objects the caller passed
    /// in, so the caller's instances change too. Both branches add the file, so the result has the
    /// same count and order as FichiersDuZip.
    /// </summary>
    private void FichierPrincipalEtAnnexes()
    {
        List<Fichier> listeOrdonnee = [];
        foreach (Fichier fichier in FichiersDuZip)
        {
            // Every file whose Libelle equals the selection is flagged, so two files with the same
            // label would both become principal. With no selection, only a file with a null
            // Libelle could match.
            if (fichier.Libelle == selectedItem)
            { 
                fichier.EstPrincipal = true;
                listeOrdonnee.Add(fichier); 
            } 
            else
            {
                fichier.EstPrincipal = false;
                listeOrdonnee.Add(fichier);
            } 
        }
        retourFichiers.AddRange(listeOrdonnee);
        // The caller gets the list from the dialog result's Data; Cancel leaves it unset.
        MudDialog.Close(DialogResult.Ok(retourFichiers));
    }
    
    private void Submit()
    {
        FichierPrincipalEtAnnexes();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<Partage.Composants.CustomDialogTitle>(2);
            titre.AddComponentParameter(3, "MudDialog", MudDialog);
            titre.AddComponentParameter(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
            titre.CloseComponent();
        }));
        builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudList<string>>(6);
            contenu.AddComponentParameter(7, "Dense", false);
            contenu.AddComponentParameter(9, "SelectedValue", selectedItem);
            // Without this callback the clicked value would never reach selectedItem, and Submit
            // would see no selection.
            contenu.AddComponentParameter(10, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, valeur =>
            {
                selectedItem = valeur;
            }));
            contenu.AddAttribute(11, "ChildContent", (RenderFragment)(liste =>
            {
                foreach (Fichier fichier in FichiersDuZip)
                {
                    liste.OpenComponent<MudListItem<string>>(12);
                    liste.AddComponentParameter(13, "Text", fichier.Libelle);
                    // Value is the label itself, which is why FichierPrincipalEtAnnexes compares
                    // against Libelle.
                    liste.AddComponentParameter(14, "Value", fichier.Libelle);
                    liste.CloseComponent();
                }
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(14, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<Partage.Composants.IconBouton>(15);
            actions.AddComponentParameter(16, "Libelle", Resources.PreparerTerminerActeurExterne);
            actions.AddComponentParameter(17, "Variant", Variant.Filled);
            actions.AddComponentParameter(18, "Type", Partage.Composants.IconBouton.TypeBouton.Primaire);
            actions.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, Submit));
            actions.CloseComponent();
            actions.OpenComponent<Partage.Composants.IconBouton>(20);
            actions.AddComponentParameter(21, "Libelle", Resources.PreparerRetourActeurExterne);
            actions.AddComponentParameter(22, "Type", Partage.Composants.IconBouton.TypeBouton.Tertiaire);
            actions.AddComponentParameter(23, "Icon", Icons.Material.Filled.Close);
            actions.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, Cancel));
            actions.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
