/*
 * Lays out the desktop view of invoice folders as a full-height card holding a grid. The left
 * column shows the folder list and the right column hosts the preview. Clicks in the list go
 * through OuvrirVisualisation. On mobile that method hands the folder to the cascading page's
 * dialog; otherwise it loads the folder into the captured preview. On the first parameter set with
 * a non-empty list on desktop, the first folder is loaded into the preview once, guarded by a
 * flag. Dossiers is shared both ways with the list and the preview through their DossiersChanged
 * callbacks.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Facture.Modeles;
using System.Web;
using Module.Facture.Composants.Commun;
using Microsoft.Extensions.Configuration;

namespace Module.Facture.Composants.Pages;
public class ListeBase : Partage.Composants.Listes.ListeBase<Dossier>
{
    [Inject] HttpClient HttpClient { get; set; }
    [Inject] ISnackbar Snackbar { get; set; }
    [Inject] Partage.Helpers.Services.BrowserService BrowserService { get; set; }
    [Inject] IConfiguration Configuration { get; set; }
    [Inject] Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    public ListeBase()
    { }

    /// <summary>
    /// Set once the first folder has been pushed into the preview, so later parameter sets return
    /// before loading it again.
    /// </summary>
    private bool estCharge = false;

    [Parameter] public List<Dossier> Dossiers { get; set; }

    /// <summary>
    /// Supplied by the fixed CascadingValue&lt;PageBase&gt; that PageBase.RenderListe wraps around
    /// this component; used for the dialog, search text, toolbar refresh and Etat.
    /// </summary>
    [CascadingParameter] private PageBase Page { get; set; }

    /// <summary>
    /// Filled by the reference capture in BuildRenderTree and stays null until the preview column
    /// has rendered, which is why OnParametersSetAsync waits for it.
    /// </summary>
    private Visualisation.Visualisation visualisation;

    /// <summary>
    /// A null folder reaches the preview as identifier -1; on mobile the folder opens in the page
    /// dialog and the preview is not touched.
    /// </summary>
    public override async Task OuvrirVisualisation(Dossier dossier)
    {
      if (Partage.Helpers.Ui.EstMobile())
      {
        await Page.AfficherMessage(dossier);
        return;
      }
      if (visualisation != null)
      {
        await visualisation.ChargerDossier(dossier?.Identifiant ?? -1);
      }
    }
    protected override async Task OnParametersSetAsync()
    {
      // There is nothing to preselect without folders, and mobile does not use the preview column,
      // so neither case waits for it.
      if (Dossiers is null || !Dossiers.Any() || Partage.Helpers.Ui.EstMobile())
        return;

      // attendre que la visualisation soit bien là
      while (visualisation is null)
        await Task.Delay(50);

      // The flag is checked after the wait, so the first folder is loaded only on the first
      // parameter set that gets this far.
      if (estCharge)
        return;
      estCharge = true;

      var premier = Dossiers.FirstOrDefault();
      if (premier is null)
        return;
      await visualisation.ChargerDossier(premier.Identifiant);
      // The base handler runs only on this path; every earlier return skips it.
      await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
      // Nesting is card, container without max width, zero-spacing grid, then the two columns;
      // each builder call keeps its own fixed sequence number for render diffing.
      builder.OpenComponent<MudCard>(0);
      builder.AddComponentParameter(1, "Elevation", 0);
      builder.AddComponentParameter(2, "Class", "flex-grow-1");
      builder.AddComponentParameter(3, "Style", "height: 100%; overflow: auto");
      builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(carte =>
      {
        carte.OpenComponent<MudContainer>(5);
        carte.AddComponentParameter(6, "MaxWidth", MaxWidth.False);
        carte.AddComponentParameter(7, "Class", "pa-0");
        carte.AddComponentParameter(8, "Style", "height:100%");
        carte.AddComponentParameter(9, "ChildContent", (RenderFragment)(conteneur =>
        {
          conteneur.OpenComponent<MudGrid>(10);
          conteneur.AddComponentParameter(11, "Spacing", 0);
          conteneur.AddComponentParameter(12, "Style", "height:100%");
          conteneur.AddComponentParameter(13, "ChildContent", (RenderFragment)(grille =>
          {
            grille.OpenComponent<MudItem>(14);
            grille.AddComponentParameter(15, "Class", "h-100 container-liste");
            grille.AddComponentParameter(16, "xs", 12);
            // The list spans all 12 columns on xs and 3 from md up, which leaves 9 for the preview
            // column.
            grille.AddComponentParameter(17, "md", 3);
            grille.AddComponentParameter(18, "ChildContent", (RenderFragment)(colonneListe =>
            {
              colonneListe.OpenComponent<Listes.ListeDossiers>(19);
              colonneListe.AddComponentParameter(20, "MessageClick", EventCallback.Factory.Create<Dossier>(this, OuvrirVisualisation));
              // Selecting all folders or a single folder only refreshes the page toolbar.
              colonneListe.AddComponentParameter(21, "OnSelectAll", EventCallback.Factory.Create(this, () => { Page.BarreOutilsBase.Actualiser(); }));
              colonneListe.AddComponentParameter(22, "OnSelectDossier", EventCallback.Factory.Create(this, () => { Page.BarreOutilsBase.Actualiser(); }));
              colonneListe.AddComponentParameter(23, "Recherche", Page.Recherche);
              // The search text is bound both ways to the page's Recherche, so typing in the list
              // updates the page.
              colonneListe.AddComponentParameter(24, "RechercheChanged", EventCallback.Factory.Create<string>(this, valeur => { Page.Recherche = valeur; }));
              colonneListe.AddComponentParameter(25, "Dossiers", Dossiers);
              colonneListe.AddComponentParameter(26, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => { Dossiers = valeur; }));
              // Stores the list on the page's ListeBase, which PageBase.RenderListe sets to this
              // component; the page later reads ListeDossiers.Liste from there.
              colonneListe.AddComponentReferenceCapture(27, reference => Page.ListeBase.ListeDossiers = (Listes.ListeDossiers)reference);
              colonneListe.CloseComponent();
            }));
            grille.CloseComponent();

            grille.OpenComponent<MudHidden>(29);
            // With MdAndDown the preview column is hidden at md and below, where the list takes
            // the whole width.
            grille.AddComponentParameter(30, "Breakpoint", Breakpoint.MdAndDown);
            grille.AddComponentParameter(31, "ChildContent", (RenderFragment)(masque =>
            {
              masque.OpenComponent<MudItem>(32);
              masque.AddComponentParameter(33, "xs", 9);
              masque.AddComponentParameter(34, "Style", "height: 100%; border-radius:var(--mud-default-borderradius);border:1px solid var(--tableau-contour);");
              masque.AddComponentParameter(35, "ChildContent", (RenderFragment)(colonneVisualisation =>
              {
                colonneVisualisation.OpenComponent<Visualisation.Visualisation>(36);
                colonneVisualisation.AddComponentParameter(37, "Etat", Page.Etat);
                colonneVisualisation.AddComponentParameter(38, "Dossiers", Dossiers);
                colonneVisualisation.AddComponentParameter(39, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => { Dossiers = valeur; }));
                // This capture is what the polling loop in OnParametersSetAsync waits on.
                colonneVisualisation.AddComponentReferenceCapture(40, reference => visualisation = (Visualisation.Visualisation)reference);
                colonneVisualisation.CloseComponent();
              }));
              masque.CloseComponent();
            }));
            grille.CloseComponent();
          }));
          conteneur.CloseComponent();
        }));
        carte.CloseComponent();
      }));
      builder.CloseComponent();
    }
}
