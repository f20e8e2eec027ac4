using Authentification.Store;
using Blazored.LocalStorage;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.JSInterop;
using MudBlazor;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using Newtonsoft.Json;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Parapheur.Composants.Dossier;

/// <summary>
/// Composant d'affichage de la liste des fichiers et de leur menu d'action.
/// </summary>
public class MenuDocuments : ComponentBase
{
    private const string IconeEmplacement = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M5 15H3v4c0 1.1.9 2 2 2h4v-2H5v-4zM5 5h4V3H5c-1.1 0-2 .9-2 2v4h2V5zm14-2h-4v2h4v4h2V5c0-1.1-.9-2-2-2zm0 16h-4v2h4c1.1 0 2-.9 2-2v-4h-2v4zM12 8c-2.21 0-4 1.79-4 4s1.79 4 4 4 4-1.79 4-4-1.79-4-4-4zm0 6c-1.1 0-2-.9-2-2s.9-2 2-2 2 .9 2 2-.9 2-2 2z\"/>";

    private const string IconeMenu = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

    [Parameter]
    public bool AfficherOptions { get; set; }

    [Parameter]
    public bool AfficherSigner { get; set; }

    [Parameter]
    public bool EstObservateur { get; set; }

    [Parameter] 
    public Fichier? FichierSelectionne { get; set; }

    [Parameter]
    public int NombreSignataires { get; set; }

    [Parameter]
    public EventCallback OnChange { get; set; }

    [Parameter]
    public EventCallback<Fichier> OnClick { get; set; }

    public int FormulairesCompletesIdentifiantMessage { get; set; } = 0;

    public  List<FormulaireComplete> FormulairesCompletes { get; set; } = new ();

    [Parameter] 
    public EventCallback<bool> OnChargementApercu { get; set; }

    [Parameter, EditorRequired]
    public Modeles.Parapheur Parapheur { get; set; } = default!;

    [Parameter]
    public List<ListItemModel<Fichier>> ListItemFichiers { get; set; } = new();

    public List<ListItemModel<Fichier>> FichiersAAfficher { get; set; } = new();

    [CascadingParameter] 
    public PageBase<Modeles.Dossier> Page { get; set; } = null!;

    [Inject]
    private IConfiguration Configuration { get; set; } = default!;

    [Inject]
    public IState<AuthentificationState> AuthentificationState { get; set; } = default!;

    [Inject]
    public IDialogService DialogService { get; set; } = default!;

    [Inject]
    private IJSRuntime JsRuntime { get; set; } = default!;

    [Inject]
    public ClientApi.Dossier ClientDossier { get; set; } = default!;

    [Inject]
    public Annexe ClientAnnexe { get; set; } = default!;

    [Inject] 
    private HttpClient HttpClient { get; set; } = null!;

    [Inject]
    private ResourcesHelper ResourcesHelper { get; set; } = null!;

    [Inject]
    public ISnackbar Snackbar { get; set; } = default!;

    public MudListItem<object> SelectedItem { get; set; } = null!;
    public object SelectedValue = 0;

    private bool chargementFormulaire = true;

    private readonly string idInputFileDocumentPrincipal = "input-document-principal";

    private MudMenu menuListDocuments = null!;

    private string listId = "liste-menu-document";

    /// <summary>
    /// Without AfficherSigner, FichiersAAfficher becomes the same list instance as
    /// ListItemFichiers, so later changes by the parent show here. With it, only entries whose
    /// EstASigner is true are kept.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (!AfficherSigner)
        {
            FichiersAAfficher = ListItemFichiers;
        }
        else
        {
            foreach (var item in ListItemFichiers)
            {
                if (item.Model.EstASigner == true)
                {
                    FichiersAAfficher.Add(item);
                }
            }
        }
        
        
        
        // chargementFormulaire always ends false here, so the form spinner lasts only for this
        // method. A null FormulaireCompletes becomes an empty list, which the replace action
        // reads.
        if(AuthentificationState.Value.PossedeFormulaire())
        {
            chargementFormulaire = true;
            FormulairesCompletesIdentifiantMessage = Parapheur.Identifiant;
            FormulairesCompletes = Parapheur.FormulaireCompletes ?? new();
        }

        chargementFormulaire = false;
        
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Recomputes the same filter on every parameter set, replacing whatever OnInitializedAsync
    /// built.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        FichiersAAfficher = AfficherSigner
            ? ListItemFichiers.Where(item => item.Model.EstASigner == true).ToList()
            : ListItemFichiers;

        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// SelectedValue is an index into ListItemFichiers, not FichiersAAfficher, matching the Value
    /// that GetIndexFichier gives each list item. With no principal file, SelectedItem is null and
    /// IndexOf returns -1.
    /// </summary>
    public void ResetSelectedElement()
    {
        SelectedItem = ListItemFichiers.FirstOrDefault(l => l.Model.EstPrincipal)?.Ref!;
        SelectedValue = ListItemFichiers.IndexOf(ListItemFichiers.FirstOrDefault(l => l.Model.EstPrincipal)!);
    }

    public void SelectedElement(Fichier fichier)
    {
        SelectedItem = ListItemFichiers.FirstOrDefault(l => l.Model.Identifiant == fichier.Identifiant)?.Ref!;
        SelectedValue = ListItemFichiers.IndexOf(ListItemFichiers.FirstOrDefault(l => l.Model.Identifiant == fichier.Identifiant)!);
    }

    /// <summary>
    /// Item references are captured during rendering, so the initial selection can only be resolved
    /// after the first render.
    /// </summary>
    protected override void OnAfterRender(bool firstRender)
    {
        if (firstRender && FichierSelectionne != null)
        {
            SelectedItem = ListItemFichiers.FirstOrDefault(l => l.Model.Identifiant == FichierSelectionne.Identifiant)?.Ref!;
            SelectedValue = ListItemFichiers.IndexOf(ListItemFichiers.FirstOrDefault(l => l.Model.Identifiant == FichierSelectionne.Identifiant)!);
        }
            
        base.OnAfterRender(firstRender);
    }

    /// <summary>
    /// Construit la liste des documents.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudList<object>>(0);
        builder.AddAttribute(1, "id", listId);
        builder.AddAttribute(2, "Class", "doc-list");
        builder.AddAttribute(3, "Dense", true);
        builder.AddAttribute(5, "role", "list");
        // Values are indexes into the full ListItemFichiers. When the list is filtered for
        // signature they need not be contiguous, e.g. 0, 2, 3.
        builder.AddAttribute(8, "SelectedValue", SelectedValue);
        builder.AddAttribute(9, "SelectedValueChanged", EventCallback.Factory.Create<object>(this, valeur => SelectedValue = valeur));
        builder.AddAttribute(10, "ChildContent", (RenderFragment)(liste =>
        {
            foreach (var item in FichiersAAfficher)
            {
                AjouterElementListe(liste, item);
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Ajoute un document à la liste.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="item">Le document dans la liste.</param>
    private void AjouterElementListe(RenderTreeBuilder builder, ListItemModel<Fichier> item)
    {
        builder.OpenComponent<MudListItem<object>>(0);
        builder.AddAttribute(1, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnClick.InvokeAsync(item.Model)));
        builder.AddAttribute(2, "Value", (object)GetIndexFichier(item));
        builder.AddAttribute(3, "role", "listitem");
        builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "Class", "d-flex");
            contenu.AddAttribute(2, "ChildContent", (RenderFragment)(ligne => AjouterContenuElement(ligne, item)));
            contenu.CloseComponent();
        }));
        // Ref is read by the selection methods and is only set once this item has rendered.
        builder.AddComponentReferenceCapture(5, reference => item.Ref = (MudListItem<object>)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Ajoute l'icône, le libellé et les options d'un document.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="item">Le document dans la liste.</param>
    private void AjouterContenuElement(RenderTreeBuilder builder, ListItemModel<Fichier> item)
    {
        builder.OpenComponent<MudIcon>(0);
        builder.AddAttribute(1, "Icon", Module.Parapheur.Helpers.PdfViewer.IconFichier(item.Model));
        builder.AddAttribute(2, "Class", Module.Parapheur.Helpers.PdfViewer.ClassIcon(item.Model, ""));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "libelle-doc");
        builder.OpenComponent<MudTooltip>(5);
        builder.AddAttribute(6, "Text", item.Model.Libelle);
        builder.AddAttribute(7, "ChildContent", (RenderFragment)(libelle => libelle.AddContent(0, item.Model.Libelle)));
        builder.CloseComponent();
        builder.CloseElement();

        // While a file or the forms load, only a spinner is shown and the method returns. No
        // location icon or menu is offered for that entry meanwhile.
        if (item.Model.Chargement || chargementFormulaire)
        {
            builder.OpenComponent<MudProgressCircular>(8);
            builder.AddAttribute(9, "Color", Color.Primary);
            builder.AddAttribute(10, "Size", Size.Small);
            builder.AddAttribute(11, "Indeterminate", true);
            builder.AddAttribute(12, "Style", "margin-left: auto;");
            builder.CloseComponent();
            return;
        }

        // The location icon stands in for the options when options are hidden, and is never shown
        // on mobile.
        if (!AfficherOptions && !Ui.EstMobile())
        {
            builder.OpenComponent<MudItem>(13);
            builder.AddAttribute(14, "Class", "icone-emplacement");
            builder.AddAttribute(15, "ChildContent", (RenderFragment)(emplacement =>
            {
                emplacement.OpenComponent<MudTooltip>(0);
                emplacement.AddAttribute(1, "Text", TooltipEmplacement(item.Model));
                emplacement.AddAttribute(2, "ChildContent", (RenderFragment)(icone =>
                {
                    icone.OpenComponent<MudIcon>(0);
                    icone.AddAttribute(1, "Icon", IconeEmplacement);
                    icone.CloseComponent();
                }));
                emplacement.CloseComponent();
            }));
            builder.CloseComponent();
        }

        if (AfficherOptions)
        {
            // MudHidden hides the menu at medium size and below.
            builder.OpenComponent<MudHidden>(16);
            builder.AddAttribute(17, "Breakpoint", Breakpoint.MdAndDown);
            builder.AddAttribute(18, "ChildContent", (RenderFragment)(options => AjouterMenu(options, item)));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Ajoute le menu d'action d'un document.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="item">Le document dans la liste.</param>
    private void AjouterMenu(RenderTreeBuilder builder, ListItemModel<Fichier> item)
    {
        // Hidden file input with a fixed id. OnClickRemplacer clicks it through JavaScript to open
        // the file picker, and the chosen file lands in RemplacerDocumentPrincipal.
        builder.OpenComponent<InputFile>(0);
        builder.AddAttribute(1, "id", idInputFileDocumentPrincipal);
        builder.AddAttribute(2, "style", "display: none;");
        builder.AddAttribute(3, "OnChange", EventCallback.Factory.Create<InputFileChangeEventArgs>(this, RemplacerDocumentPrincipal));
        builder.CloseComponent();

        builder.OpenComponent<MudMenu>(4);
        builder.AddAttribute(5, "AnchorOrigin", Origin.BottomRight);
        builder.AddAttribute(6, "TransformOrigin", Origin.TopRight);
        builder.AddAttribute(7, "ActivatorContent", (RenderFragment)(activateur =>
        {
            activateur.OpenComponent<MudIconButton>(0);
            activateur.AddAttribute(1, "Icon", IconeMenu);
            activateur.AddAttribute(2, "Size", Size.Small);
            activateur.AddAttribute(3, "aria-label", "Menu document " + item.Model.Libelle);
            activateur.CloseComponent();
        }));
        builder.AddAttribute(8, "ChildContent", (RenderFragment)(menu => AjouterElementsMenu(menu, item)));
        builder.AddComponentReferenceCapture(9, reference => menuListDocuments = (MudMenu)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Ajoute les actions disponibles pour un document.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="item">Le document dans la liste.</param>
    private void AjouterElementsMenu(RenderTreeBuilder builder, ListItemModel<Fichier> item)
    {
        // Each action has a fixed region sequence from 0 to 6, so an entry hidden for one file
        // does not shift the others in the diff.
        if (MenuAfficherDisponible(item.Model))
        {
            AjouterElementMenu(builder, 0, () => Fichiers.Afficher(item.Model, HttpClient, JsRuntime, Configuration),
                Resources.MenuNouvelOnglet);
        }

        AjouterElementMenu(builder, 1, () => TelechargerFichier(item), Resources.TooltipTelechargerDocument);

        if (AfficherLienQrCode(item))
        {
            AjouterElementMenu(builder, 2, () => TelechargerDocumentPrincipalAvecQrCode(item), Resources.TooltipQRCode);
        }

        AjouterElementMenu(builder, 3, () =>
        {
            OuvrirDialogInformations(item);
            return Task.CompletedTask;
        }, Resources.ToolTipDocumentInformation);

        if (AfficherModifier(item))
        {
            AjouterElementMenu(builder, 4, () => ModifierDocument(item.Model), Resources.ToolTipDocumentModification);
        }

        if (AfficherSupprimer(item))
        {
            AjouterElementMenuDesactivable(builder, 5, Resources.MessageDisabledModifAnnexe, DisableSupprimer(),
                () => SupprimerAnnexe(item.Model), Resources.Supprimer);
        }

        if (AfficherRemplacer(item))
        {
            // The label follows the branch OnClickRemplacer takes: form editing when completed
            // forms exist, file replacement otherwise.
            AjouterElementMenuDesactivable(builder, 6, Resources.MessageDisabledModifDocPrincipal, DisableRemplacer(),
                () => OnClickRemplacer(item.Model),
                FormulairesCompletes.Any() ? Resources.EditerFormulaire : Resources.Remplacer);
        }
    }

    /// <summary>
    /// Ajoute une action au menu, déclenchée au clic comme au toucher.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="sequence">La position de l'action dans le menu.</param>
    /// <param name="action">L'action à exécuter.</param>
    /// <param name="libelle">Le libellé de l'action.</param>
    /// <param name="desactive">L'état désactivé de l'action, s'il est géré.</param>
    private void AjouterElementMenu(RenderTreeBuilder builder, int sequence, Func<Task> action, string libelle,
        bool? desactive = null)
    {
        // The region lets every entry reuse the inner sequences 0 to 4.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudMenuItem>(0);
        // The same action is bound to touch and click so it also fires on touch devices.
        builder.AddAttribute(1, "OnTouch", EventCallback.Factory.Create<TouchEventArgs>(this, action));
        builder.AddAttribute(2, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, action));
        // Disabled is set only when a value is given; otherwise the MudMenuItem default applies.
        if (desactive.HasValue)
        {
            builder.AddAttribute(3, "Disabled", desactive.Value);
        }

        builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(0, libelle)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Ajoute une action désactivable au menu, accompagnée d'une info-bulle visible lorsqu'elle est désactivée.
    /// </summary>
    /// <param name="builder">Le constructeur du rendu.</param>
    /// <param name="sequence">La position de l'action dans le menu.</param>
    /// <param name="infobulle">Le message affiché lorsque l'action est désactivée.</param>
    /// <param name="desactive">True si l'action est désactivée.</param>
    /// <param name="action">L'action à exécuter.</param>
    /// <param name="libelle">Le libellé de l'action.</param>
    private void AjouterElementMenuDesactivable(RenderTreeBuilder builder, int sequence, string infobulle,
        bool desactive, Func<Task> action, string libelle)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudTooltip>(0);
        builder.AddAttribute(1, "Text", infobulle);
        // The tooltip is hidden while the action is enabled, so its message shows only on a
        // disabled entry.
        builder.AddAttribute(2, "Class", desactive ? "tooltip-z-index-10000" : "hidden-tooltip");
        builder.AddAttribute(3, "RootClass", "tooltip-in-select");
        builder.AddAttribute(4, "ChildContent",
            (RenderFragment)(contenu => AjouterElementMenu(contenu, 0, action, libelle, desactive)));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Vérifie si le lien vers le document est visible.
    /// </summary>
    /// <param name="nomFichier">Le nom du document.</param>
    /// <returns>True si le lien est visible ou false en cas contraire.</returns>
    private bool AfficherLienQrCode(string nomFichier)
    {
        // The extension is compared lower-cased and with its dot, e.g. "Rapport.DOCX" gives
        // ".docx".
        if (!Fichiers.ExtensionsConvertiblePdf.Contains(Path.GetExtension(nomFichier).ToLower()))
        {
            return false;
        }
        
        // Parapheur.Etat must be set, because casting a null value throws. The QR-code download is
        // offered only in Traite, Envoye, Annule and Refuse.
        return new List<EtatDossier> { EtatDossier.Traite, EtatDossier.Envoye, EtatDossier.Annule, EtatDossier.Refuse }.Contains((EtatDossier)Parapheur.Etat!);
    }
    
    /// <summary>
    /// Vérifie si l'affichage est correcte pour le document.
    /// </summary>
    /// <param name="item">Le fichier.</param>
    /// <returns>True si l'affichage du document est correcte ou false en cas contraire.</returns>
    private bool AfficherLienQrCode(ListItemModel<Fichier> item)
    {
        return item.Model.EstPrincipal && AfficherLienQrCode(item.Model.Libelle);
    }
    
    /// <summary>
    /// Vérifie si le menu principal est disponible;
    /// </summary>
    /// <param name="fichier">Le document</param>
    /// <returns>True si le menu principal est disponible ou false en cas contraire.</returns>
    private bool MenuAfficherDisponible(Fichier fichier)
    {
        // A PDF uses its own Identifiant, while any other file needs an IdentifiantPdf. For
        // example, a .docx without IdentifiantPdf gets no "new tab" entry.
        return (Path.GetExtension(fichier.Libelle)?.ToLower() == ".pdf" ? fichier.Identifiant : fichier.IdentifiantPdf) != null;
    }

    /// <summary>
    /// Ouvre la modal de modifications d'un document pdf.
    /// </summary>
    /// <param name="fichier">Le fichier sélectionné.</param>
    private async Task ModifierDocument(Fichier fichier)
    {
        // The spinner stays on the entry while the dialog is open and the preview is rebuilt. The
        // parent is notified only after both.
        fichier.Chargement = true;
        await Fichiers.OuvrirDialogModification(Parapheur, fichier, false, DialogService);
        await ClientDossier.RegenererApercu(Parapheur.Identifiant);
        fichier.Chargement = false;
        await OnChange.InvokeAsync();
    }

    private async Task OnClickRemplacer(Fichier fichier)
    {
        menuListDocuments?.CloseMenuAsync();

        // Without completed forms the native file picker is opened and this method ends; the
        // upload continues in RemplacerDocumentPrincipal.
        if (!FormulairesCompletes.Any())
        {
            await JsRuntime.InvokeVoidAsync("clickOnElementById", idInputFileDocumentPrincipal);
            return;
        }

        // Only the first completed form's token is used.
        var token = FormulairesCompletes.First().TokenFormulaireUtilisateur;

        var fichierRetournes = await Fichiers.OuvrirDialogModificationFormulaire(Parapheur, fichier, token,
            DialogService);

        fichier.Chargement = true;
        await OnChargementApercu.InvokeAsync(true);
        // Only the first returned file becomes the new principal. Its content is fetched and it is
        // flagged principal before the replacement call. The preview is regenerated whether or not
        // the replacement reports success.
        if (fichierRetournes != null && fichierRetournes.Any())
        {
            var nouveauFichier = fichierRetournes.First();
            var contenu = await ClientAnnexe.ObtenirAnnexe(nouveauFichier.Identifiant);
            nouveauFichier.Contenu = contenu;
            nouveauFichier.EstPrincipal = true;

            if (!await ClientAnnexe.RemplacerDocumentPrincipal(Parapheur, nouveauFichier))
            {
                Snackbar.Add("Une erreur est survenue lors de la mise à jours des modifications.", Severity.Error);
            }

            await ClientDossier.RegenererApercu(Parapheur.Identifiant);
        }
        
        fichier.Chargement = false;
        await OnChargementApercu.InvokeAsync(false);
        await OnChange.InvokeAsync();
    }

    /// <summary>
    /// Remplace un document principal.
    /// </summary>
    /// <param name="e">Le fichier.</param>
    private async Task RemplacerDocumentPrincipal(InputFileChangeEventArgs e)
    {
        // The spinner goes on the principal entry of the full list. When there is no principal
        // file, the chosen upload is ignored.
        var fichier = ListItemFichiers.FirstOrDefault(l => l.Model.EstPrincipal);
        if (fichier == null)
        {
            return;
        }

        fichier.Model.Chargement = true;
        await Fichiers.RemplacerDocumentPrincipal(e, Parapheur, HttpClient, Snackbar);
        fichier.Model.Chargement = false;
        await OnChange.InvokeAsync();
    }
    
    /// <summary>
    /// Supprime un document annexe.
    /// </summary>
    /// <param name="fichier">Le document annexe.</param>
    private async Task SupprimerAnnexe(Fichier fichier)
    {
        // The spinner stays on the annex while deletion runs, then the parent is notified.
        fichier.Chargement = true;
        await Fichiers.SupprimerAnnexe(Parapheur, fichier.Identifiant, HttpClient, DialogService, Snackbar,
            ResourcesHelper);
        fichier.Chargement = false;
        await OnChange.InvokeAsync();
    }
    
    /// <summary>
    /// Affiche les emplacements du document.
    /// </summary>
    /// <param name="fichier">Le document.</param>
    /// <returns>Le message d'information.</returns>
    private string TooltipEmplacement(Fichier fichier)
    {
        // Fills the two placeholders of EmplacementDefini with the number of locations on the file
        // and the number of signers, e.g. 2 and 3.
        return string.Format(Resources.EmplacementDefini,
            fichier.Emplacements.Count,
            NombreSignataires);
    }

    /// <summary>
    /// Vérifie les droits de l'utilisateur sur la modification des documents.
    /// </summary>
    /// <param name="item">Le document dans la liste.</param>
    /// <returns>True si l'option de modification est disponible ou false en cas contraire.</returns>
    private bool AfficherModifier(ListItemModel<Fichier> item)
    {
        // Hidden for observers and for folders in a state listed in EtatsFinaux.
        return Module.Parapheur.Helpers.Fichiers.EstModifiableWebsocket(item.Model, Parapheur) 
               && !Module.Parapheur.Helpers.Etat.EtatsFinaux.Contains((EtatDossier)Parapheur.Etat!)
               && !EstObservateur;
    }

    /// <summary>
    /// Vérifie le droit pour l'utilisateur de supprimer un document.
    /// </summary>
    /// <param name="item">Le document dans la liste.</param>
    /// <returns>True si l'option de suppression est disponible ou false en cas contraire.</returns>
    private bool AfficherSupprimer(ListItemModel<Fichier> item)
    {
        // Only annexes can be deleted; the principal document goes through the replace action
        // instead.
        return !item.Model.EstPrincipal
               && Module.Parapheur.Helpers.Fichiers.EstModifiable(item.Model.EstPrincipal, Parapheur) 
               && !Module.Parapheur.Helpers.Etat.EtatsFinaux.Contains((EtatDossier)Parapheur.Etat!)
               && !EstObservateur;
    }

    /// <summary>
    /// Deletion and replacement stay visible but disabled once any Signature step of the circuit
    /// has Etat true.
    /// </summary>
    private bool DisableSupprimer()
    {
        return CircuitComporteDejaUneSignature(); 
    }

    private bool DisableRemplacer()
    {
        return CircuitComporteDejaUneSignature();
    }

    /// <summary>
    /// Vérifie si l'option de remplacer un document est disponible.
    /// </summary>
    /// <param name="item">Le document dans la liste.</param>
    /// <returns>True si l'option de remplacer est disponible ou false en cas contraire.</returns>
    private bool AfficherRemplacer(ListItemModel<Fichier> item)
    {
        // Replacement needs a modifiable principal file in EnCoursValidation or
        // EnCoursValidationPapier, and is never offered to observers.
        if (item.Model.EstPrincipal && Module.Parapheur.Helpers.Fichiers.EstModifiable(item.Model.EstPrincipal, Parapheur))
        {
            return ((Modeles.EtatDossier)Parapheur.Etat! == Modeles.EtatDossier.EnCoursValidation
                       || (Modeles.EtatDossier)Parapheur.Etat! == Modeles.EtatDossier.EnCoursValidationPapier)
                       && !EstObservateur;
        }

        return false;
    }

    private bool CircuitComporteDejaUneSignature()
    {
        return Parapheur.Circuits.Exists(c => c is { Type: Modeles.Circuit.TypeEtape.Signature, Etat: true });
    }

    /// <summary>
    /// Télécharge le document.
    /// </summary>
    /// <param name="item">Le document sélectionné.</param>
    private async Task TelechargerFichier(ListItemModel<Fichier> item)
    {
        await Fichiers.Telecharger(item.Model, HttpClient, JsRuntime, Configuration);
    }

    /// <summary>
    /// Ouvre le dialog pour télécharger un document pdf avec Qr code.
    /// </summary>
    /// <param name="item">Le document sélectionné.</param>
    private async Task TelechargerDocumentPrincipalAvecQrCode(ListItemModel<Fichier> item)
    {
        await Fichiers.TelechargerDocumentPrincipalAvecQrCode(Parapheur.Identifiant, item.Model, HttpClient, JsRuntime);
    }
    
    /// <summary>
    /// Affiche les informations du document sélectionné.
    /// </summary>
    /// <param name="item">Le document sélectionné.</param>
    private void OuvrirDialogInformations(ListItemModel<Fichier> item)
    {
        Fichiers.OuvrirDialogInformations(Parapheur.Identifiant, item.Model, DialogService);
    }

    /// <summary>
    /// Finds the index in the full ListItemFichiers by Identifiant. First cannot throw for entries
    /// of FichiersAAfficher, because they are taken from that list. With duplicate identifiers the
    /// first index is returned.
    /// </summary>
    private int GetIndexFichier(ListItemModel<Fichier> item)
    {
        ListItemModel<Fichier> fichier = ListItemFichiers.First(f => f.Model.Identifiant == item.Model.Identifiant);
        return ListItemFichiers.IndexOf(fichier);
    }

}
