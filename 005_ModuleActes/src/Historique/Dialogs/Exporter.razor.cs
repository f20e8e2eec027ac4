/*
 * Dialog component that lets the user pick which fields to export for the ids in
 * IdsDossiersSelectionnes, posts that choice to the server and passes the returned bytes to a
 * browser-side download function. Each checkbox in the render tree writes back into a bool
 * property whose DescriptionAttribute text is the option key. On validation, ObtenirOptions reads
 * those properties by reflection, and Valider sends the resulting list with the ids as JSON. The
 * dialog closes with Ok(true) only after the download call completes, and with Ok(false) on an
 * HTTP error status or any exception. The title's close button and the cancel button call Cancel
 * instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Blazored.SessionStorage;
using MudBlazor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Text;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Historique.Dialogs
{
    public class Exporter : ComponentBase
    {
        [Inject] private HttpClient? HttpClient { get; set; }
        [Inject] private IJSRuntime? JsRuntime { get; set; }
        [Inject] private ISessionStorageService? SessionStorage { get; set; }
        [Inject] private ISnackbar? Snackbar { get; set; }
        [CascadingParameter] private MudDialogInstance? MudDialog { get; set; }
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = null!;

        /// <summary>
        /// Sent as the ids array of the request body; an empty list is still posted.
        /// </summary>
        [Parameter] public List<int> IdsDossiersSelectionnes { get; set; } = new();

        /// <summary>
        /// Each bool carrying a DescriptionAttribute is an export option. The description string,
        /// not the property name, is what reaches the server, so renaming a property leaves the
        /// request unchanged but editing a description changes it.
        /// </summary>
        [Description("classification")] public bool Classification { get; set; }
        [Description("dateCreation")] public bool DateCreation { get; set; }
        [Description("dateDecision")] public bool DateDecision { get; set; }
        [Description("dateReceptionAR")] public bool DateReceptionAr { get; set; }
        [Description("etat")] public bool Etat { get; set; }
        [Description("historiqueActions")] public bool HistoriqueActions { get; set; }
        [Description("nature")] public bool NatureActes { get; set; }
        [Description("nomPiecesJointes")] public bool NomPj { get; set; }
        [Description("numero")] public bool NumeroActes { get; set; }
        [Description("numeroAR")] public bool NumeroAr { get; set; }
        [Description("objet")] public bool Objet { get; set; }
        [Description("redacteur")] public bool Redacteur { get; set; }
        /// <summary>
        /// Starts checked, so by default the request carries only "tous", whatever the other boxes
        /// hold.
        /// </summary>
        [Description("tous")] public bool Tous { get; set; } = true;

        private void Cancel() => MudDialog!.Cancel();

        private List<string> ObtenirOptions()
        {
            // Reflection keeps public properties that have exactly one DescriptionAttribute, are
            // of type bool and are currently true, and returns their description text. A new
            // option therefore needs only such a property and a checkbox. The injected services
            // are private and are not enumerated.
            var options = GetType().GetProperties()
                .Select(p => new { p, attribut = p.GetCustomAttributes(typeof(DescriptionAttribute), true) })
                .Select(a => new { p = a, valeur = a.p.GetValue(this) })
                .Where(a => a.p.attribut.Length == 1)
                .Where(a => a.valeur != null)
                .Where(a => a.p.p.PropertyType == typeof(bool))
                .Where(a => (bool)a.valeur!)
                .Select(a => new { p = a.p.p, attribut = a.p.attribut.First() as DescriptionAttribute })
                .Select(attr => attr.attribut!.Description)
                .ToList();
            // "tous" overrides the rest. With Tous, Etat and Objet checked the result is ["tous"].
            // With only Etat and Objet checked it is ["etat", "objet"] in reflection order. With
            // nothing checked the list is empty.
            return !options.Contains("tous") ? options : ["tous"];
        }

        private async void Valider()
        {
            try
            {
                // The body looks like {"ids":[12,15],"options":["tous"]}.
                StringContent content = new StringContent(
                    JsonConvert.SerializeObject(new { ids = IdsDossiersSelectionnes, options = ObtenirOptions() }),
                    Encoding.UTF8,
                    "application/json");
                HttpResponseMessage reponse =
                    await HttpClient!.PostAsync("ControleLegalite/ExporterActe", content);
                if (!reponse.IsSuccessStatusCode)
                {
                    // An error status ends as a normal Ok(false) result rather than a
                    // cancellation, so the caller tells failure from success by the bool.
                    MudDialog!.Close(DialogResult.Ok(false));
                    return;
                }
                var contenuExport = await reponse.Content.ReadAsByteArrayAsync();
                // The response bytes go unchanged to the JavaScript function telechargerFichier,
                // with a fixed file name and a generic binary MIME type.
                await JsRuntime!.InvokeVoidAsync("telechargerFichier", "Export.txt", "application/octet-stream",
                    contenuExport);
                MudDialog!.Close(DialogResult.Ok(true));
            }
            catch (Exception)
            {
                // Any exception from serialization, the HTTP call, reading the body or the JS call
                // gives the same Ok(false) as an error status.
                MudDialog!.Close(DialogResult.Ok(false));
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Each dialog region (title, content, actions) is a RenderFragment attribute of
            // MudDialog, built with fixed literal sequence numbers.
            builder.OpenComponent<MudBlazor.MudDialog>(0);
            builder.AddAttribute(1, "TitleContent", (RenderFragment)(titre =>
            {
                titre.OpenComponent<CustomDialogTitle>(2);
                titre.AddComponentParameter(3, "MudDialog", MudDialog);
                titre.AddComponentParameter(4, "OnClickCloseButton", EventCallback.Factory.Create(this, Cancel));
                titre.CloseComponent();
            }));
            builder.AddAttribute(5, "DialogContent", (RenderFragment)(contenu =>
            {
                // The Tous box sits above the separator and the grid; the other twelve options go
                // inside the MudGrid.
                AjouterCaseACocher(contenu, Resources.ExportTous, Tous, valeur => Tous = valeur);
                contenu.AddMarkupContent(6, "<hr>");
                contenu.OpenComponent<MudGrid>(7);
                contenu.AddAttribute(8, "ChildContent", (RenderFragment)(grille =>
                {
                    AjouterCaseACocher(grille, Resources.NumeroActes, NumeroActes, valeur => NumeroActes = valeur);
                    AjouterCaseACocher(grille, Resources.Etat, Etat, valeur => Etat = valeur);
                    AjouterCaseACocher(grille, Resources.DateDecision, DateDecision, valeur => DateDecision = valeur);
                    AjouterCaseACocher(grille, Resources.DateCreation, DateCreation, valeur => DateCreation = valeur);
                    AjouterCaseACocher(grille, Resources.NatureActes, NatureActes, valeur => NatureActes = valeur);
                    AjouterCaseACocher(grille, Resources.Objet, Objet, valeur => Objet = valeur);
                    AjouterCaseACocher(grille, Resources.Classification, Classification, valeur => Classification = valeur);
                    AjouterCaseACocher(grille, Resources.Redacteur, Redacteur, valeur => Redacteur = valeur);
                    AjouterCaseACocher(grille, Resources.DateReceptionAR, DateReceptionAr, valeur => DateReceptionAr = valeur);
                    AjouterCaseACocher(grille, Resources.NumeroAR, NumeroAr, valeur => NumeroAr = valeur);
                    AjouterCaseACocher(grille, Resources.NomPJ, NomPj, valeur => NomPj = valeur);
                    AjouterCaseACocher(grille, Resources.HistoriqueActions, HistoriqueActions, valeur => HistoriqueActions = valeur);
                }));
                contenu.CloseComponent();
            }));
            builder.AddAttribute(9, "DialogActions", (RenderFragment)(actions =>
            {
                // Both buttons are IconBouton instances that differ in label, type, icon and
                // handler; only the validate button sets Color and Variant.
                actions.OpenComponent<IconBouton>(10);
                actions.AddComponentParameter(11, "Libelle", PartageResources.Valider);
                actions.AddComponentParameter(12, "Type", IconBouton.TypeBouton.Valider);
                actions.AddComponentParameter(13, "Color", Color.Primary);
                actions.AddComponentParameter(14, "Variant", Variant.Filled);
                actions.AddComponentParameter(15, "Icon", Icons.Material.Filled.Check);
                actions.AddComponentParameter(16, "OnClick", EventCallback.Factory.Create(this, Valider));
                actions.CloseComponent();
                actions.OpenComponent<IconBouton>(17);
                actions.AddComponentParameter(18, "Libelle", PartageResources.Annuler);
                actions.AddComponentParameter(19, "Type", IconBouton.TypeBouton.Annuler);
                actions.AddComponentParameter(20, "Icon", Icons.Material.Filled.Close);
                actions.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, Cancel));
                actions.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void AjouterCaseACocher(RenderTreeBuilder builder, string libelle, bool valeur, Action<bool> affecter)
        {
            // Each checkbox gets its own grid item, full width on small screens and half width
            // from the sm breakpoint, so the options form two columns.
            builder.OpenComponent<MudItem>(100);
            builder.AddComponentParameter(101, "xs", 12);
            builder.AddComponentParameter(102, "sm", 6);
            builder.AddAttribute(103, "ChildContent", (RenderFragment)(element =>
            {
                element.OpenComponent<MudCheckBox<bool>>(104);
                element.AddComponentParameter(105, "Label", libelle);
                // Value is the property value captured when this fragment renders. ValueChanged
                // runs affecter to store the new value, and because the callback's receiver is
                // this component it re-renders afterwards, so the box then shows the updated
                // property.
                element.AddComponentParameter(106, "Value", valeur);
                element.AddComponentParameter(107, "ValueChanged", EventCallback.Factory.Create<bool>(this, affecter));
                element.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
