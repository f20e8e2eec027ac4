/*
 * Specialises the shared Visualisation base for form dossiers. On init it stores two render
 * fragments, the action menu and the main buttons, in base-class slots. When the base asks for a
 * dossier load, ChargerDossier picks the current dossier from Dossiers, resolves its referent and
 * its export referent, sets Composant to the form preview, and loads its history. The action menu
 * swaps Composant between the form preview and the history view. The main buttons show a save
 * button bound to the captured Formulaire and an export action that receives that Formulaire as a
 * cascading value. The `formulaire` field is set only by the reference capture in ComposantApercu.
 */
using Microsoft.AspNetCore.Components;
using MudBlazor;
using Partage.Composants.Helpers;
using Newtonsoft.Json;
using Fluxor;
using Authentification.Store;

namespace Module.Formulaire.Composants.Visualisation;

public class Visualisation : Partage.Composants.Visualisation<Modeles.Dossier>
{
    // Composants

    private Formulaire? formulaire;

    // Variables

    private readonly string idIframe = "apercuFormulaire";

    public string? iframeFormulaireUrl;

    public List<Modeles.Fichier> DocumentsList { get; set; } = [];
    public List<Modeles.Historique> Historiques { get; set; } = [];
    /// <summary>
    /// Built by CreerReferent from the dossier's referent id and passed to the Formulaire preview.
    /// </summary>
    public Partage.Helpers.Modeles.Utilisateur? Referent;
    /// <summary>
    /// Holds the referent id read from the template's export configuration, or -1 when there is
    /// none; it is handed to the export action.
    /// </summary>
    public int IdReferentConfiguration;
    
    [Parameter] public List<Modeles.ModeleFormulaire> ModelesFormulaire { get; set; }

    // Paramètres

    [Inject] ClientApi.Visualisation ClientVisualisation {get;set;}
    [Inject] public Partage.Helpers.Avatar Avatar {get;set;}
    [Inject] Compatibilite.V4 CompatibiliteV4 {get;set;}
    [Inject] public Parapheur.ClientApi.Recherche ClientParapheurRecherche {get;set;}
    [Inject] private IState<AuthentificationState> AuthentificationState { get; set; }
    [Inject] ResourcesHelper ResourcesHelper { get; set; } = null!;

    // PROPS

    public Modeles.Fichier? DocumentPrincipal { get; set; }

    // SURCHARGE 

    protected override async Task OnInitializedAsync()
    {
        // The fragments are lambdas run at each render, so they read the current formulaire,
        // DossierCourant and Etat at render time, not at assignment.
        ComposantMenuActions = RenderMenuActions();
        ComposantBoutonsPrincipaux = RenderBoutonsPrincipaux();
        await base.OnInitializedAsync();
    }
    
    /// <summary>
    /// Reloads using the identifier of the dossier already current.
    /// </summary>
    protected override Task OnChargerDossier() => ChargerDossier(DossierCourant.Identifiant);

    // METHODES

    private Variant DeterminerFormeBouton()
    {
        if (Etat == (int)Modeles.EtatDossier.Apercu)
        {
            return Variant.Outlined;
        }
        return Variant.Filled;
    }

    public async Task ChargerDossier(int identifiantDossier)
    {
        // The identifier is stored before the range check, so even a negative id is recorded.
        IdentifiantDossier = identifiantDossier;

        // A negative id loads nothing: the spinner is cleared and the method returns before any
        // server call.
        if (identifiantDossier < 0)
        {
            Chargement = false;
            return;
        }

        try
        {
            Chargement = true;

            // When Dossiers is null or empty, DossierCourant is left as it was and only the
            // preview and history are refreshed for it.
            if (Dossiers != null && Dossiers.Any())
            {
                DossierCourant = Dossiers.FirstOrDefault(ds => ds.Identifiant == identifiantDossier)!;
                // The name lookup is only made for a positive referent id.
                if (DossierCourant.IdentifiantReferent > 0)
                {
                    Referent = await CreerReferent(DossierCourant.IdentifiantReferent);
                }
                IdReferentConfiguration = ObtenirReferentPourExport();
            }

            // Mise à jour des composants

            Composant = ComposantApercu();
            
            // Mise à jour du dialogue de visualisation

            if (DialogVisualisation != null)
            {
                // Keeps the dialog's current dossier in step with this component so its navigation
                // starts from the loaded dossier.
                DialogVisualisation.DossierCourant = DossierCourant;
            }

            // Charger historique
            Historiques = await ClientVisualisation.ChargerHistorique(DossierCourant.Identifiant);

            // Requests a render with the loaded data before the mobile-only callback runs.
            StateHasChanged();

            // Invoquer les actions en cas de changement d'état sur un mobile ou une tablette
            
            if (Partage.Helpers.Ui.EstMobileOuTablette())
            {
                await OnStateHasChanged.InvokeAsync();
            }
        }
        finally
        {
            // Runs even if loading throws, so the spinner is always removed.
            Chargement = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Combines a first and last name lookup by id with an avatar URL from the Avatar helper into a
    /// user model.
    /// </summary>
    private async Task<Partage.Helpers.Modeles.Utilisateur> CreerReferent(int idReferent)
    {
        var prenomNom = await ClientParapheurRecherche.ObtenirPrenomNomUtilisateur(idReferent);
        return new Partage.Helpers.Modeles.Utilisateur
        {
            Identifiant = idReferent,
            Nom = prenomNom.Nom,
            Prenom = prenomNom.Prenom,
            Avatar = Avatar.ObtenirUrl(idReferent, true),
        };
    }

    /// <summary>
    /// Runs when a menu action finishes. It clears every selection, then asks the dialog to move to
    /// the next dossier. If the dialog moved, the new current dossier is appended to Dossiers;
    /// otherwise, or when the list is empty, the dialog closes. Without a dialog it does nothing.
    /// </summary>
    private async Task ActionTermine()
    {
        if (DialogVisualisation == null) return;

        Dossiers.ForEach((Modeles.Dossier d) =>
        {
            d.Selectionne = false;
        });

        if (Dossiers.Any())
        {
            bool visualisationPrecedenteOuSuivante = await DialogVisualisation.Suivant();
            if (visualisationPrecedenteOuSuivante)
            {
                Dossiers.Add(DialogVisualisation.DossierCourant);
            }
            else
            {
                MudDialog?.Close();
            }
        }
        else
        {
            MudDialog?.Close();
        }
    }
    
    /// <summary>
    /// Gives the export action a one-element list holding the Dossiers entry whose identifier
    /// matches the current dossier, or an empty list when there is no current dossier.
    /// </summary>
    public List<Module.Formulaire.Modeles.Dossier> DossiersSelectionnes
    {
        get
        {
            return DossierCourant != null ? new List<Module.Formulaire.Modeles.Dossier>
            {
                Dossiers.First(d => d.Identifiant == DossierCourant.Identifiant),
            } : [];
        }
    }

    /// <summary>
    /// Looks up the template whose id equals the dossier's form id and reads its export
    /// configuration JSON. It returns -1 when the template or configuration is missing or the
    /// referent is not positive; for example Referent 0 gives -1 and Referent 42 gives 42.
    /// </summary>
    private int ObtenirReferentPourExport()
    {
        var modeleFormulaire = ModelesFormulaire
            .FirstOrDefault(m => m.Identifiant == DossierCourant.IdentifiantFormulaire)?.TypeExportConfiguration;

        if (modeleFormulaire == null) return -1;

        var typeExport = JsonConvert
            .DeserializeObject<Modeles.ExportVersParapheurConfiguration>(modeleFormulaire)!;
        
        if (typeExport.Referent <= 0) return -1;
        return typeExport.Referent;
    }

    // RENDER

    private RenderFragment ComposantApercu() => builder =>
    {
        builder.OpenComponent<Formulaire>(0);
        builder.AddAttribute(1, "DossierCourant", DossierCourant);
        // These callbacks write the label and chosen form id back into DossierCourant, which is
        // what the save button's Disabled test reads.
        builder.AddAttribute(2, "OnLibelleChanged", EventCallback.Factory.Create<string>(this, (string libelle) => DossierCourant.Libelle = libelle));
        builder.AddAttribute(3, "OnIdentifiantFormulaireChanged", EventCallback.Factory.Create<int>(this, (int id) => DossierCourant.IdentifiantFormulaire = id));
        builder.AddAttribute(4, "IdIframe", idIframe);
        builder.AddAttribute(5, "MudDialog", MudDialog);
        builder.AddAttribute(6, "Etat", Etat);
        builder.AddAttribute(7, "Referent", Referent);
        builder.AddAttribute(8, "ModelesFormulaire", ModelesFormulaire);
        // This capture is the only place `formulaire` is assigned; the save button and the export
        // cascade depend on it.
        builder.AddComponentReferenceCapture(9, reference => formulaire = (Formulaire)reference);
        builder.CloseComponent();
    };

    private RenderFragment ComposantHistorique() => builder =>
    {
        builder.OpenComponent<Historique>(10);
        builder.AddAttribute(11, "Historiques", Historiques);
        builder.CloseComponent();
    };

    private RenderFragment RenderMenuActions() => builder =>
    {
        builder.OpenComponent<MudItem>(12);
        builder.AddAttribute(13, "xs", 12);
        builder.AddAttribute(14, "Class", "d-flex");
        builder.AddAttribute(15, "Style", "justify-content: center;");
        builder.AddAttribute(16, "ChildContent", new RenderFragment(contenuBuilder =>
        {
            contenuBuilder.OpenComponent<MenuActions>(17);
            contenuBuilder.AddAttribute(18, "Etat", (Modeles.EtatDossier)Etat);
            contenuBuilder.AddAttribute(19, "Dossier", DossierCourant);
            contenuBuilder.AddAttribute(20, "DialogVisualisation", DialogVisualisation);
            contenuBuilder.AddAttribute(21, "IdIframe", idIframe);
            contenuBuilder.AddAttribute(22, "SelectedIdModele", formulaire?.SelectedIdModele.ToString());
            // Both callbacks only replace Composant; the component's re-render after the event
            // shows the new content.
            contenuBuilder.AddAttribute(23, "OnClickFormulaire", EventCallback.Factory.Create(this, () => Composant = ComposantApercu()));
            contenuBuilder.AddAttribute(24, "OnClickHistorique", EventCallback.Factory.Create(this, () => Composant = ComposantHistorique()));
            contenuBuilder.AddAttribute(25, "DansMenuHistorique", Composant == ComposantHistorique() ? true : false);
            contenuBuilder.AddAttribute(26, "OnActionTermine", EventCallback.Factory.Create(this, ActionTermine));
            contenuBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };

    private RenderFragment RenderBoutonsPrincipaux() => builder =>
    {
        // The save button needs both the captured Formulaire, whose Enregistrer it calls, and the
        // Apercu state.
        if (formulaire != null && Etat == (int)Modeles.EtatDossier.Apercu)
        {
            builder.OpenComponent<Partage.Composants.IconBouton>(27);
            builder.AddAttribute(28, "Id", "icon-bouton-visualisation-enregistrer");
            // The button is disabled if any of three conditions holds: the dossier is already
            // exported, the label is empty, or no form is chosen. For example,
            // IdentifiantFormulaire 0 disables it even with a label.
            builder.AddAttribute(29, "Disabled", DossierCourant.EstExporte || string.IsNullOrEmpty(DossierCourant.Libelle) || DossierCourant.IdentifiantFormulaire <= 0);
            builder.AddAttribute(30, "Color", Color.Primary);
            builder.AddAttribute(31, "Variant", Variant.Filled);
            builder.AddAttribute(32, "Libelle", Partage.Composants.PartageResources.Enregistrer);
            builder.AddAttribute(33, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
            builder.AddAttribute(34, "OnClick", EventCallback.Factory.Create(this, formulaire.Enregistrer));
            builder.CloseComponent();
        }
        
        builder.OpenComponent<CascadingValue<Formulaire>>(35);
        builder.AddAttribute(36, "Value", formulaire);
        // IsFixed means descendants are not notified if the cascaded value later changes. They
        // keep the instance seen when the cascade was first rendered, which is null if the capture
        // had not happened yet.
        builder.AddAttribute(37, "IsFixed", true);
        builder.AddAttribute(38, "ChildContent", new RenderFragment(contenuBuilder =>
        {
            contenuBuilder.OpenComponent<Actions.Exporter>(39);
            contenuBuilder.AddAttribute(40, "BoutonId", "icon-bouton-visualisation-exporter");
            // Evaluated at render time, so the export targets follow the current dossier.
            contenuBuilder.AddAttribute(41, "Dossiers", DossiersSelectionnes);
            contenuBuilder.AddAttribute(42, "AnchorOrigin", Origin.TopLeft);
            contenuBuilder.AddAttribute(43, "FormeBouton", DeterminerFormeBouton());
            contenuBuilder.AddAttribute(44, "TransformOrigin", Origin.BottomLeft);
            contenuBuilder.AddAttribute(45, "IdReferentConfiguration", IdReferentConfiguration);
            contenuBuilder.AddAttribute(46, "IdIframe", idIframe);
            contenuBuilder.AddAttribute(47, "EstDialogVisualisation", true);
            contenuBuilder.AddAttribute(48, "DossierCourant", DossierCourant);
            contenuBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    };
}
