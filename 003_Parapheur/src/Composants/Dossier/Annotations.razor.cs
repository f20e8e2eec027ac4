/*
 * Code-behind for a Blazor component that shows a parapheur's annotations and lets the user add,
 * edit or delete them. Adding and editing open a DialogAnnotations dialog with the parapheur and
 * circuit actors. While the parapheur's Etat is one of the temporary states, annotations stay in
 * memory only; otherwise they are sent through MessageAnnotation. Deletion always goes to the
 * server first and changes the local list only on success. OnChange is raised after a successful
 * delete or server-saved addition, but not after an edit.
 */
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Module.Parapheur.Composants.Dossier
{
    public partial class Annotations : ComponentBase
    {
        [Parameter]
        public List<Modeles.Circuit> ActeursCircuit { get; set; }

        [Parameter]
        public bool IsModeAssistant { get; set; }

        [Parameter]
        public bool EstObservateur { get; set; }

        [Parameter]
        public EventCallback OnChange { get; set; }

        [Parameter]
        public Module.Parapheur.Modeles.Parapheur Parapheur { get; set; }

        [Inject]
        Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }

        [Inject]
        private IDialogService DialogService { get; set; }

        [Inject]
        private HttpClient HttpClient { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        public MessageAnnotation ClientMessageAnnotation { get; set; }

        /// <summary>
        /// Etat values in which annotations are held only in the local list instead of being saved
        /// at once; both dialog handlers test against it.
        /// </summary>
        private readonly List<int> etatsTemporaires = [0, 15, 97, 98];

        /// <summary>
        /// Supprime une annotation
        /// </summary>
        public async Task Supprimer(Module.Parapheur.Modeles.Annotation annotation)
        {
            // Stamps the annotation with the current local time, to the millisecond, before the
            // delete request is sent.
            annotation.Date = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff");
            // On failure only an error is shown; the local list and the parent stay unchanged.
            if (!await ClientMessageAnnotation.Supprimer(this.Parapheur.Identifiant, annotation))
            {
                Snackbar.Add(Resources.ParapheurAnnotationMessageErreurSuppr, Severity.Error);
                return;
            }
            Snackbar.Add(Resources.ParapheurAnnotationMessageConfirmSuppr, Severity.Success);
            // Removal matches through the list's equality check, so the same instance from
            // Parapheur.Annotations is expected.
            this.Parapheur.Annotations.Remove(annotation);
            await OnChange.InvokeAsync();
            StateHasChanged();
        }

        public Task SupprimerUneAnnotation(Module.Parapheur.Modeles.Annotation annotation)
        {
            return Supprimer(annotation);
        }

        /// <summary>
        /// Skips the base call while no parapheur has been supplied.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (this.Parapheur == null) { return; }
            await base.OnParametersSetAsync();
        }

        private static string ObtenirDate(Module.Parapheur.Modeles.Annotation annotation)
        {
            // A non-positive identifier means the annotation has no server identifier yet, so its
            // stored Date is reparsed and shown as dd/MM/yyyy HH:mm. Saved annotations show Date
            // exactly as stored.
            return annotation.Identifiant <= 0 ? Convert.ToDateTime(annotation.Date).ToString("dd/MM/yyyy HH:mm") : annotation.Date;
        }

        private bool AfficherBoutons()
        {
            // Action buttons appear only for these Etat values, and never for an observer.
            return (new[] { 13, 12, 15, 98, 97, 0 }.Contains(this.Parapheur.Etat)) && !EstObservateur;
        }

        private string DisplayTableau()
        {
            // In assistant mode an empty list hides the table with CSS display none.
            var display = (IsModeAssistant && !this.Parapheur.Annotations.Any()) ? "none" : "block";
            return display;
        }

        private async Task EditerAnnotation(Module.Parapheur.Modeles.Annotation annotation)
        {
            DialogOptions options = new DialogOptions() { Position = DialogPosition.Center, MaxWidth = MaxWidth.Medium, BackdropClick = false };
            // On mobile the dialog spans the full width with no maximum size.
            if (Partage.Helpers.Ui.EstMobile()) { options = new DialogOptions() { Position = DialogPosition.Center, FullWidth = true, MaxWidth = MaxWidth.False, BackdropClick = false }; }
            var parameters = new DialogParameters { { nameof(DialogAnnotations.Parapheur), this.Parapheur }, { nameof(DialogAnnotations.Annotation), annotation }, { nameof(DialogAnnotations.ActeursCircuit), ActeursCircuit } };
            var dialog = await DialogService.Show<DialogAnnotations>(Resources.ModifierMessageAnnotation, parameters, options).Result;
            if (dialog.Canceled) { return; }
            if (annotation == null) { return; }

            // Swaps the original for the dialog's result, which is appended at the end, so an
            // edited annotation moves to the last position.
            this.Parapheur.Annotations.Remove(annotation);
            annotation = dialog.Data as Module.Parapheur.Modeles.Annotation;
            this.Parapheur.Annotations.Add(annotation);

            StateHasChanged();

            // Outside temporary states the edit is saved at once. On failure only the message is
            // shown, and the local list keeps the edited value.
            if (!etatsTemporaires.Contains(this.Parapheur.Etat))
            {
                var retours = await ClientMessageAnnotation.SauvegarderAnnotation(annotation, this.Parapheur);
                if (!retours.IsSucces) { Snackbar.Add(retours.Message, Severity.Error); }
            }
        }

        private string ObtenirTailleContent()
        {
            // Only assistant mode on a non-mobile screen limits the content to 37% of the viewport
            // height.
            if (!IsModeAssistant || Partage.Helpers.Ui.EstMobile())
                return "100%";
            return "37vh";
        }

        private async Task OpenDialogAnnotation()
        {
            DialogOptions options = new DialogOptions() { Position = DialogPosition.Center, MaxWidth = MaxWidth.Medium, BackdropClick = false };
            if (Partage.Helpers.Ui.EstMobile()) { options = new DialogOptions() { Position = DialogPosition.Center, FullWidth = true, MaxWidth = MaxWidth.False, BackdropClick = false }; }
            var parameters = new DialogParameters { { nameof(DialogAnnotations.Parapheur), this.Parapheur }, { nameof(DialogAnnotations.ActeursCircuit), ActeursCircuit } };
            var dialog = await DialogService.Show<DialogAnnotations>(Resources.NouveauMessageAnnotation, parameters, options).Result;
            if (dialog.Canceled) { return; }
            var annotation = dialog.Data as Module.Parapheur.Modeles.Annotation;
            if (annotation == null) { return; }

            // In a temporary state the new annotation is only kept locally, with no server call
            // and no OnChange.
            if (etatsTemporaires.Contains(this.Parapheur.Etat))
            {
                this.Parapheur.Annotations.Add(annotation);
                return;
            }
            StateHasChanged();
            // Otherwise the annotation is not added to the local list. It is saved, and the parent
            // is told through OnChange only if the save succeeds.
            var retour = await ClientMessageAnnotation.SauvegarderAnnotation(annotation, this.Parapheur);
            if (!retour.IsSucces)
            {
                Snackbar.Add(retour.Message, Severity.Error);
                return;
            }
            await OnChange.InvokeAsync();
        }
    }
}
