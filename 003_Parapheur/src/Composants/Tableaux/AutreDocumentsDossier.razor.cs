/*
 * Shows a table of extra downloadable documents for a parapheur dossier, with one or more download
 * buttons on each row. Each time parameters are set, the row list is rebuilt from the dossier's
 * Etat, its signature circuit steps and a server check for signature proofs, and then a render is
 * requested. Every button goes through Telecharger. It builds a relative endpoint path from the
 * dossier Identifiant and a file name from the sanitized Libelle. It also sets the shared
 * TelechargementEnCours flag, so every action cell shows a spinner until the download ends. When
 * TransfertSae is supplied, an extra column shows its state icon on rows whose sae flag is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Module.Parapheur.ClientApi;
using Module.Parapheur.Modeles;
using MudBlazor;
using System.Net.Http.Json;
using Module.Core.Modeles;
using Module.Parapheur.Helpers;

namespace Module.Parapheur.Composants.Tableaux;
using Dossier = Module.Parapheur.ClientApi.Dossier;

/// <summary>
/// The render tree is written by hand in BuildRenderTree, which reads AutresDocuments and
/// TelechargementEnCours. Both are changed only by the loading and download methods, and each
/// change is followed by StateHasChanged so the table reflects it.
/// </summary>
public class AutreDocumentsDossier : ComponentBase
{
    [Inject]
    private IJSRuntime JsRuntime { get; set; } = null!;
    [Inject]
    private HttpClient HttpClient { get; set; } = null!;
    /// <summary>
    /// Used only to ask the server whether signature proofs can be fetched for the current dossier
    /// before that row is offered.
    /// </summary>
    [Inject]
    private Dossier ClientDossier { get; set; } = null!;

    [Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = null!;

    /// <summary>
    /// Required for anything to show. While it is null, OnParametersSetAsync leaves AutresDocuments
    /// null and BuildRenderTree emits only the style block.
    /// </summary>
    [Parameter]
    public Modeles.Parapheur Parapheur { get; set; } = null!;
    /// <summary>
    /// Passed straight through as the Class of the MudTable.
    /// </summary>
    [Parameter]
    public string ClassMesDocuments { get; set; } = null!;
    /// <summary>
    /// Optional. When it is null, every row's sae flag is false, and both the extra column and its
    /// header are left out.
    /// </summary>
    [Parameter]
    public TransfertSae TransfertSae { get; set; } = null!;

    /// <summary>
    /// Rebuilt from scratch on every parameter change. Each entry is one table row, and its Actions
    /// become that row's buttons.
    /// </summary>
    public List<AutreDocument> AutresDocuments { get; set; } = null!;

    /// <summary>
    /// Shared by all rows. While one download runs, every action cell shows a spinner instead of
    /// buttons, so no other button in this table can be pressed until it ends.
    /// </summary>
    public bool TelechargementEnCours { get; set; }


    protected override async Task OnParametersSetAsync()
    {
        // Nothing is built without a dossier, and any list built earlier stays in place.
        if (Parapheur == null) return;

        // Runs on every parameter set, so the server call for the proofs row is repeated each
        // time.
        await ObtenirListeAutresDocuments();
        await base.OnParametersSetAsync();
    }

    private async Task ObtenirListeAutresDocuments()
    {
        // The two rows that are always present. The first carries two actions: the PDF export with
        // its own label, icon and class, and the zip export with only a method and a class. The
        // circulation sheet row has one action. Each row's sae flag comes from the matching
        // TransfertSae property and is false when TransfertSae is null.
        AutresDocuments = new List<AutreDocument>
        {
            new("Dossier complet", new List<ActionAutreDocument>
                {
                    new("Dossier complet au format PDF", async () => await TelechargerDossierCompletPdf(),
                        @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z""/>",
                        "telecharger-dossier-complet-pdf"),
                    new(async () => await TelechargerDossierComplet(), "telecharger-dossier-complet")
                }
            ),
            new("Fiche de circulation",
                new List<ActionAutreDocument>
                {
                    new(async () => await TelechargerFicheCirculation(Parapheur.Libelle, Parapheur.Identifiant),
                        @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z""/>",
                        "telecharger-ficher-circulation")
                },
                TransfertSae is not null && TransfertSae.FicheCirculationArchivable)
        };


        // The signature report is offered only when Etat is 2, 3 or 100 and at least one circuit
        // step has the signature type and an Etat of true. Example: Etat 3 with one such step adds
        // the row, while Etat 1, or no such step, skips it.
        if ((new[] { 2, 3, 100 }).Contains(Parapheur.Etat) &&
            Parapheur.Circuits.Any(c => c.Etat && c.Type == Circuit.TypeEtape.Signature))
        {
            AutresDocuments.Add(new AutreDocument("Rapport de signature",
                    new List<ActionAutreDocument>
                    {
                        new(async () => await TelechargerRapportSignature(),
                            @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z""/>",
                            "telecharger-rapport-signature")
                    },
                    TransfertSae is not null && TransfertSae.RapportSignatureArchivable
                )
            );
        }


        // Same Etat and circuit test as the report row, followed by a server question. This row is
        // added after the report row, so when both appear the report comes first.
        if ((new[] { 2, 3, 100 }).Contains(Parapheur.Etat) &&
            Parapheur.Circuits.Any(c => c.Etat && c.Type == Circuit.TypeEtape.Signature))
        {
            // A false answer simply leaves the row out.
            if (await ClientDossier.PeutRecupererPreuveDeSignature(Parapheur.Identifiant))
            {
                AutresDocuments.Add(new AutreDocument("Dossier de preuves",
                        new List<ActionAutreDocument>
                        {
                            new(async () => await TelechargerDossierPreuves(), "telecharger-dossier-preuves")
                        },
                        TransfertSae is not null && TransfertSae.RapportPreuveArchivable));
            }
         }
        // Requests a render now that the list holds all its rows. The list was replaced before the
        // awaited server call, so a render during that call could show it incomplete.
        StateHasChanged();
    }

    /// <summary>
    /// Sets the flag before the request so the next render shows spinners. A Fichier helper built
    /// from the injected HttpClient and JS runtime then downloads url under nomFichier. Afterwards
    /// the flag is cleared and a render is requested to bring the buttons back.
    /// </summary>
    private async Task Telecharger(string url, string nomFichier)
    {
        TelechargementEnCours = true;
        var f = new ClientApi.Fichier(HttpClient, JsRuntime);
        await f.Telecharger(url, nomFichier);
        TelechargementEnCours = false;
        StateHasChanged();
    }

    /// <summary>
    /// Takes the label and id as arguments, unlike the other download methods, which read Parapheur
    /// directly. Its only call site passes Parapheur's own values.
    /// </summary>
    private Task TelechargerFicheCirculation(string libelle, int identifiant)
    {
        // Example: Identifiant 42 gives the relative path
        // ParapheurDossiers/ObtenirFicheCirculation?idMsg=42.
        var url = $"ParapheurDossiers/ObtenirFicheCirculation?idMsg={identifiant}";

        // Characters the helper treats as illegal in file names are replaced with the empty
        // string, so the label can serve as the file name stem.
        var nomFichier =
            Fichiers.RemoveIllegalFileNameChars(libelle, "");

        // Example: a label of Contrat A yields Fiche de circulation_Contrat A.pdf.
        return Telecharger(url, $"Fiche de circulation_{nomFichier}.pdf");
    }

    /// <summary>
    /// Identifiant 42 and the label Contrat A give ObtenirDossierCompletZip?idMsg=42 and the file
    /// name Dossier complet_Contrat A.zip.
    /// </summary>
    private Task TelechargerDossierComplet()
    {
        var url = $"ParapheurDossiers/ObtenirDossierCompletZip?idMsg={Parapheur.Identifiant}";
        var nomFichier = Fichiers.RemoveIllegalFileNameChars(Parapheur.Libelle, "");
        return Telecharger(url, $"Dossier complet_{nomFichier}.zip");
    }

    /// <summary>
    /// Uses the same stem as the zip export and differs only in endpoint and extension, so the two
    /// downloads get distinct names.
    /// </summary>
    private Task TelechargerDossierCompletPdf()
    {
        var url = $"ParapheurDossiers/ObtenirDossierCompletPdf?idMsg={Parapheur.Identifiant}";
        var nomFichier = Fichiers.RemoveIllegalFileNameChars(Parapheur.Libelle, "");
        return Telecharger(url, $"Dossier complet_{nomFichier}.pdf");
    }

    /// <summary>
    /// Uses the same id as the PeutRecupererPreuveDeSignature check made while building the list,
    /// and names the result as a zip after the dossier label.
    /// </summary>
    private Task TelechargerDossierPreuves()
    {
        var url = $"ParapheurDossiers/RecupererPreuveDeSignature?idMsg={Parapheur.Identifiant}";
        var nomFichier = Fichiers.RemoveIllegalFileNameChars(Parapheur.Libelle, "");
        return Telecharger(url, $"Dossier de preuves_{nomFichier}.zip");
    }

    /// <summary>
    /// Example: Identifiant 42 and the label Contrat A give ObtenirRapportSignature?idMsg=42 and
    /// Rapport de signature_Contrat A.pdf.
    /// </summary>
    private Task TelechargerRapportSignature()
    {
        var url = $"ParapheurDossiers/ObtenirRapportSignature?idMsg={Parapheur.Identifiant}";
        var nomFichier = Fichiers.RemoveIllegalFileNameChars(Parapheur.Libelle, "");
        return Telecharger(url, $"Rapport de signature_{nomFichier}.pdf");
    }

    /// <summary>
    /// One table row. Libelle is shown in the first column and is the tooltip fallback for actions
    /// without a label. Actions become the buttons. sae, which defaults to false, decides whether
    /// the TransfertSae state icon appears in the row.
    /// </summary>
    public record AutreDocument(string Libelle, List<ActionAutreDocument> Actions, bool sae = false);
    /// <summary>
    /// Lowercases the label and inserts it into the TelechargerLibelleFichier resource format.
    /// Fiche de circulation becomes fiche de circulation inside that text.
    /// </summary>
    private string TooltipTelechargerAutreDocument(string libelleFichier) => string.Format(Resources.TelechargerLibelleFichier, libelleFichier.ToLower());

    /// <summary>
    /// Appends the shared classes to the action's own one: telecharger-rapport-signature becomes
    /// telecharger-rapport-signature telechargement placementBoutonActions.
    /// </summary>
    private string BoutonClassName(string className) => className + " telechargement placementBoutonActions";

    /// <summary>
    /// Sequence numbers are fixed at each call site so the renderer can match frames between
    /// renders. Inside the foreach they repeat on each pass, which is the expected form for loops.
    /// A newly added frame needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The title, spacing and table appear only when there is at least one row. The style block
        // after this branch is emitted either way.
        if (AutresDocuments != null && AutresDocuments.Any())
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.h6);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(titre => titre.AddContent(4, Resources.AutresDocs)));
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n    <br>\r\n    ");
            builder.OpenComponent<MudItem>(6);
            builder.AddComponentParameter(7, "xs", 12);
            builder.AddAttribute(8, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudList<string>>(9);
                item.AddComponentParameter(10, "Dense", true);
                item.AddComponentParameter(11, "Style", "margin-right: 0px");
                item.AddAttribute(12, "ChildContent", (RenderFragment)(liste =>
                {
                    liste.OpenComponent<MudTable<AutreDocument>>(13);
                    liste.AddComponentParameter(14, "Class", ClassMesDocuments);
                    liste.AddComponentParameter(15, "Items", AutresDocuments);
                    liste.AddComponentParameter(16, "Hover", true);
                    liste.AddComponentParameter(17, "Dense", true);
                    liste.AddComponentParameter(18, "Striped", true);
                    liste.AddComponentParameter(19, "Breakpoint", Breakpoint.None);
                    liste.AddComponentParameter(20, "FixedHeader", true);
                    liste.AddComponentParameter(21, "Elevation", 0);
                    // The col elements follow the header cells. Small screens get a single
                    // full-width column. Otherwise the label gets 70 percent, followed by 10 and
                    // 20 percent when the TransfertSae column exists, or 30 percent for the
                    // actions alone.
                    liste.AddComponentParameter(22, "ColGroup", (RenderFragment)(colonnes =>
                    {
                        if (Partage.Helpers.Ui.IsSmallerThanMd())
                        {
                            colonnes.AddMarkupContent(23, "<col style=\"width: 100%;\">");
                            return;
                        }
                        colonnes.AddMarkupContent(24, "<col style=\"width: 70%;\">");
                        if (TransfertSae != null)
                        {
                            colonnes.AddMarkupContent(25, "<col style=\"width: 10%;\">\r\n                            <col style=\"width: 20%;\">");
                            return;
                        }
                        colonnes.AddMarkupContent(26, "<col style=\"width: 30%;\">");
                    }));
                    liste.AddComponentParameter(27, "HeaderContent", (RenderFragment)(entete =>
                    {
                        entete.OpenComponent<MudTh>(28);
                        entete.AddAttribute(29, "ChildContent", (RenderFragment)(th => th.AddContent(30, Resources.Libelle)));
                        entete.CloseComponent();
                        // Same condition as in ColGroup and RowTemplate, so headers, columns and
                        // cells stay aligned.
                        if (TransfertSae != null)
                        {
                            entete.OpenComponent<MudTh>(31);
                            entete.AddAttribute(32, "ChildContent", (RenderFragment)(th => th.AddContent(33, "iXSae")));
                            entete.CloseComponent();
                        }
                        entete.OpenComponent<MudTh>(34);
                        entete.AddAttribute(35, "ChildContent", (RenderFragment)(th => th.AddContent(36, Resources.Actions)));
                        entete.CloseComponent();
                    }));
                    // context is the AutreDocument for the row being rendered.
                    liste.AddComponentParameter(37, "RowTemplate", (RenderFragment<AutreDocument>)(context => ligne =>
                    {
                        ligne.OpenComponent<MudTd>(38);
                        ligne.AddComponentParameter(39, "Class", "placement-contenu");
                        ligne.AddComponentParameter(40, "DataLabel", Resources.PreparerLibelleTableauNom);
                        ligne.AddAttribute(41, "ChildContent", (RenderFragment)(td =>
                        {
                            td.OpenComponent<MudItem>(42);
                            td.AddComponentParameter(43, "Class", "styleLibelle");
                            td.AddAttribute(44, "ChildContent", (RenderFragment)(conteneur =>
                            {
                                conteneur.OpenComponent<MudItem>(45);
                                conteneur.AddComponentParameter(46, "Style", "display: inline-flex");
                                conteneur.AddAttribute(47, "ChildContent", (RenderFragment)(contenu =>
                                {
                                    contenu.OpenComponent<MudIcon>(48);
                                    contenu.AddComponentParameter(49, "Icon", "<path d=\"M12.96 9.12h5.28l-5.28-5.28v5.28zM6.24 2.4h7.68l5.76 5.76v11.52c0 1.060-0.86 1.92-1.92 1.92v0h-11.52c-1.066 0-1.92-0.864-1.92-1.92v-15.36c0-1.066 0.854-1.92 1.92-1.92zM14.88 17.76v-1.92h-8.64v1.92h8.64zM17.76 13.92v-1.92h-11.52v1.92h11.52z\"/>");
                                    contenu.CloseComponent();
                                    contenu.AddMarkupContent(50, "\r\n                                ");
                                    contenu.OpenComponent<MudItem>(51);
                                    contenu.AddComponentParameter(52, "Style", "margin-top: auto; margin-bottom: auto;");
                                    contenu.AddAttribute(53, "ChildContent", (RenderFragment)(libelle => libelle.AddContent(54, context.Libelle)));
                                    contenu.CloseComponent();
                                }));
                                conteneur.CloseComponent();
                            }));
                            td.CloseComponent();
                        }));
                        ligne.CloseComponent();
                        // The cell is emitted whenever the column exists, even if it stays empty,
                        // so rows without the sae flag keep their actions under the Actions
                        // header.
                        if (TransfertSae != null)
                        {
                            ligne.OpenComponent<MudTd>(55);
                            ligne.AddAttribute(56, "ChildContent", (RenderFragment)(td =>
                            {
                                if (context.sae)
                                {
                                    td.OpenComponent<MudTooltip>(57);
                                    // The tooltip text and the icon's colour and shape all come
                                    // from TransfertSae, so every flagged row shows the same
                                    // state.
                                    td.AddComponentParameter(58, "Text", EtatSae.ObtenirTooltipPourEtatExterne(TransfertSae));
                                    td.AddAttribute(59, "ChildContent", (RenderFragment)(infobulle =>
                                    {
                                        infobulle.OpenComponent<MudIcon>(60);
                                        infobulle.AddComponentParameter(61, "Color", EtatSae.ObtenirCouleur(TransfertSae.Etat));
                                        infobulle.AddComponentParameter(62, "Icon", EtatSae.ObtenirIconePourEtat(TransfertSae.Etat));
                                        infobulle.CloseComponent();
                                    }));
                                    td.CloseComponent();
                                }
                            }));
                            ligne.CloseComponent();
                        }
                        ligne.OpenComponent<MudTd>(63);
                        ligne.AddComponentParameter(64, "DataLabel", Resources.Actions);
                        ligne.AddAttribute(65, "ChildContent", (RenderFragment)(td =>
                        {
                            // Replaces all buttons with one spinner while the shared download flag
                            // is set. Returning early skips the loop.
                            if (TelechargementEnCours)
                            {
                                td.OpenComponent<MudProgressCircular>(66);
                                td.AddComponentParameter(67, "Color", Color.Default);
                                td.AddComponentParameter(68, "Size", Size.Small);
                                td.AddComponentParameter(69, "Indeterminate", true);
                                td.CloseComponent();
                                return;
                            }
                            // One tooltip and icon button per action, in list order, so the
                            // Dossier complet row shows the PDF button before the zip one.
                            foreach (var action in context.Actions)
                            {
                                td.OpenComponent<MudTooltip>(70);
                                // An action without its own label falls back to the row label.
                                // Example: the PDF action's tooltip uses Dossier complet au format
                                // PDF, lowercased by TooltipTelechargerAutreDocument.
                                td.AddComponentParameter(71, "Text", TooltipTelechargerAutreDocument(string.IsNullOrEmpty(action.Libelle) ? context.Libelle : action.Libelle));
                                td.AddAttribute(72, "ChildContent", (RenderFragment)(infobulle =>
                                {
                                    infobulle.OpenComponent<MudIconButton>(73);
                                    infobulle.AddComponentParameter(74, "Class", BoutonClassName(action.ClassName));
                                    // Touch start and click both invoke the same action method.
                                    // Passing this as the receiver makes the component re-render
                                    // around the handler, which is how the spinner appears while
                                    // Telecharger awaits.
                                    infobulle.AddComponentParameter(75, "ontouchstart", EventCallback.Factory.Create<TouchEventArgs>(this, action.Method));
                                    infobulle.AddComponentParameter(76, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, action.Method));
                                    infobulle.AddComponentParameter(77, "Icon", action.Icon);
                                    infobulle.AddComponentParameter(78, "Size", Size.Small);
                                    infobulle.CloseComponent();
                                }));
                                td.CloseComponent();
                            }
                        }));
                        ligne.CloseComponent();
                    }));
                    liste.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        }
        // CSS for this component, emitted as raw markup on every render. styleLibelle and
        // placement-contenu style the label cell, and placementBoutonActions the buttons built
        // above.
        builder.AddMarkupContent(79, "<style>\r\n    .styleLibelle {\r\n        margin-top: auto;\r\n        margin-bottom: auto;\r\n        padding-left: 5px;\r\n        width: 100%;\r\n    }\r\n\r\n    .placement-contenu {\r\n        overflow-wrap: anywhere;\r\n    }\r\n\r\n    .placement-contenu-mobile {\r\n        overflow-wrap: anywhere;\r\n        text-align: right;\r\n        padding-right: 30px;\r\n    }\r\n\r\n    .mes-documents {\r\n        max-height: 30vh;\r\n        overflow: auto;\r\n    }\r\n\r\n    .info-historiques-consultation {\r\n        max-height: 37vh;\r\n        overflow-y: auto;\r\n    }\r\n\r\n    .placementBoutonActions {\r\n        text-align: center;\r\n    }\r\n</style>");
    }
}
