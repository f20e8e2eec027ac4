/*
 * Renders a dossier screen with a list column and, on screens above MdAndDown, a side pane.
 * Depending on the page state, the pane shows either a preparation form or a viewer. List clicks
 * go through OuvrirVisualisation, which loads the chosen dossier into the captured pane component,
 * or on smaller screens hands it to the cascading page to display. The cascading page is the
 * shared state: dossiers, search text and selection live on it and are written back through the
 * child components' change callbacks. References to the pane components are captured during
 * rendering, so they are null until that branch has rendered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Partage.Composants.Helpers;
using Partage.Composants.Listes;
using Partage.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Module.Parapheur.Composants.Listes;
using Module.Parapheur.Modeles;
using MudBlazor;
using MudBlazor.Services;

namespace Module.Parapheur.Composants.Pages;

public class ListeBase : ListeBase<Modeles.Dossier>
{

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; }

    [CascadingParameter]
    private PageBase Page { get; set; }

    /// <summary>
    /// Set by reference capture in RendreVisualisation when the viewer branch renders; null
    /// otherwise, so every use is null-checked.
    /// </summary>
    private Dossier.Visualisation visualisation;
    /// <summary>
    /// Captured only when the page is in preparation and Page.Dossiers is non-empty; otherwise
    /// stays null or keeps its last value.
    /// </summary>
    private Preparer.Creer composantCreer;

    public override async Task OuvrirVisualisation(Modeles.Dossier dossier)
    {
        // In preparation, small screens show the dossier through the page and larger ones load it
        // into the creation form; a null dossier does nothing in this state.
        if (Page.EtatEnum == EtatDossier.EnPreparation)
        {
            if (Ui.IsMdAndDown() && dossier != null)
                await Page.AfficherMessage(dossier);
            else if (dossier != null && composantCreer != null)
                await composantCreer.ChargerParapheur(dossier);

            return;
        }

        if (dossier == null)
        {
            // Because dossier is null on this path, the viewer always receives a new empty Dossier
            // rather than null.
            if (visualisation != null) await visualisation.ChargerParapheur(dossier ?? new Modeles.Dossier());

            return;
        }

        // Any exception from loading or from the page message is only written to the console. The
        // finally block still waits for loading so the list re-renders.
        try
        {
            if (!Ui.IsMdAndDown())
            {
                if (visualisation != null) await visualisation.ChargerParapheur(dossier);
            }
            else
            {
                await Page.AfficherMessage(dossier);
            }
        }
        catch(Exception ex)
        {
            Console.WriteLine(ex.Message);
        }
        finally
        {
            await AttendreFinChargement();
        }
    }

    /// <summary>
    /// Polls the viewer every 100 ms until ChargementEnCours returns false. The do-while means it
    /// waits at least 100 ms even if nothing is loading.
    /// </summary>
    public async Task AttendreFinChargement()
    {
        try
        {
            if (visualisation == null) return;
            do await Task.Delay(100);
            while (visualisation.ChargementEnCours());
        }
        finally
        {
            // Runs even on the early return when no viewer exists, so the component re-renders in
            // every case.
            StateHasChanged();
        }
    }

    /// <summary>
    /// Copies a slot count reported by the viewer onto the matching dossier in Page.Dossiers. For
    /// example, a viewer event (42, 3) sets NombreEmplacements to 3 on dossier 42. An unknown
    /// identifier is ignored.
    /// </summary>
    private void MettreAJourEmplacement(int idDossier, int nombreEmplacements)
    {
        var dossier = Page.Dossiers.FirstOrDefault(d => d.Identifiant == idDossier);
        if (dossier == null) return;
        dossier.NombreEmplacements = nombreEmplacements;
    }

    /// <summary>
    /// Records the new search on the page and clears any selection when the text is non-empty. It
    /// then reselects the first dossier and, on wide screens, reloads the viewer with it.
    /// </summary>
    private async Task OnRechercherChanged(string value)
    {
        Page.Recherche = value;
        // Read by the AucunDossier components to tell an empty search result from an empty state.
        Page.RechercheEffectuee = true;

        // Désélectionner tous les dossiers si une recherche est en cours
        if (!string.IsNullOrEmpty(value))
        {
            var dossiersSelectionnes = Page.Dossiers.Where(d => d.Selectionne);
            foreach (var dossierSelectionne in dossiersSelectionnes) dossierSelectionne.Selectionne = false;
        }

        // Goes through the page's ListeBase rather than this instance's own ListeDossiers, so it
        // depends on the page having that reference set.
        await Page.ListeBase.ListeDossiers.Liste.SelectionnerPremierDossier();

        if (!Ui.IsMdAndDown())
        {
            var listeDossiers = Page.ListeBase.ListeDossiers.Liste.DossiersAffiches;
            // If the filtered list is empty this passes null, which clears the viewer through
            // OuvrirVisualisation's null branch.
            await OuvrirVisualisation(listeDossiers?.FirstOrDefault());
        }
    }

    /// <summary>
    /// Hand-written render tree: card, full-width container, then a zero-spacing grid whose content
    /// comes from RendreContenuGrille. Sequence numbers are fixed per call site so Blazor's diff
    /// can match elements across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudCard>(0);
        __builder.AddComponentParameter(1, "Elevation", 0);
        __builder.AddComponentParameter(2, "Class", "liste-base flex-grow-1");
        __builder.AddComponentParameter(3, "Style", "height: 100%; overflow: auto");
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)(conteneur =>
        {
            conteneur.OpenComponent<MudContainer>(5);
            conteneur.AddComponentParameter(6, "MaxWidth", MaxWidth.False);
            conteneur.AddComponentParameter(7, "Class", "pa-0");
            conteneur.AddComponentParameter(8, "Style", "height:100%");
            conteneur.AddAttribute(9, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudGrid>(10);
                grille.AddComponentParameter(11, "Spacing", 0);
                grille.AddComponentParameter(12, "Style", "height:100%");
                grille.AddAttribute(13, "ChildContent", (RenderFragment)RendreContenuGrille);
                grille.CloseComponent();
            }));
            conteneur.CloseComponent();
        }));
        __builder.CloseComponent();
    }

    private void RendreContenuGrille(RenderTreeBuilder builder)
    {
        // The list column spans all 12 columns on xs and 3 of 12 from lg upward.
        builder.OpenComponent<MudItem>(14);
        builder.AddComponentParameter(15, "Class", "h-100 container-liste");
        builder.AddComponentParameter(16, "xs", 12);
        builder.AddComponentParameter(17, "lg", 3);
        builder.AddAttribute(18, "ChildContent", (RenderFragment)(colonne =>
        {
            colonne.OpenComponent<Listes.ListeDossiers>(19);
            colonne.AddComponentParameter(20, "MessageClick", EventCallback.Factory.Create<Modeles.Dossier>(this, async d => { await OuvrirVisualisation(d); }));
            colonne.AddComponentParameter(21, "Options", Page.ObtenirOptions(Page.EtatEnum));
            // Both selection events refresh the page toolbar, if one is set, so its actions match
            // the current selection.
            colonne.AddComponentParameter(22, "OnSelectAll", EventCallback.Factory.Create(this, () => { Page.BarreOutilsBase?.Actualiser(); }));
            colonne.AddComponentParameter(23, "OnSelectDossier", EventCallback.Factory.Create(this, () => { Page.BarreOutilsBase?.Actualiser(); }));
            colonne.AddComponentParameter(24, "Recherche", Page.Recherche);
            colonne.AddComponentParameter(25, "RechercheChanged", EventCallback.Factory.Create<string>(this, OnRechercherChanged));
            colonne.AddComponentParameter(26, "Dossiers", Page.Dossiers);
            colonne.AddComponentParameter(27, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => { Page.Dossiers = valeur; }));
            // Assigns the inherited ListeDossiers property, which RendreVisualisation reads to
            // decide what the viewer shows.
            colonne.AddComponentReferenceCapture(28, valeur => { ListeDossiers = (Listes.ListeDossiers)valeur; });
            colonne.CloseComponent();
        }));
        builder.CloseComponent();

        // Hides the pane at MdAndDown and reports visibility changes to OnHiddenVisualisation. On
        // those sizes, OuvrirVisualisation uses Page.AfficherMessage instead.
        builder.OpenComponent<MudHidden>(30);
        builder.AddComponentParameter(31, "Breakpoint", MudBlazor.Breakpoint.MdAndDown);
        builder.AddComponentParameter(32, "IsHiddenChanged", EventCallback.Factory.Create<bool>(this, OnHiddenVisualisation));
        builder.AddAttribute(33, "ChildContent", (RenderFragment)(cache =>
        {
            cache.OpenComponent<MudItem>(34);
            cache.AddComponentParameter(35, "xs", 9);
            cache.AddComponentParameter(36, "Style", "height: 100%; border-radius:var(--mud-default-borderradius);border:1px solid var(--tableau-contour);");
            cache.AddAttribute(37, "ChildContent", (RenderFragment)RendreVisualisation);
            cache.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The preparation branch checks Page.Dossiers, while the other branch checks the list's
    /// displayed dossiers. So a search that filters everything out shows AucunDossier only outside
    /// preparation.
    /// </summary>
    private void RendreVisualisation(RenderTreeBuilder builder)
    {
        if (Page.EtatEnum == EtatDossier.EnPreparation)
        {
            builder.OpenComponent<MudItem>(38);
            builder.AddComponentParameter(39, "Class", "h-100 w-100");
            builder.AddComponentParameter(40, "Style", "overflow-x: hidden; overflow-y: auto;");
            builder.AddAttribute(41, "ChildContent", (RenderFragment)(contenu =>
            {
                // A null or empty dossier collection both fall to the AucunDossier branch.
                if (Page.Dossiers?.Any() ?? false)
                {
                    contenu.OpenComponent<Preparer.Creer>(42);
                    // Refreshes the page list with the flags true and false after the creation
                    // form changes it.
                    contenu.AddComponentParameter(43, "OnActualiserListe", EventCallback.Factory.Create(this, () => { Page.ListeBase.Actualiser(true, false); }));
                    contenu.AddComponentParameter(44, "ModeTableau", false);
                    contenu.AddComponentParameter(45, "BoutonActions", false);
                    contenu.AddComponentParameter(46, "Dossiers", Page.Dossiers);
                    contenu.AddComponentParameter(47, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => { Page.Dossiers = valeur; }));
                    contenu.AddComponentReferenceCapture(48, valeur => { composantCreer = (Preparer.Creer)valeur; });
                    contenu.CloseComponent();
                }
                else
                {
                    contenu.OpenComponent<Partage.Composants.AucunDossier>(49);
                    contenu.AddComponentParameter(50, "Etat", (int)Page.EtatEnum);
                    contenu.AddComponentParameter(51, "RechercheEffectuee", Page.RechercheEffectuee);
                    contenu.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }
        else
        {
            // Reads the captured ListeDossiers reference, which exists only after the list column
            // has rendered and its capture callback has run.
            if (ListeDossiers.Liste.DossiersAffiches?.Any() ?? false)
            {
                builder.OpenComponent<CascadingValue<PageBase>>(52);
                builder.AddComponentParameter(53, "Value", Page);
                // IsFixed tells Blazor the cascaded page instance never changes, so descendants do
                // not subscribe to updates of the value itself.
                builder.AddComponentParameter(54, "IsFixed", true);
                builder.AddComponentParameter(55, "ChildContent", (RenderFragment)(contenu =>
                {
                    contenu.OpenComponent<Dossier.Visualisation>(56);
                    contenu.AddComponentParameter(57, "Etat", Page.EtatEnum);
                    contenu.AddComponentParameter(58, "AfficherBoutons", false);
                    // The viewer reports (dossier identifier, slot count) pairs, which update the
                    // page's copy of that dossier.
                    contenu.AddComponentParameter(59, "UpdateEmplacement", EventCallback.Factory.Create<(int, int)>(this, args => { MettreAJourEmplacement(args.Item1, args.Item2); }));
                    contenu.AddComponentParameter(60, "Dossiers", ListeDossiers.Liste.DossiersAffiches);
                    // Edits from the viewer replace the list's displayed dossiers, not
                    // Page.Dossiers.
                    contenu.AddComponentParameter(61, "DossiersChanged", EventCallback.Factory.Create<List<Modeles.Dossier>>(this, valeur => { ListeDossiers.Liste.DossiersAffiches = valeur; }));
                    contenu.AddComponentReferenceCapture(62, valeur => { visualisation = (Dossier.Visualisation)valeur; });
                    contenu.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<Partage.Composants.AucunDossier>(63);
                builder.AddComponentParameter(64, "Etat", (int)Page.EtatEnum);
                builder.AddComponentParameter(65, "RechercheEffectuee", Page.RechercheEffectuee);
                builder.CloseComponent();
            }
        }
    }
}
