/*
 * Edits the transaction fields of the case held by the cascading Creer parent: act number,
 * content, subject, nature and decision date. On initialization it fills an empty nature or
 * content with the first available code and a missing date with the current time. It then copies
 * these fields into private fields. After each render, RefreshBoutons compares those copies with
 * the live transaction and, when one differs, asks Creer to refresh its buttons.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.ClientApi;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using Module.Actes.Nomenclature.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Fichier = Module.Actes.Modeles.Fichier;

namespace Module.Actes.Preparer.Composants
{
    public partial class Informations
    {
        [Inject]
        private Module.Actes.ClientApi.Nomenclature ClientNomenclature { get; set; }

        [Inject]
        private Module.Actes.ClientApi.Preparer ClientPreparer { get; set; }

        [Inject]
        private ISnackbar Snackbar { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [CascadingParameter]
        public Creer Creer { get; set; }

        [Parameter]
        public DocumentActes DossierCourant { get; set; }

        [Parameter]
        public EventCallback<DocumentActes> DossierCourantChanged { get; set; }

        [Parameter]
        public bool ModeAssistant { get; set; }

        /// <summary>
        /// Last values seen by RefreshBoutons, used to detect changes made to the shared
        /// transaction from any component.
        /// </summary>
        private string actID;
        private string content;
        private string subject;
        private string actNature;
        private DateTime? actDate;
        private DateTime? dateDecision;

        readonly private List<string> couleursNatures = new() { "#FD8282", "#7878FF", "#78FF78", "#FFC967", "#FFFF78", "#7D7D7D" };

        /// <summary>
        /// Sets both the copy and the transaction to the same value, so RefreshBoutons sees no
        /// difference on ActID and Creer.ActualiserBoutons is not triggered by this field.
        /// </summary>
        private void ActualiserNumeroActe(string value)
        {
            actID = value;
            Creer.DossierCourant.Transaction.ActID = actID;
            StateHasChanged();
        }

        protected override async Task OnInitializedAsync()
        {
            // A default is applied only when the field is empty and the list has at least one
            // entry; otherwise the field stays empty.
            if (string.IsNullOrEmpty(Creer.DossierCourant.Transaction.ActNature) && Creer.Natures.Any())
                Creer.DossierCourant.Transaction.ActNature = Creer.Natures.First().Code;

            if (string.IsNullOrEmpty(Creer.DossierCourant.Transaction.Content) && Creer.MatieresEnfants.Any())
                Creer.DossierCourant.Transaction.Content = Creer.MatieresEnfants.First().Code;

            if (Creer.DossierCourant.Transaction.ActDate == null)
            {
                Creer.DossierCourant.Transaction.ActDate = DateTime.Now;
            }

            // The copies are taken after the defaults are set, so the first RefreshBoutons call
            // finds no difference for these fields.
            actID = Creer.DossierCourant?.Transaction.ActID;
            content = Creer.DossierCourant?.Transaction.Content;
            subject = Creer.DossierCourant?.Transaction.Subject;
            actNature = Creer.DossierCourant?.Transaction.ActNature;
            actDate = Creer.DossierCourant?.Transaction.ActDate;

            await base.OnInitializedAsync();
        }

        /// <summary>
        /// Sets the main document and every annex to the first selectable annex type and rewrites
        /// their names to match. Example: with name "A1-rapport.pdf", old type "A1" and new type
        /// "B2", Split("-").First() gives "A1" and the name becomes "B2-rapport.pdf"; with no old
        /// type, "rapport.pdf" becomes "B2-rapport.pdf".
        /// </summary>
        private void RemiseAZeroTypagesAnnexes()
        {
            // The list is reloaded before it is read; when it is empty or there is no main
            // document, the method returns and the annexes keep their current types.
            Creer.ObtenirListeTypeAnnexes();
            if (!Creer.TypesAnnexesSelectionnable.Any() || Creer.DossierCourant.Document == null)
            {
                return;
            }

            string? typePJPreviousID = Creer.DossierCourant.Document.TypePJ;

            Creer.DossierCourant.Document.TypePJ = Creer.TypesAnnexesSelectionnable.First().Code;

            if (!string.IsNullOrEmpty(typePJPreviousID) && Creer.DossierCourant.Document.Nom.Contains(typePJPreviousID))
            {
                // Replace acts on every occurrence of the first dash-separated segment, not just
                // the prefix.
                Creer.DossierCourant.Document.Nom = Creer.DossierCourant.Document.Nom.Replace(Creer.DossierCourant.Document.Nom.Split("-").First(), Creer.TypesAnnexesSelectionnable.First().Code);
            }
            else
            {
                Creer.DossierCourant.Document.Nom = Creer.TypesAnnexesSelectionnable.First().Code + "-" + Creer.DossierCourant.Document.Nom;
            }

            if (Creer.DossierCourant.Annexes != null && Creer.DossierCourant.Annexes.Any())
            {
                foreach (Fichier annexe in Creer.DossierCourant.Annexes)
                {
                    string? previousTypePJ = annexe.TypePJ;

                    annexe.TypePJ = Creer.TypesAnnexesSelectionnable.First().Code;

                    if (!string.IsNullOrEmpty(previousTypePJ) && annexe.Nom.Contains(previousTypePJ))
                    {
                        annexe.Nom = annexe.Nom.Replace(annexe.Nom.Split("-").First(), Creer.TypesAnnexesSelectionnable.First().Code);
                    }
                    else
                    {
                        annexe.Nom = Creer.TypesAnnexesSelectionnable.First().Code + "-" + annexe.Nom;
                    }
                }
            }

            // Hands the modified case back to Creer once all names and types are updated.
            Creer.ActualiserDossierCourant(Creer.DossierCourant);

            StateHasChanged();
        }

        protected override async Task OnParametersSetAsync()
        {
            if (Creer.DossierCourant != null && Creer.DossierCourant.Transaction?.ActDate != null)
            {
                // A year before 2000, such as the DateTime default 0001-01-01, is shown as the
                // current time; the stored ActDate itself is not changed here.
                dateDecision = Creer.DossierCourant.Transaction.ActDate.Value.Year < 2000 ? DateTime.Now : Creer.DossierCourant.Transaction.ActDate;
            }
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Field validation: yields one message only when the text is longer than 500 characters,
        /// so exactly 500 passes.
        /// </summary>
        private static IEnumerable<string> MaxCharacters(string ch)
        {
            const int maxChars = 500;
            if (!string.IsNullOrEmpty(ch) && maxChars < ch?.Length)
                yield return "Maximum " + maxChars + " caractère";
        }

        /// <summary>
        /// The service reply is read three ways: empty means a warning, the literal "Erreur" means
        /// an error, and any other value is taken as the new act number.
        /// </summary>
        private async void ObtenirNumeroActe()
        {
            var resultat = await ClientPreparer.ObtenirNumeroActe(Creer.DossierCourant.Identifiant);
            if (string.IsNullOrEmpty(resultat))
                Snackbar.Add(string.Format(Resources.ObtenirNumeroActeWarning), Severity.Warning);
            else if (resultat == "Erreur")
            {
                Snackbar.Add(string.Format(Resources.ObtenirNumeroActeErreur), Severity.Error);
            }
            else
            {
                Snackbar.Add(string.Format(Resources.ObtenirNumeroActeSucces), Severity.Success);
                ActualiserNumeroActe(resultat);
            }
        }

        private void OnChangementDate(DateTime? date)
        {
            // A future date is replaced by the current time after a warning; null passes through
            // and clears the stored date.
            if (date is not null && date > DateTime.Now)
            {
                Snackbar.Add("La date de décision ne peut être postérieure à la date du jour.", Severity.Warning);
                date = DateTime.Now;
            }

            Creer.DossierCourant.Transaction.ActDate = date;
            dateDecision = date;

            StateHasChanged();
        }

        protected override void OnAfterRender(bool firstRender)
        {
            // Runs after every render, so edits made by other components are picked up on the next
            // render.
            if (RefreshBoutons())
            {
                Creer.ActualiserBoutons();
            }

            base.OnAfterRender(firstRender);
        }

        /// <summary>
        /// Fields are checked in a fixed order and the method returns at the first difference,
        /// updating only that copy; other changed fields are detected on later calls. Content and
        /// nature changes also refresh the annex types in the documents component.
        /// </summary>
        public bool RefreshBoutons()
        {
            if (actID != Creer.DossierCourant?.Transaction.ActID)
            {
                actID = Creer.DossierCourant?.Transaction.ActID;
                return true;
            }
            if (content != Creer.DossierCourant?.Transaction.Content)
            {
                content = Creer.DossierCourant?.Transaction.Content;
                Creer.ComposantMesDocuments?.ActualiserTypeAnnexes();
                return true;
            }
            if (subject != Creer.DossierCourant?.Transaction.Subject)
            {
                subject = Creer.DossierCourant?.Transaction.Subject;
                return true;
            }
            if (actNature != Creer.DossierCourant?.Transaction.ActNature)
            {
                actNature = Creer.DossierCourant?.Transaction.ActNature;
                Creer.ComposantMesDocuments?.ActualiserTypeAnnexes();
                return true;
            }

            if (actDate != Creer.DossierCourant?.Transaction.ActDate)
            {
                actDate = Creer.DossierCourant?.Transaction.ActDate;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Re-renders first, then passes the case to the parent through the DossierCourantChanged
        /// binding callback.
        /// </summary>
        public async Task ActualiserDossierCourant(DocumentActes dossierCourant)
        {
            StateHasChanged();
            await DossierCourantChanged.InvokeAsync(dossierCourant);
        }
    }
}
