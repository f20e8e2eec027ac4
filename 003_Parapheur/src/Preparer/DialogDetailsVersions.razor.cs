/*
 * Builds the content of a dialog that compares two editions of the module, a light one and a
 * normal one, feature by feature. Four lists group the features by stage: creation, validation,
 * signature and settings. Each row carries a text and two flags for whether each edition offers
 * it. The lists are filled once, during initialization, before any await. So they are already set
 * when the component first renders. The user can open a contact dialog on top of this one, or
 * close this dialog through the cascaded dialog instance.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Parapheur.Preparer
{
    public partial class DialogDetailsVersions : ComponentBase
    {
        /// <summary>
        /// Raw SVG path markup is kept as string constants, so icon content can be given as text
        /// rather than as separate files.
        /// </summary>
        private const string IconeMessage = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H4c-1.1 0-1.99.9-1.99 2L2 22l4-4h14c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-2 12H6v-2h12v2zm0-3H6V9h12v2zm0-3H6V6h12v2z\"/>";
        private const string IconeFermer = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>";

        /// <summary>
        /// MudBlazor supplies this cascading value when the component is shown through the dialog
        /// service. Cancel depends on it to close the right dialog instance.
        /// </summary>
        [CascadingParameter]
        MudBlazor.MudDialogInstance MudDialog { get; set; }
        /// <summary>
        /// Used only to open the contact dialog from this dialog.
        /// </summary>
        [Inject]
        private MudBlazor.IDialogService DialogService { get; set; }
        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
        /// <summary>
        /// Each list stays null until OnInitializedAsync assigns it, and nothing in this file
        /// changes it afterwards. Every row in all four lists has VersionNormale set to true, so
        /// only VersionAllegee tells the two editions apart.
        /// </summary>
        public List<Module.Parapheur.Preparer.Modeles.DetailVersions> Creation { get; set; }
        public List<Module.Parapheur.Preparer.Modeles.DetailVersions> Validation { get; set; }
        public List<Module.Parapheur.Preparer.Modeles.DetailVersions> Signature { get; set; }
        public List<Module.Parapheur.Preparer.Modeles.DetailVersions> Parametrage { get; set; }

        /// <summary>
        /// All four lists are rebuilt from literals on each initialization. Changing an offer
        /// therefore means editing the entries here, not data loaded from elsewhere.
        /// </summary>
        protected async override Task OnInitializedAsync()
        {

            // The creation list has ten rows. Only the first three are marked for the light
            // edition: depositing documents, placing the signature image and internal validation.
            Creation = new List<Module.Parapheur.Preparer.Modeles.DetailVersions> {
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Déposer vos documents à l’unité ou par lot", VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte ="Placer l’image de signature sur le document", VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Faire valider une ou plusieurs personnes de mon organisation",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Permettre la modification du document en cours de traitement",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte ="Permettre d’ajouter/modifier les pièces jointes en cours de traitement",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Faire viser un service ou une fonction de mon organisation",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Informer automatiquement des acteurs internes du suivi du dossier sans pour autant demander une validation ou une signature",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte ="Rendre mon document confidentiel (uniquement accessible aux acteurs du circuit et non à leurs délégataires)",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Appliquer un renommage automatique de mes documents",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Signaler une date limite aux acteurs de mon organisation pour traiter le document",VersionAllegee=false,VersionNormale=true}
        };
            // The validation list has six rows. Five are marked for the light edition; only
            // private and public messages on the folder are not.
            Validation = new List<Module.Parapheur.Preparer.Modeles.DetailVersions>{
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Permettre d’annoter le document aux valideurs de mon organisation",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Ajouter un visa intermédiaire",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Refuser un document avec motif",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Valider par lot",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Gérer des délégations temporaires",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Permettre d'écrire des messages privées/publics sur le dossier",VersionAllegee=false,VersionNormale=true}
            };
            // The signature list has ten rows, and three are marked for the light edition. Two of
            // them, refusal with a reason and simple eIDAS signing, come first. The third,
            // temporary delegations, comes last after the rows reserved to the normal edition, so
            // light-edition rows are not grouped by position.
            Signature = new List<Module.Parapheur.Preparer.Modeles.DetailVersions> {
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Refuser un document avec motif",VersionAllegee=true,VersionNormale=true },
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Faire signer une ou plusieurs personnes avec eIDAS simple",VersionAllegee=true,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Faire signer une ou plusieurs personnes avec eIDAS avancée/qualifiée",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Faire signer avec certificat RGS * / **",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Permettre d’annoter le document aux signataires de mon organisation",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Permettre de signer des marchés publics",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Faire signer un service ou une fonction de mon organisation",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Permettre d'écrire des messages privées/publics sur le dossier",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Signer par lot",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Gérer des délégations temporaires",VersionAllegee=true,VersionNormale=true}
        };
            // The settings list has eleven rows, and none is marked for the light edition. A
            // display that lists light-edition features would show nothing for this group.
            Parametrage = new List<Module.Parapheur.Preparer.Modeles.DetailVersions> {
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Personnaliser la charte graphique de mon organisation",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Personnaliser les mails de notification",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Gérer des délégations permanentes",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Personnaliser les images de signatures",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Créer des natures de documents distinctes (plan de classement)",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Suivre les flux de mon organisation dans le menu transaction",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte ="Paramétrer des modèles de circuits récurrents",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions {Texte = "Editer des statistiques pour le suivi et le reporting",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Gérer des mots-clés et des métadonnées d’un dossier",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Créer des circuits hiérarchique ou par fonction",VersionAllegee=false,VersionNormale=true},
            new Module.Parapheur.Preparer.Modeles.DetailVersions { Texte = "Gérer un organigramme",VersionAllegee=false,VersionNormale=true}
            };
            StateHasChanged();
            await base.OnInitializedAsync();
        }
        /// <summary>
        /// The contact dialog opens stacked over the current one. The method returns only after
        /// that dialog closes, and its result is read but not used.
        /// </summary>
        async Task OuvrirDialogContact()
        {
            // With BackdropClick set to false, a click outside the contact dialog does not close
            // it; the user must close it from inside. MaxWidth.Medium caps its width.
            MudBlazor.DialogOptions options = new MudBlazor.DialogOptions { MaxWidth = MudBlazor.MaxWidth.Medium, BackdropClick = false };
            var dialog = DialogService.Show<DialogContact>("Contactez-nous", options);
            await dialog.Result;
        }
        /// <summary>
        /// Closes this dialog with a canceled result. Whoever awaited its Result therefore sees a
        /// cancellation rather than data.
        /// </summary>
        void Cancel() => MudDialog.Cancel();
    }
}
