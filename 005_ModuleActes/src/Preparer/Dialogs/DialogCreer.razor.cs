/*
 * Renders a MudBlazor dialog that hosts a Creer page for one dossier, with a title bar close
 * button, a BoutonsCreer action bar and, when a dossier list is supplied, previous/next buttons
 * with an "n sur m" position label. References to the rendered Creer and BoutonsCreer children are
 * captured during rendering and later used by navigation, closing and button refresh. Moving to
 * another dossier updates DossierCourant, the dialog title and asks Creer to load that dossier's
 * Identifiant. The component passes itself as a fixed cascading value to its content, and a
 * trailing style block sizes the content from FullScreen.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Actes.ClientApi;
using Module.Actes.Composants.Interfaces;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using MudBlazor;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Web;

namespace Module.Actes.Preparer.Dialogs;

/// <summary>
/// Implements IDialogCreerOuVisualisation so callers and descendants can trigger a re-render
/// through Actualiser or refresh the action buttons through ActualiserBoutons.
/// </summary>
public class DialogCreer : ComponentBase, IDialogCreerOuVisualisation
{
    [Inject]
    private ClientApi.Preparer ClientPreparer { get; set; }

    [Inject]
    private ISnackbar Snackbar { get; set; }

    /// <summary>
    /// Used both to set the title when switching dossiers and to close the dialog with a Cancel
    /// result.
    /// </summary>
    [Parameter]
    [CascadingParameter]
    public MudDialogInstance MudDialog { get; set; }

    [Parameter]
    public string DialogClassName { get; set; }

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [Parameter]
    public bool FullScreen { get; set; }

    /// <summary>
    /// A null value or an Identifiant of -1 is treated as a dossier not yet saved; when null, Creer
    /// receives -1 as its Identifiant.
    /// </summary>
    [Parameter]
    public Dossier DossierCourant { get; set; }

    /// <summary>
    /// Navigation order for previous/next; the navigation block is rendered only when this list has
    /// at least one entry.
    /// </summary>
    [Parameter]
    public List<Dossier> Dossiers { get; set; } = new List<Dossier>();

    [Parameter]
    public List<Classification> MatieresEnfants { get; set; } = new List<Classification>();

    [Parameter]
    public List<Classification> CategorieMatieres { get; set; } = new List<Classification>();

    [Parameter]
    public List<Classification> Natures { get; set; } = new List<Classification>();

    /// <summary>
    /// Last file count seen on pageCreer.Fichiers, kept so OnTimedEvent re-renders only when the
    /// count differs.
    /// </summary>
    private int nombreFichiers = 0;

    private int nombreFichiersEnUpload = 0;

    private int nombreFichiersPrincipaux = 0;

    /// <summary>
    /// Filled by the component reference capture on Creer, so it stays null until Creer has
    /// rendered once.
    /// </summary>
    private Creer pageCreer;

    /// <summary>
    /// Passed to Creer as OnActualiser so the child can force this dialog to re-render.
    /// </summary>
    public void Actualiser()
    {
        StateHasChanged();
    }

    /// <summary>
    /// The index must be valid in Dossiers. DossierCourant is set before the await so the position
    /// label and title already show the new dossier while Creer loads it.
    /// </summary>
    private async Task ChargerDossier(int index)
    {
        StateHasChanged();
        DossierCourant = Dossiers[index];
        MudDialog.SetTitle(DossierCourant.Libelle);
        await pageCreer.ChargerDossier(DossierCourant.Identifiant);
        StateHasChanged();
    }

    /// <summary>
    /// For a dossier not yet saved, Creer is asked to cancel first and is awaited; the dialog is
    /// closed with a Cancel result in every case.
    /// </summary>
    private async Task Close()
    {
        if (DossierCourant is null || DossierCourant.Identifiant == -1)
        {
            await pageCreer.AnnulerEtFermer();
        }

        MudDialog.Close(DialogResult.Cancel());
    }

    /// <summary>
    /// Returns the width text that is inserted into the .content-dialog-creer rule of the style
    /// block.
    /// </summary>
    private string CssDialogCreerWidth()
    {
        return !FullScreen ? "70vw;" : "100vw;";
    }

    /// <summary>
    /// Finds the current dossier by Identifiant and steps back one; at index 0 the result is -1 and
    /// nothing is loaded. If the current dossier is not in the list, FindIndex gives -1, the result
    /// is -2, and nothing happens.
    /// </summary>
    private async Task DossierPrecedent()
    {
        var indexDossierSuivant = Dossiers.FindIndex(d => d.Identifiant == DossierCourant.Identifiant) - 1;
        if (indexDossierSuivant > -1)
        {
            await ChargerDossier(indexDossierSuivant);
        }
    }

    /// <summary>
    /// With three dossiers and the current one at index 2, the result is 3, which is not below
    /// Count, so nothing loads. If the current dossier is not found, -1 + 1 gives 0 and the first
    /// dossier is loaded.
    /// </summary>
    private async Task DossierSuivant()
    {
        var indexDossierSuivant = Dossiers.FindIndex(d => d.Identifiant == DossierCourant.Identifiant) + 1;
        if (indexDossierSuivant < Dossiers.Count)
        {
            await ChargerDossier(indexDossierSuivant);
        }
    }

    /// <summary>
    /// Has the signature of a System.Timers elapsed handler. It compares the tracked counters with
    /// the current values and re-renders only when one of them changed.
    /// </summary>
    private void OnTimedEvent(Object source, ElapsedEventArgs e)
    {
        bool modifie = false;
        try
        {
            var nombreFichiersEnCours = 0;

            if (nombreFichiersEnCours != nombreFichiersEnUpload)
            {
                nombreFichiersEnUpload = nombreFichiersEnCours;
                modifie = true;
            }

            // Creer has not rendered yet, so there are no files to count. The finally block still
            // runs and re-renders if the upload counter changed above.
            if (pageCreer is null)
            {
                return;
            }

            if (pageCreer.Fichiers.Count != nombreFichiers)
            {
                nombreFichiers = pageCreer.Fichiers.Count;
                modifie = true;
            }
        }
        finally
        {
            if (modifie)
            {
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// Captured during rendering and null before the action bar first renders, so ActualiserBoutons
    /// depends on a prior render.
    /// </summary>
    public BoutonsCreer BoutonsCreer;

    public void ActualiserBoutons()
    {
        BoutonsCreer.Actualiser();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed constants so Blazor's diff can match frames between renders;
        // reordering or reusing them changes how updates are applied.
        builder.OpenComponent<MudBlazor.MudDialog>(0);
        builder.AddComponentParameter(1, "Class", DialogClassName);
        builder.AddAttribute(2, "TitleContent", (RenderFragment)(titre =>
        {
            titre.OpenComponent<CustomDialogTitle>(3);
            titre.AddComponentParameter(4, "MudDialog", MudDialog);
            titre.AddComponentParameter(5, "OnClickCloseButton", EventCallback.Factory.Create(this, Close));
            titre.CloseComponent();
        }));
        builder.AddAttribute(6, "DialogContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(7);
            // Picks the mobile content class when Ui.EstMobile reports a mobile client; that class
            // uses a percentage height instead of 70vh.
            contenu.AddComponentParameter(8, "Class", Ui.EstMobile() ? "content-dialog-creer-mobile" : "content-dialog-creer");
            contenu.AddAttribute(9, "ChildContent", (RenderFragment)(itemContenu =>
            {
                // Cascades this dialog to Creer's subtree. IsFixed true means descendants read it
                // once and do not subscribe to change notifications.
                itemContenu.OpenComponent<CascadingValue<DialogCreer>>(10);
                itemContenu.AddComponentParameter(11, "Value", this);
                itemContenu.AddComponentParameter(12, "IsFixed", true);
                itemContenu.AddAttribute(13, "ChildContent", (RenderFragment)(cascade =>
                {
                    cascade.OpenComponent<Creer>(14);
                    cascade.AddComponentParameter(15, "OnActualiser", EventCallback.Factory.Create(this, Actualiser));
                    cascade.AddComponentParameter(16, "MatieresEnfants", MatieresEnfants);
                    cascade.AddComponentParameter(17, "Natures", Natures);
                    cascade.AddComponentParameter(18, "CategorieMatieres", CategorieMatieres);
                    // Falls back to -1 when no current dossier is set, the same marker Close
                    // treats as not yet saved.
                    cascade.AddComponentParameter(19, "Identifiant", DossierCourant?.Identifiant ?? -1);
                    cascade.AddComponentParameter(20, "IsDialog", true);
                    // Stores the live Creer instance used by ChargerDossier, Close and
                    // OnTimedEvent.
                    cascade.AddComponentReferenceCapture(21, valeur => pageCreer = (Creer)valeur);
                    cascade.CloseComponent();
                }));
                itemContenu.CloseComponent();
            }));
            contenu.CloseComponent();
        }));
        builder.AddAttribute(22, "DialogActions", (RenderFragment)(actions =>
        {
            actions.OpenComponent<MudGrid>(23);
            actions.AddAttribute(24, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudItem>(25);
                grille.AddComponentParameter(26, "xs", 12);
                grille.AddComponentParameter(27, "Class", "mt-4");
                grille.AddAttribute(28, "ChildContent", (RenderFragment)(itemGrille =>
                {
                    itemGrille.OpenComponent<MudGrid>(29);
                    itemGrille.AddComponentParameter(30, "Spacing", 2);
                    itemGrille.AddComponentParameter(31, "Justify", Justify.Center);
                    itemGrille.AddComponentParameter(32, "Style", "position: absolute; bottom: 16px; width: 100%;");
                    itemGrille.AddAttribute(33, "ChildContent", (RenderFragment)(boutons =>
                    {
                        boutons.OpenComponent<BoutonsCreer>(34);
                        boutons.AddComponentParameter(35, "IsDialog", true);
                        boutons.AddComponentParameter(36, "OnClickClose", EventCallback.Factory.Create(this, Close));
                        // pageCreer is only assigned after Creer renders, so this passes whatever
                        // reference earlier renders captured, which is null on the very first
                        // render.
                        boutons.AddComponentParameter(37, "PageCreer", pageCreer);
                        boutons.AddComponentReferenceCapture(38, valeur => BoutonsCreer = (BoutonsCreer)valeur);
                        boutons.CloseComponent();
                    }));
                    itemGrille.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            actions.CloseComponent();

            // Navigation controls appear only when a dossier list was supplied.
            if (Dossiers.Any())
            {
                actions.OpenComponent<MudItem>(39);
                actions.AddComponentParameter(40, "Class", "d-flex flex-column mr-2");
                actions.AddAttribute(41, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudItem>(42);
                    colonne.AddComponentParameter(43, "xs", 12);
                    colonne.AddComponentParameter(44, "Style", " display: flex; justify-content: flex-end;");
                    colonne.AddAttribute(45, "ChildContent", (RenderFragment)(navigation =>
                    {
                        navigation.OpenComponent<MudButtonGroup>(46);
                        navigation.AddComponentParameter(47, "Variant", Variant.Outlined);
                        navigation.AddAttribute(48, "ChildContent", (RenderFragment)(groupe =>
                        {
                            groupe.OpenComponent<MudIconButton>(49);
                            groupe.AddComponentParameter(50, "Disabled", !Dossiers.Any());
                            groupe.AddComponentParameter(51, "Size", Size.Medium);
                            groupe.AddComponentParameter(52, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M7.41 15.41L12 10.83l4.59 4.58L18 14l-6-6-6 6z\"/>");
                            // Up-arrow button bound to DossierPrecedent; the paired button below
                            // is bound to DossierSuivant.
                            groupe.AddComponentParameter(53, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DossierPrecedent));
                            groupe.CloseComponent();
                            groupe.AddMarkupContent(54, "\r\n                        ");
                            groupe.OpenComponent<MudIconButton>(55);
                            groupe.AddComponentParameter(56, "Disabled", !Dossiers.Any());
                            groupe.AddComponentParameter(57, "Size", Size.Medium);
                            groupe.AddComponentParameter(58, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M7.41 8.59L12 13.17l4.59-4.58L18 10l-6 6-6-6 1.41-1.41z\"/>");
                            groupe.AddComponentParameter(59, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, DossierSuivant));
                            groupe.CloseComponent();
                        }));
                        navigation.CloseComponent();
                    }));
                    colonne.CloseComponent();
                    colonne.AddMarkupContent(60, "\r\n                ");
                    colonne.OpenComponent<MudItem>(61);
                    colonne.AddComponentParameter(62, "Style", "text-align: end; white-space: nowrap;");
                    colonne.AddAttribute(63, "ChildContent", (RenderFragment)(position =>
                    {
                        // Uses IndexOf on the list. With the current dossier at index 1 of 3, the
                        // label reads "Dossier 2 sur 3". If it is not in the list, IndexOf gives
                        // -1 and the label shows "Dossier 0 sur 3".
                        position.AddContent(64, $"Dossier {Dossiers.IndexOf(DossierCourant) + 1} sur {Dossiers.Count}");
                    }));
                    colonne.CloseComponent();
                }));
                actions.CloseComponent();
            }
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(65, "\r\n\r\n\r\n");
        // The style block is emitted on every render, so changing FullScreen updates the width.
        // The mobile rules force the dialog wrapper and MudBlazor content to full height.
        builder.OpenElement(66, "style");
        builder.AddMarkupContent(67, "\r\n    .content-dialog-creer {\r\n        height: 70vh;\r\n        width: ");
        builder.AddContent(68, CssDialogCreerWidth());
        builder.AddMarkupContent(69, ";\r\n    }\r\n\r\n    .content-dialog-creer-mobile {\r\n        height: 92%;\r\n    }\r\n\r\n    .dialog-creer-mobile .outline-none {\r\n        height: 100% !important;\r\n    }\r\n\r\n    .dialog-creer-mobile .mud-dialog-content {\r\n        height: 100% !important;\r\n    }\r\n");
        builder.CloseElement();
    }
}
