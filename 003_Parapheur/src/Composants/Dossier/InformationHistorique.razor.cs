/*
 * Renders the history panel of a parapheur folder. When parameters arrive it sorts the folder's
 * history entries into a document-change list and a circuit-change list, and it pairs each
 * observer to inform with a user of the organisation. BuildRenderTree then reads these three lists
 * on every render and draws up to three MudBlazor sections by hand. Each section is built by
 * AfficherSection around a fragment from ListeHistoriques or ListeObservateurs. Rows share
 * AfficherUtilisateur, and observer rows add AfficherIndicateur tooltips. The inline style block
 * is emitted last, after the sections.
 */
using TypeHistorique = Module.Parapheur.Modeles.Historique.TypeHistorique;
using Authentification.Store;
using Fluxor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Configuration;
using Module.Parapheur.Helpers;
using Module.Parapheur.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Parapheur.Composants.Dossier
{
    using Historique = Module.Parapheur.Modeles.Historique;
    public class InformationHistorique : ComponentBase
    {
        /// <summary>
        /// SVG markup strings given to MudIcon as its Icon value by ListeObservateurs, one for each
        /// observer notification flag.
        /// </summary>
        private const string IconeDebutTraitement = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M20 12l-1.41-1.41L13 16.17V4h-2v12.17l-5.58-5.59L4 12l8 8 8-8z\"/>";
        private const string IconeFinTraitement = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M4 12l1.41 1.41L11 7.83V20h2V7.83l5.58 5.59L20 12l-8-8-8 8z\"/>";
        private const string IconeAccesSuivi = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/><path d=\"M19,3H5C3.89,3,3,3.9,3,5v14c0,1.1,0.89,2,2,2h14c1.1,0,2-0.9,2-2V5C21,3.9,20.11,3,19,3z M19,19H5V7h14V19z M13.5,13 c0,0.83-0.67,1.5-1.5,1.5s-1.5-0.67-1.5-1.5c0-0.83,0.67-1.5,1.5-1.5S13.5,12.17,13.5,13z M12,9c-2.73,0-5.06,1.66-6,4 c0.94,2.34,3.27,4,6,4s5.06-1.66,6-4C17.06,10.66,14.73,9,12,9z M12,15.5c-1.38,0-2.5-1.12-2.5-2.5c0-1.38,1.12-2.5,2.5-2.5 c1.38,0,2.5,1.12,2.5,2.5C14.5,14.38,13.38,15.5,12,15.5z\"/></g>";

        /// <summary>
        /// Emitted as a raw style block at the end of every render. The .historique rule gives each
        /// row its grey rounded box, and .info-historiques-document limits a section's list to 37%
        /// of the viewport height with vertical scrolling.
        /// </summary>
        private const string Styles = "<style>\r\n    .text-bold {\r\n        font-weight: bold;\r\n    }\r\n\r\n    .historique {\r\n        padding-top: 8px;\r\n        padding-bottom: 8px;\r\n        background-color: #efefef;\r\n        color: var(--text-color-drag-and-drop-documents) !important;\r\n        border-radius: var(--mud-default-borderradius);\r\n    }\r\n\r\n    .info-historiques-document {\r\n        max-height: 37vh;\r\n        overflow-y: auto;\r\n    }\r\n</style>";

        [Parameter]
        public Modeles.Parapheur Parapheur { get; set; }
        [Parameter]
        public EtatDossier Etat { get; set; }
        [Parameter]
        public List<Utilisateur> UtilisateursOrganisation { get; set; } = new();

        /// <summary>
        /// These lists are derived from Parapheur in OnParametersSetAsync and only read during
        /// rendering.
        /// </summary>
        private List<Historique> HistoriquesDocument { get; set; } = new();
        private List<Historique> HistoriquesCircuit { get; set; } = new();
        private List<Modeles.ActeurHorsCircuit> UtilisateursAInformer { get; set; } = new();

        [Inject]
        private IState<AuthentificationState> AuthentificationState { get; set; }
        [Inject]
        private Partage.Helpers.Avatar Avatar { get; set; }
        [Inject]
        private IConfiguration Configuration { get; set; }
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Blazor calls this every time the parent supplies parameters. With no Parapheur it
        /// returns at once and rebuilds nothing.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {
            if (this.Parapheur == null)
            {
                return;
            }
            
            // The three lists must be emptied first because the processing methods only append.
            // Without this step, each new parameter set would add every entry a second time.
            HistoriquesDocument.Clear();
            HistoriquesCircuit.Clear();
            UtilisateursAInformer.Clear();

            TraitementHistorique();
            
            await base.OnParametersSetAsync();
        }

        /// <summary>
        /// Walks Parapheur.Historiques in order and copies matching entries into the two lists.
        /// Each entry is tested against both conditions on its own enum value, so it lands in at
        /// most one list, and any other type is ignored. For example, entries typed Document,
        /// AjouterObservateur and Document give two document entries and one circuit entry, in
        /// their original order. The observer list is built afterwards.
        /// </summary>
        private void TraitementHistorique()
        {
            foreach (var historique in this.Parapheur.Historiques)
            {
                if (historique.Type == TypeHistorique.Document)
                {
                    HistoriquesDocument.Add(historique);
                }

                if (historique.Type is TypeHistorique.ModifierCircuit or TypeHistorique.AjouterObservateur)
                {
                    HistoriquesCircuit.Add(historique);
                }
            }
            
            TraitementPersonneAInformer();
        }

        /// <summary>
        /// Nothing is added when either the folder's observers or the organisation's users are
        /// empty.
        /// </summary>
        private void TraitementPersonneAInformer()
        {
            if (this.Parapheur.UtilisateursAInformer.Any() && UtilisateursOrganisation.Any())
            {
                // Observers whose UtilisateurId matches no organisation user are dropped. Because
                // of that filter, the FirstOrDefault lookup always finds a user, and the first one
                // wins if identifiers repeat. For example, observers 5 and 9 with organisation
                // users 5 and 7 yield one ActeurHorsCircuit, for user 5.
                UtilisateursAInformer
                    .AddRange(this.Parapheur.UtilisateursAInformer.Cast<ActeurHorsCircuitParapheur>()
                        .Where(observateur =>
                            UtilisateursOrganisation.Any(u => u.Identifiant == observateur.UtilisateurId))
                        .Select(observateur =>
                            new ActeurHorsCircuit(
                                UtilisateursOrganisation.FirstOrDefault(d => d.Identifiant == observateur.UtilisateurId),
                                observateur)));
            }
        }

        private bool ModificationsAutorisees()
        {
            var authentificationState = AuthentificationState.Value.Authentification;
            return !(Etat == EtatDossier.Suivi && 
                     ParapheurHelper.UtilisateurFaitPartiDesObservateursAvecSuivi(UtilisateursAInformer, authentificationState.Utilisateur));
        }

        /// <summary>
        /// Each section sits in its own region (0, 1, 2), so the sequence numbers used inside the
        /// helpers can restart at 0 without clashing. The two history sections need a Parapheur
        /// with at least one history entry. The observer section depends only on the observer list.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (this.Parapheur != null && this.Parapheur.Historiques.Any())
            {
                if (HistoriquesDocument.Any())
                {
                    builder.OpenRegion(0);
                    AfficherSection(builder, Resources.UtilisateursModificationDoc, "\r\n<br>\r\n", ListeHistoriques(HistoriquesDocument));
                    builder.CloseRegion();
                }

                if (HistoriquesCircuit.Any())
                {
                    builder.OpenRegion(1);
                    AfficherSection(builder, Resources.UtilisateursModificationCircuit, "\r\n<br>\r\n", ListeHistoriques(HistoriquesCircuit));
                    builder.CloseRegion();
                }
            }

            if (UtilisateursAInformer.Any())
            {
                builder.OpenRegion(2);
                // The observer title gets two line breaks before its list, the history titles only
                // one.
                AfficherSection(builder, Resources.Observateurs, "\r\n<br>\r\n<br>\r\n", ListeObservateurs());
                builder.CloseRegion();
            }

            builder.AddMarkupContent(3, Styles);
        }

        /// <summary>
        /// Nests MudItem, MudGrid, MudItem, a primary h6 title, the separator markup, then a
        /// MudItem holding the content. Each ChildContent is a separate fragment, so the sequence
        /// numbers only need to be stable within that code.
        /// </summary>
        private static void AfficherSection(RenderTreeBuilder builder, string titre, string separation, RenderFragment contenu)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "xs", 12);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(grille =>
            {
                grille.OpenComponent<MudGrid>(3);
                grille.AddComponentParameter(4, "Class", "ml-1");
                grille.AddComponentParameter(5, "Style", "width: 95%;");
                grille.AddAttribute(6, "ChildContent", (RenderFragment)(ligne =>
                {
                    ligne.OpenComponent<MudItem>(7);
                    ligne.AddComponentParameter(8, "xs", 12);
                    ligne.AddAttribute(9, "ChildContent", (RenderFragment)(bloc =>
                    {
                        bloc.OpenComponent<MudText>(10);
                        bloc.AddComponentParameter(11, "Typo", Typo.h6);
                        bloc.AddComponentParameter(12, "Color", Color.Primary);
                        bloc.AddAttribute(13, "ChildContent", (RenderFragment)(texte => texte.AddContent(14, titre)));
                        bloc.CloseComponent();
                        bloc.AddMarkupContent(15, separation);
                        bloc.OpenComponent<MudItem>(16);
                        // On mobile the content spans all 12 grid columns, otherwise 6. The class
                        // switches with it, and only the non-mobile class has a rule in Styles.
                        bloc.AddComponentParameter(17, "xs", Ui.EstMobile() ? 12 : 6);
                        bloc.AddComponentParameter(18, "Class", Ui.EstMobile() ? "info-historiques-document-mobile" : "info-historiques-document");
                        bloc.AddAttribute(19, "ChildContent", contenu);
                        bloc.CloseComponent();
                    }));
                    ligne.CloseComponent();
                }));
                grille.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that captures the given list, so the list is read when the fragment
        /// renders, not when this method runs. Reusing sequence numbers 0 to 3 on every loop pass
        /// is how Blazor expects repeated content, since it compares the frames by position.
        /// </summary>
        private RenderFragment ListeHistoriques(List<Historique> historiques) => liste =>
        {
            foreach (var item in historiques)
            {
                liste.OpenComponent<MudItem>(0);
                liste.AddComponentParameter(1, "Style", "margin-bottom: 10px; margin-right: 5px;");
                liste.AddComponentParameter(2, "Class", "d-flex historique");
                liste.AddAttribute(3, "ChildContent", (RenderFragment)(colonne =>
                {
                    colonne.OpenComponent<MudItem>(4);
                    colonne.AddComponentParameter(5, "xs", 10);
                    colonne.AddAttribute(6, "ChildContent", (RenderFragment)(ligne =>
                    {
                        ligne.OpenComponent<MudItem>(7);
                        ligne.AddComponentParameter(8, "Class", "d-flex pl-4");
                        ligne.AddComponentParameter(9, "Style", "margin: auto; align-items: center;");
                        ligne.AddAttribute(10, "ChildContent", (RenderFragment)(contenu =>
                            AfficherUtilisateur(contenu, item.Utilisateur.Identifiant, texte =>
                            {
                                texte.AddContent(0, item.Utilisateur.Libelle);
                                texte.AddContent(1, " - ");
                                // The stored date is converted to the local time of the process
                                // doing the rendering before it is displayed.
                                texte.AddContent(2, item.Date.ToLocalTime());
                            })));
                        ligne.CloseComponent();
                    }));
                    colonne.CloseComponent();
                }));
                liste.CloseComponent();
            }
        };

        /// <summary>
        /// Each observer row puts the avatar and user name on one side and the notification icons
        /// on the other, pushed apart by justify-space-between. This list shows NomUtilisateur,
        /// where the history list shows Libelle.
        /// </summary>
        private RenderFragment ListeObservateurs() => liste =>
        {
            foreach (var item in UtilisateursAInformer)
            {
                liste.OpenComponent<MudItem>(0);
                liste.AddComponentParameter(1, "Style", "margin-bottom: 10px; margin-right: 5px;");
                liste.AddComponentParameter(2, "Class", "d-flex historique justify-space-between");
                liste.AddAttribute(3, "ChildContent", (RenderFragment)(ligne =>
                {
                    ligne.OpenComponent<MudItem>(4);
                    ligne.AddComponentParameter(5, "Class", "d-flex pl-2");
                    ligne.AddComponentParameter(6, "Style", "align-items: center;");
                    ligne.AddAttribute(7, "ChildContent", (RenderFragment)(contenu =>
                        AfficherUtilisateur(contenu, item.Utilisateur.Identifiant, texte =>
                            texte.AddContent(0, item.Utilisateur.NomUtilisateur))));
                    ligne.CloseComponent();
                    ligne.AddMarkupContent(8, "\r\n");
                    ligne.OpenComponent<MudItem>(9);
                    ligne.AddComponentParameter(10, "Class", "d-flex align-center pr-2");
                    ligne.AddAttribute(11, "ChildContent", (RenderFragment)(indicateurs =>
                    {
                        // Icons appear in a fixed order: start of processing, end of processing,
                        // then follow-up access. Each sits in its own region, so a missing earlier
                        // icon does not shift the sequence numbers of later ones when Blazor
                        // compares renders.
                        if (item.MailDebutTraitement)
                        {
                            indicateurs.OpenRegion(0);
                            AfficherIndicateur(indicateurs, Resources.ObservateursInformerDebutTraitement, IconeDebutTraitement);
                            indicateurs.CloseRegion();
                        }

                        if (item.MailFinTraitement)
                        {
                            indicateurs.OpenRegion(1);
                            AfficherIndicateur(indicateurs, Resources.ObservateursInformerFinTraitement, IconeFinTraitement);
                            indicateurs.CloseRegion();
                        }

                        if (item.AccesSuivi)
                        {
                            indicateurs.OpenRegion(2);
                            AfficherIndicateur(indicateurs, Resources.ObservateursAccesSuivi, IconeAccesSuivi);
                            indicateurs.CloseRegion();
                        }
                    }));
                    ligne.CloseComponent();
                }));
                liste.CloseComponent();
            }
        };

        /// <summary>
        /// Draws a small avatar, with its image URL taken from the injected Avatar helper for the
        /// given identifier, then a body2 text whose content comes from the caller's fragment. Both
        /// ListeHistoriques and ListeObservateurs use this, so the two lists look alike.
        /// </summary>
        private void AfficherUtilisateur(RenderTreeBuilder builder, long identifiant, RenderFragment texte)
        {
            builder.OpenComponent<MudAvatar>(0);
            builder.AddComponentParameter(1, "Class", "mr-1 mt-1");
            builder.AddComponentParameter(2, "Image", Avatar.ObtenirUrl(identifiant, true));
            builder.AddComponentParameter(3, "Size", Size.Small);
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n");
            builder.OpenComponent<MudText>(5);
            builder.AddComponentParameter(6, "Class", "ml-1");
            builder.AddComponentParameter(7, "Typo", Typo.body2);
            builder.AddComponentParameter(8, "Style", "text-align: left;");
            builder.AddAttribute(9, "ChildContent", texte);
            builder.CloseComponent();
        }

        /// <summary>
        /// Wraps a default-coloured MudIcon built from the given SVG markup in a tooltip shown
        /// above it with the given text.
        /// </summary>
        private static void AfficherIndicateur(RenderTreeBuilder builder, string texte, string icone)
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "Text", texte);
            builder.AddComponentParameter(2, "Placement", Placement.Top);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudIcon>(4);
                contenu.AddComponentParameter(5, "Icon", icone);
                contenu.AddComponentParameter(6, "Color", Color.Default);
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }

}
