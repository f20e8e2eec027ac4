/*
 * Dialog for placing signature locations and text labels on a parapheur's PDF documents.
 * Initialization loads each PDF file's locations, builds the signer list from the circuits and
 * those locations, chooses the selected file and reads its labels. New locations only collect in
 * modifies and reach the server in Valider. Labels, by contrast, are saved as XFDF at once, and
 * stored locations are deleted at once. Valider then rebuilds each file's Emplacements from the
 * signers and closes the dialog.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using MudBlazor;
using Module.Parapheur.Modeles;
using Partage.Helpers.Extensions;

namespace Module.Parapheur.Composants.Dialog
{
    /// <summary>
    /// Dialogue de placement des signatures, écrit d'après ses appelants (Creer.PlacerSignatures, Apercu.Annoter) :
    /// rend (fichiers avec leurs emplacements, annotations modifiées, annotations d'un document non PDF modifiées).
    /// </summary>
    public partial class Annoter : ComponentBase
    {
        [CascadingParameter] private MudDialogInstance MudDialog { get; set; }

        [Parameter] public Modeles.Parapheur Parapheur { get; set; }
        [Parameter] public List<Fichier> Fichiers { get; set; } = new();
        [Parameter] public Fichier FichierSelectionne { get; set; }
        /// <summary>Placement des signatures permis (sinon les emplacements sont seulement montrés).</summary>
        [Parameter] public bool AfficherSigner { get; set; } = true;

        /// <summary>
        /// Used only in Valider, by Helpers.Emplacement.SauvegarderEmplacement; every other call
        /// goes through the injected API clients.
        /// </summary>
        [Inject] private HttpClient HttpClient { get; set; }
        [Inject] private IConfiguration Configuration { get; set; }
        [Inject] private ISnackbar Snackbar { get; set; }
        [Inject] private ClientApi.Emplacement ClientEmplacement { get; set; }
        [Inject] private ClientApi.Circuit ClientCircuit { get; set; }
        [Inject] private ClientApi.AnnotationPdf ClientAnnotationPdf { get; set; }
        [Inject] private IDialogService DialogService { get; set; }

        /// <summary>
        /// True while loading or saving. Valider sets it back to false only on failure, because on
        /// success the dialog closes.
        /// </summary>
        private bool Chargement = true;
        private List<SignatairePdf> signataires = new();
        /// <summary>
        /// Locations waiting to be saved in Valider. As a HashSet it holds each instance once, and
        /// a location deleted before saving is taken out again.
        /// </summary>
        private readonly HashSet<Emplacement> modifies = new();
        /// <summary>
        /// Set when any label, location or deletion has been stored; it is returned to the caller.
        /// </summary>
        private bool modificationAnnotation;
        /// <summary>
        /// Set once such a change touched a document whose own extension is not .pdf; |= keeps it
        /// true afterwards.
        /// </summary>
        private bool modificationAnnotationNonPdf;

        private string ServiceUrl => $"{Configuration.ObtenirUrlSocleWeb()}api/PdfViewer";

        /// <summary>Documents où une signature peut être placée : PDF, ou convertis en PDF.</summary>
        private List<Fichier> FichiersPdf => (Fichiers ?? new()).Where(f => f.EstExtension(".pdf") || f.IdentifiantPdf.HasValue).ToList();

        protected override async Task OnInitializedAsync()
        {
            List<Emplacement> emplacements = new();
            foreach (Fichier fichier in FichiersPdf)
            {
                // A null answer becomes an empty list, so the lines below and the later LINQ calls
                // never meet null.
                fichier.Emplacements = await ClientEmplacement.RecupererEmplacement(fichier.Identifiant) ?? new List<Emplacement>();
                // Locations whose target identifier is 0 are attached to this file, so that
                // filtering by Cible.Identifiant in Valider finds them.
                fichier.Emplacements.Where(e => e.Cible.Identifiant == 0).ToList().ForEach(e => e.Cible.Identifiant = fichier.Identifiant);
                emplacements.AddRange(fichier.Emplacements);
            }

            // The signers are built once from the locations of all the PDFs together; a null
            // Parapheur or null Circuits gives an empty circuit list.
            signataires = Module.Parapheur.Helpers.Emplacement.ChargerSignatairesPdf(ClientCircuit, Parapheur?.Circuits ?? new(), emplacements);
            // Keeps the caller's file if it is among the PDFs, otherwise the main file, otherwise
            // the first one. The result is null when there is no PDF, and the label and location
            // methods then do nothing.
            FichierSelectionne = FichiersPdf.FirstOrDefault(f => f.Identifiant == FichierSelectionne?.Identifiant)
                                 ?? FichiersPdf.FirstOrDefault(f => f.EstPrincipal) ?? FichiersPdf.FirstOrDefault();
            await ChargerEtiquettes();
            Chargement = false;
        }

        /// <summary>Étiquettes (annotations texte) du document choisi, lues dans son XFDF.</summary>
        private List<string> etiquettes = new();

        private async Task ChoisirFichier(Fichier fichier)
        {
            FichierSelectionne = fichier;
            await ChargerEtiquettes();
        }

        private async Task ChargerEtiquettes()
        {
            // Cleared first, so that a null selection or a file without annotations shows none of
            // the previous file's labels.
            etiquettes = new();
            if (FichierSelectionne == null)
            {
                return;
            }

            // Only the content of the first annotation set is read; a null at any step leaves the
            // list empty.
            byte[] xfdf = (await ClientAnnotationPdf.ChargerAnnotations(FichierSelectionne.Identifiant))?.FirstOrDefault()?.Contenu;
            if (xfdf?.Length > 0)
            {
                // Each element named contents, whatever its namespace or parent, counts as one
                // label. Malformed XML makes XDocument.Parse throw.
                etiquettes = System.Xml.Linq.XDocument.Parse(System.Text.Encoding.UTF8.GetString(xfdf)).Descendants()
                    .Where(e => e.Name.LocalName == "contents").Select(e => e.Value).ToList();
            }
        }

        /// <summary>Nouvelle étiquette (CreerEtiquette) sur la première page du document, enregistrée avec les autres en XFDF.</summary>
        private async Task AjouterEtiquette()
        {
            // Only a string result is used; cancelling the dialog or returning any other type
            // changes nothing.
            DialogResult resultat = await DialogService.Show<CreerEtiquette>(Resources.TitreFenetreAnnoter, new DialogOptions { MaxWidth = MaxWidth.Medium }).Result;
            if (resultat.Canceled || resultat.Data is not string texte || FichierSelectionne == null)
            {
                return;
            }

            // The label is added before saving because the whole list is written again; it is
            // taken back out if the save fails.
            etiquettes.Add(texte);
            System.Xml.Linq.XNamespace ns = "http://ns.adobe.com/xfdf/";
            // Each label becomes a freetext annotation on page 0, and the document rewrites the
            // full set. Labels read from the file survive only because they are in etiquettes.
            var xfdf = new System.Xml.Linq.XDocument(new System.Xml.Linq.XElement(ns + "xfdf", new System.Xml.Linq.XElement(ns + "annots",
                etiquettes.Select(e => new System.Xml.Linq.XElement(ns + "freetext", new System.Xml.Linq.XAttribute("page", 0), new System.Xml.Linq.XElement(ns + "contents", e))))));
            using var flux = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xfdf.ToString()));
            // Passes IdentifiantPdf when it has a value, otherwise the file's own identifier; a
            // null reply is treated as failure.
            if (await ClientAnnotationPdf.SauvegarderAnnotationsXfdf(flux, FichierSelectionne.Identifiant, FichierSelectionne.IdentifiantPdf ?? FichierSelectionne.Identifiant, 0) == null)
            {
                etiquettes.Remove(texte);
                Snackbar.Add(Resources.ErreurEnregistrementAnnotation, Severity.Error);
                return;
            }

            modificationAnnotation = true;
            modificationAnnotationNonPdf |= !FichierSelectionne.EstExtension(".pdf");
            Snackbar.Add(Resources.SuccesEnregistrementAnnotation, Severity.Success);
        }

        /// <summary>Nouvel emplacement du signataire, en bas à droite de la première page du document choisi.</summary>
        private void AjouterEmplacement(SignatairePdf signataire)
        {
            if (FichierSelectionne == null)
            {
                return;
            }

            // The location is created only in memory and reaches the server only through modifies
            // in Valider; page 0 is the first page.
            Emplacement emplacement = new(signataire)
            {
                Page = 0,
                Tag = "#signature#",
                Determine = true,
                Cible = new Modeles.Element { Identifiant = FichierSelectionne.Identifiant, Libelle = FichierSelectionne.Libelle },
                Coordonnees = new Coordonnees { XPourcent = 0.6, YPourcent = 0.2 }
            };
            signataire.Emplacements.Add(emplacement);
            modifies.Add(emplacement);
        }

        private async Task SupprimerEmplacement(SignatairePdf signataire, Emplacement emplacement)
        {
            // Taken out of modifies first, so Valider never sends a location that has been
            // deleted.
            modifies.Remove(emplacement);
            // Code > 0 marks a location already stored on the server, which is deleted there at
            // once. If that fails, the method returns before the location leaves the signer and
            // the files.
            if (emplacement.Code > 0 && !await ClientEmplacement.SupprimerEmplacement(Parapheur.Identifiant, emplacement))
            {
                Snackbar.Add(Resources.ErreurEnregistrementEmplacement, Severity.Error);
                return;
            }

            signataire.Emplacements.Remove(emplacement);
            // Removed from every file as well, because the files' lists hold the same instances
            // that were loaded at initialization.
            Fichiers.ForEach(f => f.Emplacements.Remove(emplacement));
            modificationAnnotation = true;
            Snackbar.Add(Resources.SuccesSuppressionEmplacement, Severity.Success);
        }

        private async Task Valider()
        {
            Chargement = true;
            // Stops at the first failed save: the locations saved before it stay saved, and the
            // dialog stays open.
            foreach (Emplacement emplacement in modifies)
            {
                if (!await Module.Parapheur.Helpers.Emplacement.SauvegarderEmplacement(HttpClient, emplacement, emplacement.Cible.Identifiant, Parapheur.Identifiant))
                {
                    Chargement = false;
                    Snackbar.Add(Resources.ErreurEnregistrementEmplacement, Severity.Error);
                    return;
                }
            }

            if (modifies.Any())
            {
                modificationAnnotation = true;
                // True when a saved location targets a listed file whose extension is not .pdf.
                modificationAnnotationNonPdf |= modifies.Any(e => Fichiers.Any(f => f.Identifiant == e.Cible.Identifiant && !f.EstExtension(".pdf")));
                Snackbar.Add(Resources.SuccesEnregistrementEmplacement, Severity.Success);
            }

            foreach (Fichier fichier in Fichiers)
            {
                // Each file's list is rebuilt from the signers, so additions and deletions both
                // show up; a file with no signer location gets an empty list.
                fichier.Emplacements = signataires.SelectMany(s => s.Emplacements).Where(e => e.Cible.Identifiant == fichier.Identifiant).ToList();
            }

            MudDialog.Close(DialogResult.Ok((Fichiers, modificationAnnotation, modificationAnnotationNonPdf)));
        }

        private void Annuler()
        {
            // Cancelling drops the unsaved entries in modifies, but labels and deletions already
            // sent to the server stay there.
            MudDialog.Cancel();
        }
    }
}
