/*
 * Renders the toolbar above a list of form models and carries out its actions against the cascaded
 * page. The handlers read the selection, the natures and the associations from Page. Copy, export
 * and delete first ask for confirmation through DemanderValidation. Each call to the
 * ClientApi.ModeleFormulaire client is reported in a snackbar, and after create, import, copy or
 * delete the page reloads its list. The search box writes typed text back into Page, and the
 * page's disabled flag gates the buttons that act on a selection.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Formulaire.Composants.Dialogs;
using Module.Formulaire.GestionModeles;
using Module.Formulaire.Modeles;
using Partage.Composants;
using Partage.Composants.BarreOutils;
using Partage.Composants.Helpers;
using Partage.Helpers;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Formulaire.Composants.Commun;

public class BarreOutilsGestionModeles : ComponentBase
{
    /// <summary>
    /// Page must be provided by an ancestor as a cascading value. Every handler and BuildRenderTree
    /// dereference it without a null check. Its natures, associations, selection, search text and
    /// disabled flag are the state this toolbar shares with the page.
    /// </summary>
    [CascadingParameter]
    public PageListeModeles Page { get; set; }
    /// <summary>
    /// The API client performs every server call. ISnackbar reports each outcome, and
    /// IDialogService hosts the creation, import and confirmation dialogs.
    /// </summary>
    [Inject] private ClientApi.ModeleFormulaire ClientModeleFormulaire { get; set; }
    [Inject] private ISnackbar Snackbar { get; set; }
    [Inject] private ResourcesHelper ResourcesHelper { get; set; }
    [Inject] public IDialogService DialogService { get; set; }

    /// <summary>
    /// Called by the search box once its debounce delay has elapsed. The text is stored in
    /// Page.Recherche before searching, so the value handed back to the search box on the next
    /// render matches what the page filtered on.
    /// </summary>
    private async Task OnDebounceIntervalElapsed(string recherche)
    {
        Page.Recherche = recherche;
        await Page.Rechercher(recherche);
    }

    /// <summary>
    /// Ouvre une fenêtre modale de création du modèle de formulaire.
    /// </summary>
    private async Task OpenCreer()
    {
        // BackdropClick = false stops a click outside the dialog from closing it, so the dialog
        // ends only through its own cancel or result.
        DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.Medium, BackdropClick = false };
        DialogParameters parameters = new();
        parameters.Add("Natures", Page.Natures);
        parameters.Add("Associations", Page.Associations);
        // A fresh empty model is handed to the dialog to fill. Natures and Associations come from
        // the page, so the dialog offers the same choices as the list.
        parameters.Add("ModeleFormulaire", new ModeleFormulaire());
        var dialog = await DialogService.Show<DialogModeleFormulaire>(string.Empty, parameters, dialogOptions).Result;
        if (dialog.Canceled) return;
        // The list reloads only when the dialog returns a ModeleFormulaire as its data; any other
        // non-cancelled result leaves the list untouched.
        if (dialog.Data is ModeleFormulaire modele)
        {
            await Page.Recharger();
        }
    }

    /// <summary>
    /// Ouvre une fenêtre modale d'import du modèle de formulaire.
    /// </summary>
    private async Task OnClickImporter()
    {
        // -1 is sent as the default nature when the page has no natures; otherwise the first
        // nature's Id is the default.
        int id = -1;
        if (Page.Natures.Any())
        {
            id = Page.Natures.First().Id;
        }
        DialogOptions dialogOptions = new() { MaxWidth = MaxWidth.ExtraExtraLarge, BackdropClick = false };
        DialogParameters parameters = new();
        parameters.Add("IdNatureDefault", id);
        var dialog = await DialogService.Show<DialogImporterModele>("Importer un modèle", parameters, dialogOptions).Result;
        if (dialog.Canceled) return;
        // Any close that is not cancelled reloads the list, whatever data the dialog returns.
        await Page.Recharger();
    }

    /// <summary>
    /// Copie le(s) modèle(s) de formulaire selectionné(s).
    /// </summary>
    private async Task OnClickCopier()
    {
        //Récupération des identifiants des modèles de formulaire select.
        if (Page.ModelesFormulaireSelectionne == null || Page.ModelesFormulaireSelectionne.Count <= 0)
        {
            // Copy, export and delete each stop here when the selection is null or empty, before
            // any confirmation dialog opens.
            Snackbar.Add("Impossible d'effectuer la copie, aucun modèle de formulaire est selectionné.", Severity.Error);
            return;
        }
        // The ids keep the selection's enumeration order, which the pairing loop further down
        // relies on.
        var idsFormulaire = Page.ModelesFormulaireSelectionne.Select(modeleFormulaire => modeleFormulaire.Identifiant).ToList();
        //Construction du titre de la question pour demander validation avant la copie des modèles.
        var question = idsFormulaire.Count > 1 ? string.Format(Resources.CopierModelesQuestion, idsFormulaire.Count) : Resources.CopierModeleQuestion;
        //Demande validation avant la copie du (des) modèle(s).
        if (!await DemanderValidation("Copie de modèles", ResourcesHelper.AdapterEtesVousSur(question)))
        {
            return;
        }
        //Requête serveur
        List<int> idsModeleCree = await ClientModeleFormulaire.CopierModele(idsFormulaire);
        //Envoi d'un message si un (des) modèle(s) n'a pas pu etre dupliqué(s)
        if (idsModeleCree == null || idsModeleCree.Count <= 0)
        {
            // A null or empty result means no copy is reported, so no save, selection reset or
            // reload is attempted.
            Snackbar.Add("Une erreur est survenu lors de la copie.", Severity.Error);
            return;
        }
        //Affichage d'un snackbar succès
        if (idsModeleCree.Count > 1)
        {
            // Singular or plural is chosen from the number of ids the server returned, not from
            // the number of models selected.
            Snackbar.Add("Copie des modèles de formulaire effectué.", Severity.Success);
        }
        else
        {
            Snackbar.Add("Copie du modèle de formulaire effectué.", Severity.Success);
        }
        // The i-th returned id is paired with the i-th selected model, so the server's ids are
        // taken to follow selection order. With models A and B selected and ids [57, 58] returned,
        // 57 is saved with A's first nature id and 58 with B's. First requires each selected model
        // to have at least one nature id.
        for (var i = 0; i < idsModeleCree.Count; i++)
        {
            var idModele = idsModeleCree[i];
            //Recupération la première association du modèle (il ne devrait y en avoir que une)
            var idAssociation = Page.ModelesFormulaireSelectionne.ElementAt(i).IdsNature.First();
            //Effectue une sauvegarde rapide pour rafraichir la liste.
            var saveReussi = await ClientModeleFormulaire.ApiSave(idModele, idAssociation);
            // A failed save only raises a warning and the loop moves on to the next copy; the
            // selection reset and reload below still run.
            if (!saveReussi)
            {
                Snackbar.Add("Un problème est survenu lors de la sauvegarde de la copie, le rafréchissement devra s'éffectuer à la main.", Severity.Warning);
            }
        }
        //Reinitiaslisation bouton selection
        await Page.ReinitialisationBoutonSelection();
        //Rafraichissement de la liste des modèles de formulaire.
        await Page.Recharger();
    }

    /// <summary>
    /// Exporte le(s) modèle(s) de formulaire seléctionné(s).
    /// </summary>
    private async Task OnClickExporter()
    {
        //Récupération des identifiants des modèles de formulaire select.
        if (Page.ModelesFormulaireSelectionne == null || Page.ModelesFormulaireSelectionne.Count <= 0)
        {
            Snackbar.Add("Impossible d'effectuer l'export, aucun modèle de formulaire est selectionné.", Severity.Error);
            return;
        }
        var idsFormulaire = Page.ModelesFormulaireSelectionne.Select(modeleFormulaire => modeleFormulaire.Identifiant).ToList();
        //Construction du titre de la question pour demander validation avant l'export des modèles.
        var question = idsFormulaire.Count > 1 ? string.Format(Resources.ExportModelesQuestion, idsFormulaire.Count) : Resources.ExportModeleQuestion;
        //Demande validation avant export du (des) modèle(s).
        if (!await DemanderValidation("Export de modèles", ResourcesHelper.AdapterEtesVousSur(question)))
        {
            return;
        }
        //Export des modèles un par un.
        foreach (var modeleFormulaire in Page.ModelesFormulaireSelectionne)
        {
            // Each model is exported in its own call, and a failure only adds an error snackbar
            // for that model before the loop continues. Unlike copy and delete, export is not
            // followed by a selection reset or a reload.
            var exportReussi = await ClientModeleFormulaire.ExporterModele(modeleFormulaire.Identifiant);
            if (!exportReussi)
            {
                Snackbar.Add("Impossible d'exporter le modele de formulaire " + modeleFormulaire.Libelle, Severity.Error);
            }
            else
            {
                Snackbar.Add("Export du modele : " + modeleFormulaire.Libelle + " réussi.", Severity.Success);
            }
        }
    }

    /// <summary>
    /// Supprime le(s) modèle(s) de formulaire seléctionné(s).
    /// </summary>
    private async Task OnClickSupprimer()
    {
        //Récupération des identifiants des modèles de formulaire select.
        if (Page.ModelesFormulaireSelectionne == null || Page.ModelesFormulaireSelectionne.Count <= 0)
        {
            Snackbar.Add("Impossible d'effectuer la suppression, aucun modèle de formulaire est selectionné.", Severity.Error);
            return;
        }
        // With three models selected, the plural question resource is formatted with 3; with one
        // model, the singular resource is used as is.
        var idsFormulaire = Page.ModelesFormulaireSelectionne.Select(modeleFormulaire => modeleFormulaire.Identifiant).ToList();
        //Construction du titre de la question pour demander validation avant la suppression des modèles.
        var question = idsFormulaire.Count > 1 ? string.Format(Resources.SupprimerModelesQuestion, idsFormulaire.Count) : Resources.SupprimerModeleQuestion;
        //Demande validation avant suppression du (des) modèle(s).
        if (!await DemanderValidation("Suppression de modèles", ResourcesHelper.AdapterEtesVousSur(question)))
        {
            return;
        }
        //Suppression des modèles un par un.
        foreach (var modeleFormulaire in Page.ModelesFormulaireSelectionne)
        {
            //Requête serveur
            var (suppressionReussi, message) = await ClientModeleFormulaire.SupprimerModele(modeleFormulaire.Identifiant);
            //Envoi d'un message succès ou échec
            if (suppressionReussi)
            {
                Snackbar.Add("Suppression du modèle " + modeleFormulaire.Libelle + " avec succès.", Severity.Success);
            }
            else
            {
                // Every period is stripped from the server message before the label is appended.
                // For example, "Suppression impossible." becomes "Suppression impossible : Modele
                // A.".
                Snackbar.Add(message.Replace(".", "") + " : " + modeleFormulaire.Libelle + ".", Severity.Error);
            }
        }
        //Reinitiaslisation bouton selection
        await Page.ReinitialisationBoutonSelection();
        //Rafraichissement
        await Page.Recharger();
    }

    /// <summary>
    /// Shows ConfirmationDialog with the question as its ContentText and titre as the dialog title.
    /// It returns true for any close that is not cancelled, so callers go on only after
    /// confirmation.
    /// </summary>
    public async Task<bool> DemanderValidation(string titre, string question)
    {
        //Demande validation avant le lancement des métiers
        DialogParameters parameters = new();
        parameters.Add("ContentText", question);
        var dialog = await DialogService.Show<ConfirmationDialog>(titre, parameters).Result;
        return !dialog.Canceled;
    }

    /// <summary>
    /// Called once per button on every render, so each button's icon-only mode follows the value at
    /// the moment the toolbar last rendered.
    /// </summary>
    private bool IsIcon()
    {
        return Ui.IsSmallerThanMd();
    }

    /// <summary>
    /// The integers passed to Open and Add are Blazor sequence numbers. They must stay fixed and
    /// increase in source order so the renderer can match frames between renders, so a new
    /// parameter needs a new number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Class", "flex-grow-0");
        // The grid and item contents are passed as RenderFragment lambdas. Their builders, grille
        // and barre, write the item and then the five buttons and the search box in display order.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(grille =>
        {
            grille.OpenComponent<MudItem>(3);
            grille.AddComponentParameter(4, "xs", 12);
            grille.AddComponentParameter(5, "Class", "d-flex mb-3 barre-outils");
            grille.AddAttribute(6, "ChildContent", (RenderFragment)(barre =>
            {
                //Bouton de création
                barre.OpenComponent<IconBouton>(7);
                barre.AddComponentParameter(8, "Variant", Variant.Filled);
                barre.AddComponentParameter(9, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 13h-6v6h-2v-6H5v-2h6V5h2v6h6v2z\"/>");
                barre.AddComponentParameter(10, "Libelle", "Créer");
                barre.AddComponentParameter(11, "class", "bouton-action");
                barre.AddComponentParameter(12, "Type", IconBouton.TypeBouton.Principal);
                // Creating the callback with this as receiver makes the component re-render once
                // the handler's task completes, so values such as Page.DesactiverBoutonsActions
                // are read again afterwards.
                barre.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, OpenCreer));
                barre.AddComponentParameter(14, "IsIcon", IsIcon());
                barre.CloseComponent();

                //Bouton de copie
                barre.OpenComponent<IconBouton>(15);
                barre.AddComponentParameter(16, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z\"/>");
                barre.AddComponentParameter(17, "Libelle", PartageResources.Copier);
                barre.AddComponentParameter(18, "Type", IconBouton.TypeBouton.Secondaire);
                barre.AddComponentParameter(19, "OnClick", EventCallback.Factory.Create(this, OnClickCopier));
                // Copy, delete and export follow the page's disabled flag, while create and import
                // pass no Disabled value and stay available with no selection.
                barre.AddComponentParameter(20, "Disabled", Page.DesactiverBoutonsActions);
                barre.AddComponentParameter(21, "IsIcon", IsIcon());
                barre.CloseComponent();

                //Bouton de suppression
                barre.OpenComponent<IconBouton>(22);
                barre.AddComponentParameter(23, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>");
                barre.AddComponentParameter(24, "Libelle", PartageResources.Supprimer);
                barre.AddComponentParameter(25, "Type", IconBouton.TypeBouton.Secondaire);
                barre.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, OnClickSupprimer));
                barre.AddComponentParameter(27, "Disabled", Page.DesactiverBoutonsActions);
                barre.AddComponentParameter(28, "IsIcon", IsIcon());
                barre.CloseComponent();

                //Bouton d'import
                barre.OpenComponent<IconBouton>(29);
                barre.AddComponentParameter(30, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z\"/>");
                barre.AddComponentParameter(31, "Libelle", PartageResources.Importer);
                barre.AddComponentParameter(32, "Type", IconBouton.TypeBouton.Secondaire);
                barre.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, OnClickImporter));
                barre.AddComponentParameter(34, "IsIcon", IsIcon());
                barre.CloseComponent();

                //Bouton d'export
                barre.OpenComponent<IconBouton>(35);
                barre.AddComponentParameter(36, "Icon", "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z\"/>");
                barre.AddComponentParameter(37, "Libelle", PartageResources.Exporter);
                barre.AddComponentParameter(38, "Type", IconBouton.TypeBouton.Secondaire);
                barre.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, OnClickExporter));
                barre.AddComponentParameter(40, "Disabled", Page.DesactiverBoutonsActions);
                barre.AddComponentParameter(41, "IsIcon", IsIcon());
                barre.CloseComponent();

                //Zone de recherche
                barre.OpenComponent<BarreOutilsRecherche>(42);
                // The page's current search text is passed on every render, so the box keeps
                // showing the text last searched.
                barre.AddComponentParameter(43, "Recherche", Page.Recherche);
                barre.AddComponentParameter(44, "OnDebounceIntervalElapsed", EventCallback.Factory.Create<string>(this, OnDebounceIntervalElapsed));
                barre.CloseComponent();
            }));
            grille.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
