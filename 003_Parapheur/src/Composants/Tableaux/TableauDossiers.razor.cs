/*
 * Shows the user's dossiers in a Syncfusion grid whose columns are built in code rather than in
 * markup. OnInitialized reads the page's state enum to set the grid Id and the column options.
 * BuildRenderTree then hands AjouterColonnes to the base grid as its content. AjouterColonnes adds
 * only the columns whose option flag is set, and each column gets a tooltip header and a cell
 * template. The cell templates highlight the page's search text and open the dossier when clicked.
 * Before the base filters run, AppliquerLesFiltres narrows the rows by the page's selected state
 * labels and nature.
 */
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Components.Web;
using Module.Parapheur.Composants.Pages;
using Module.Parapheur.Modeles;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Syncfusion.Blazor.Grids;
using Module.Parapheur.Composants.Dossier;
using Module.Parapheur.ClientApi;
using static Module.Parapheur.Modeles.Circuit;
using Partage.Composants.Helpers;
using Fluxor;
using Partage.Composants.Tableau;

namespace Module.Parapheur.Composants.Tableaux
{
    using Dossier = Module.Parapheur.Modeles.Dossier;

    /// <summary>
    /// classe générique TableauDossiers
    /// </summary>
    /// <typeparam name="TItem">dossier</typeparam>
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Dossier
    {
        /// <summary>
        /// Typed view of the base page. Both directions use an as-conversion, so the getter yields
        /// null when the base page is not this module's PageBase. Most methods below read the
        /// search text, mode, filters and state enum through it.
        /// </summary>
        private PageBase Page
        {
            get => base.Page as PageBase;
            set => base.Page = value as Partage.Composants.PageBase<TItem>;
        }

        /// <summary>
        /// Hides the base Options with the module-specific type. AjouterColonnes reads every column
        /// flag through this property, and OnInitialized assigns it from the page.
        /// </summary>
        public new OptionsListeDossiers Options   
        {
            get => base.Options as OptionsListeDossiers;
            set => base.Options = value;
        }

        /// <summary>
        /// Used only by FiltrerSurNature to turn the page's nature identifier into the label the
        /// grid filters on.
        /// </summary>
        [Inject]
        private Natures ClientNature { get; set; }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Picks the image URL for a step avatar. A step sent to a Fonction held by exactly one
        /// user shows that user's picture, built from an "idUsr=" parameter with the single id. Any
        /// other case uses the step's own ParamUrl: a step of another category, or a Fonction held
        /// by zero or by several users (for example three). ObtenirClassAvatar makes the same
        /// one-user split, so the CSS class matches the picture.
        /// </summary>
        private string ObtenirAvatar(Avatar etape)
        {
            if (etape.Destinataire != (int)CategorieDestinataire.Fonction) return Avatar.ObtenirUrlViaParam(paramUrl: etape.ParamUrl);
            if (etape.IdsUtilisateurFonction.Count != 1) return Avatar.ObtenirUrlViaParam(paramUrl: etape.ParamUrl);
            var image = Avatar.ObtenirUrlViaParam(paramUrl: $"idUsr={etape.IdsUtilisateurFonction.FirstOrDefault()}").ToString();
            return image;
        }

        /// <summary>
        /// A non-empty comment takes precedence and is shown as the reason. A null or empty comment
        /// falls back to the state label.
        /// </summary>
        public string GetToolTipEtatDossier(Dossier dossier)
        {
            if (!string.IsNullOrEmpty(dossier.Commentaire)) return "Motif : " + dossier.Commentaire;
            return dossier.EtatLibelle;
        }

        /// <summary>
        /// Permet d'afficher les étapes en cours
        /// </summary>
        /// <param name="dossier"></param>
        /// <returns></returns>
        private bool AfficherEtapeEnCours(Dossier dossier)
        {
            // A dossier with no current step never renders that cell, whatever its state.
            if (dossier.EtapeEnCours == null) return false;
            
            // Dossiers in preparation or closed hide their current step even when one is set.
            // Every other state shows it.
            switch ((EtatDossier)dossier.Etat)
            {
                case EtatDossier.EnPreparation:
                    return false;
                case EtatDossier.Cloturer:
                    return false;
                default:
                    return true;
            }
        }

        /// <summary>
        /// Label of the overflow bubble, taken as the total count minus the number of avatars
        /// actually drawn. For example, with MaxAvatarGroupe at 3 and 7 steps, it gives "+4".
        /// </summary>
        private string TexteMaxAvatar(int countList)
        {
            return "+" + (countList - MaxAvatarGroupe);
        }

        public override async Task AppliquerLesFiltres()
        {
            // Outside table mode none of the filters apply, including the base ones.
            if (!Page.ModeTableau) return;

            // State labels are filtered first, then the nature, and only then do the base filters
            // run.
            await FiltrerSurEtats();
            await FiltrerSurNature();
            await base.AppliquerLesFiltres();
        }

        /// <summary>
        /// Applique les filtres de recherche sur les états
        /// </summary>
        private async Task FiltrerSurEtats()
        {
            // The table-mode check is repeated here, and a null or empty list of state labels adds
            // no filter.
            if (Page.ModeTableau
                && Page.FiltreEtatsTextuels?.Any() == true)
            {
                // Filters the EtatLibelle column with "equal" against each selected label, joined
                // by "or", so a row matching any one label stays. The field name comes from a
                // property expression, so renaming the property keeps the filter pointed at it.
                await DefaultGrid.FilterByColumnAsync(
                        fieldName: Partage.Helpers.PropertyUtils.GetPropertyName(() => new Dossier().EtatLibelle),
                        filterOperator: "equal",
                        filterValue: Page.FiltreEtatsTextuels,
                        predicate: "or"
                    );

            }
        }

        /// <summary>
        /// Applique les filtres de recherche sur les natures
        /// </summary>
        private async Task FiltrerSurNature()
        {
            // Only a present, strictly positive nature identifier triggers the lookup, so null and
            // 0 are skipped.
            if (
                    Page.ModeTableau
                    && Page.IdentifiantNature != null
                    && Page.IdentifiantNature > 0
               )
            {
                // The grid holds nature labels, not ids, so the id must first be resolved through
                // the injected client before filtering.
                var nature = await ClientNature.ObtenirNature(Page.IdentifiantNature.Value);
                // An unknown nature or one with an empty label adds no filter, rather than
                // filtering on an empty value.
                if (nature != null && !string.IsNullOrEmpty(nature.Libelle))
                {
                    await DefaultGrid.FilterByColumnAsync(
                        fieldName: Partage.Helpers.PropertyUtils.GetPropertyName(() => new Dossier().LibelleNature),
                        filterOperator: "equal",
                        filterValue: nature.Libelle
                        );
                }
            }
        }

        /// <summary>
        /// The model label "Aucun" is replaced by the localized label for a custom circuit. Every
        /// other label, null included, passes through unchanged.
        /// </summary>
        private string LibelleModele(Dossier dossier)
        {
            string str = dossier.LibelleModele;
            if (str == "Aucun")
            {
                str = Resources.LibelleModelePersonalise;
            }
            return str;
        }
        
        

        protected override void OnInitialized()
        {
            // Id and Options are both chosen from the page's state and set before
            // base.OnInitialized runs. Each state tab therefore gets its own grid id and column
            // set.
            Id = ObtenirId(Page.EtatEnum);
            Options = Page.ObtenirOptions(Page.EtatEnum);
            // Only the closed-dossiers table clears the page's loading flag here and swaps in the
            // shared empty-table text.
            if (Page.EtatEnum == EtatDossier.Cloturer)
            {
                Page.Chargement = false;
                TexteTableauVide = Partage.Composants.PartageResources.TexteAfficheTableauVide;
            }
            base.OnInitialized();
        }

        /// <summary>
        /// Maps a state to a grid id, for example EnAttenteVisa gives "parapheurTableauViser". Any
        /// unlisted state leaves the suffix empty, so the result is just "parapheur".
        /// </summary>
        private string ObtenirId(EtatDossier etat)
        {
            string id = etat switch
            {
                EtatDossier.EnAttenteDeSignature => "TableauSigner",
                EtatDossier.EnAttenteVisa => "TableauViser",
                EtatDossier.EnPreparation => "TableauPreparer",
                EtatDossier.Cloturer => "TableauHistorique",
                EtatDossier.Suivi => "TableauSuivi",
                _ => "",
            };
            return "parapheur" + id;
        }

        /// <summary>
        /// The Alt* helpers fill a resource format string with the person's or step's tooltip text,
        /// which becomes the alt text of its avatar image.
        /// </summary>
        private string AltRedacteur(Dossier dossier)
        {
            return string.Format(Partage.Composants.PartageResources.AltAvatarRedacteur, dossier.Redacteur.Tooltip);
        }

        private string AltReferent(Dossier dossier)
        {
            return string.Format(Partage.Composants.PartageResources.AltAvatarReferent, dossier.Referent.Tooltip);
        }

        private string AltEtapePrecedente(Avatar etape)
        {
            return string.Format(Resources.AltEtapePrecedente, etape.Tooltip);
        }

        private string AltEtapeEnCours(Avatar etape)
        {
            return string.Format(Resources.AltEtapeEncours, etape.Tooltip);
        }

        private string AltEtapeSuivante(Avatar etape)
        {
            return string.Format(Resources.AltEtapeSuivante, etape.Tooltip);
        }

        /// <summary>
        /// Chooses the avatar CSS class from the recipient category. Utilisateur, Redacteur and
        /// Referent share one class. A Fonction held by exactly one user gets its own class,
        /// mirroring ObtenirAvatar, and unknown categories get "avatar-etape".
        /// </summary>
        private string ObtenirClassAvatar(Avatar etape)
        {
            return ((CategorieDestinataire)etape.Destinataire) switch
            {
                CategorieDestinataire.Utilisateur => "avatar-etape-utilisateur",
                CategorieDestinataire.Redacteur => "avatar-etape-utilisateur",
                CategorieDestinataire.Referent => "avatar-etape-utilisateur",
                CategorieDestinataire.Service => "avatar-etape-service",
                CategorieDestinataire.Fonction 
                    => etape.IdsUtilisateurFonction.Count == 1 ?  "avatar-etape-utilisateur-fonction" : "avatar-etape-fonction",
                CategorieDestinataire.Hierarchie => "avatar-etape-hierarchie",
                CategorieDestinataire.ActeurExterne => "avatar-etape-acteur-externe",
                CategorieDestinataire.SignatureCachet => "avatar-etape-signature-cachet",
                CategorieDestinataire.EmplacementLibre => "avatar-etape-emplacement-libre",
                _ => "avatar-etape",
            };
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // ChildContent is reassigned on every render, so the column set always reflects the
            // current Options when the base grid renders.
            ChildContent = AjouterColonnes;
            base.BuildRenderTree(builder);
        }

        /// <summary>
        /// Construit les colonnes du tableau selon les options
        /// </summary>
        private void AjouterColonnes(RenderTreeBuilder builder)
        {
            // Each column is wrapped in its own region with a fixed number from 1 to 19.
            // Render-tree sequence numbers therefore stay stable when options add or remove
            // columns between renders.
            if (Options.Nature)
            {
                AjouterColonne(builder, 1, "LibelleNature", Resources.Nature, "30",
                    PourDossier(dossier => TexteOuvrable(dossier, dossier.LibelleNature)));
            }

            if (Options.Nom)
            {
                AjouterColonne(builder, 2, "Libelle", Resources.NomDossier, "45",
                    PourDossier(CelluleNom));
            }

            if (Options.DateCreation)
            {
                AjouterColonne(builder, 3, "DateTimeCreation", Resources.ListeDossierDateCrea, "45",
                    PourDossier(dossier => CelluleDate(dossier, dossier.DateCreationToolTip, dossier.DateCreationFormatee)),
                    date: true);
            }

            // In the light version, several columns are never added whatever their option says:
            // limit date, issuing service, referent, model, responsible and the PES columns.
            if (Options.DateLimite && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                AjouterColonne(builder, 4, "DateTimeLimite", Resources.DateLimite, "45",
                    PourDossier(dossier => CelluleDate(dossier, dossier.DateLimiteToolTip, dossier.DateLimiteFormatee)),
                    date: true);
            }

            if (Options.LibelleServiceEmetteur && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                AjouterColonne(builder, 5, "LibelleServiceEmetteur", Resources.LibelleServiceEmetteur, "30",
                    PourDossier(dossier => TexteOuvrable(dossier, dossier.LibelleServiceEmetteur)));
            }

            if (Options.Redacteur)
            {
                // The writer is split into two columns: a non-filterable avatar column and a
                // filterable name column. Both start hidden.
                AjouterColonne(builder, 6, "IdRedacteur", Resources.ListeImgRedacteur, "45",
                    PourDossier(dossier => CelluleAvatarResponsable(dossier.Redacteur.Tooltip, dossier.Redacteur.IdentifiantResponsable, AltRedacteur(dossier))),
                    visible: false, filtrable: false);
                AjouterColonne(builder, 7, "LibelleRedacteur", Resources.ListeNomRedacteur, "50",
                    PourDossier(dossier => TexteOuvrable(dossier, dossier.Redacteur.Tooltip)),
                    visible: false);
            }

            if (Options.Referent && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                // The referent gets the same pair of columns as the writer, but both are visible
                // by default.
                AjouterColonne(builder, 8, "IdReferent", Resources.ListeImgReferent, "40",
                    PourDossier(dossier => CelluleAvatarResponsable(dossier.Referent.Tooltip, dossier.Referent.IdentifiantResponsable, AltReferent(dossier))),
                    filtrable: false);
                AjouterColonne(builder, 9, "LibelleReferent", Resources.ListeNomReferent, "45",
                    PourDossier(dossier => TexteOuvrable(dossier, dossier.Referent.Tooltip)));
            }

            if (Options.Modele && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                AjouterColonne(builder, 10, "LibelleModele", Resources.ModeleCircuit, "75",
                    PourDossier(dossier => TexteOuvrable(dossier, LibelleModele(dossier))),
                    visible: false);
            }

            if (Options.EtapesRealisees)
            {
                // Step collections are neither filterable nor sortable, because the bound fields
                // are lists rather than scalar values.
                AjouterColonne(builder, 11, "EtapePrecedentes", Resources.EtapesRealisees, "45",
                    PourDossier(CelluleEtapesPrecedentes),
                    filtrable: false, triable: false);
            }

            if (Options.EtapeEnCours)
            {
                AjouterColonne(builder, 12, "EtapeEnCoursLibelle", Resources.EtapeEnCours, "45",
                    PourDossier(CelluleEtapeEnCours));
            }

            if (Options.EtapesSuivantes)
            {
                AjouterColonne(builder, 13, "EtapesSuivantes", Resources.EtapesSuivantes, "40",
                    PourDossier(CelluleEtapesSuivantes),
                    filtrable: false, triable: false);
            }

            if (Options.EtatDossier)
            {
                AjouterColonne(builder, 14, "EtatLibelle", Resources.EtatDossier, "45",
                    PourDossier(CelluleEtat));
            }

            if (Options.Delegation)
            {
                // Delegation, responsible and the PES amount and count columns are plain text
                // without click-to-open, and all start hidden.
                AjouterColonne(builder, 15, "UtilisateurPossedeDroitParDelegationLibelle", Resources.Delegation, "80",
                    PourDossier(dossier => TexteSimple(dossier.UtilisateurPossedeDroitParDelegationLibelle)),
                    visible: false);
            }

            if (Options.Responsable && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                AjouterColonne(builder, 16, "Responsable", Resources.Responsable, "30",
                    PourDossier(dossier => TexteSimple(dossier.Responsable)),
                    visible: false, triable: false);
            }

            if (Options.Pes && !global::Module.Parapheur.Parapheur.VersionAllegee)
            {
                AjouterColonne(builder, 17, "MontantHtBordereau", Resources.MontantHT, "50",
                    PourDossier(dossier => TexteSimple(dossier.MontantHtBordereau)),
                    visible: false, triable: false);
                AjouterColonne(builder, 18, "NombrePiece", Resources.NombrePiece, "50",
                    PourDossier(dossier => TexteSimple(dossier.NombrePiece.ToString())),
                    visible: false, triable: false);
            }

            if (Options.Informations)
            {
                // The Informations column binds PossedeDateLimite as its field, but its cell
                // renders icons through CelluleInformations. It allows neither filtering nor
                // sorting.
                AjouterColonne(builder, 19, "PossedeDateLimite", Resources.Informations, "30",
                    PourDossier(CelluleInformations),
                    filtrable: false, triable: false);
            }
        }

        /// <summary>
        /// Emits one GridColumn inside the given region. Visible, filtering and sorting are sent
        /// only when the caller gives a value, so otherwise the grid's own defaults apply. When
        /// date is set, the column gets a day/month/year hour:minute format and the Date type.
        /// </summary>
        private void AjouterColonne(RenderTreeBuilder builder, int region, string champ, string entete, string largeur,
            RenderFragment<object> modele, bool? visible = null, bool? filtrable = null, bool? triable = null, bool date = false)
        {
            builder.OpenRegion(region);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", champ);
            builder.AddComponentParameter(2, "HeaderText", entete);
            builder.AddComponentParameter(3, "IsPrimaryKey", false);
            builder.AddComponentParameter(4, "Width", largeur);
            if (visible.HasValue)
            {
                builder.AddComponentParameter(5, "Visible", visible.Value);
            }
            if (filtrable.HasValue)
            {
                builder.AddComponentParameter(6, "AllowFiltering", filtrable.Value);
            }
            if (triable.HasValue)
            {
                builder.AddComponentParameter(7, "AllowSorting", triable.Value);
            }
            if (date)
            {
                builder.AddComponentParameter(8, "Format", "dd/MM/yyyy HH:mm");
                builder.AddComponentParameter(9, "Type", ColumnType.Date);
            }
            // The header is always rendered through EnteteColonne, which wraps the column label in
            // a tooltip.
            builder.AddComponentParameter(10, "HeaderTemplate", EnteteColonne(entete));
            builder.AddComponentParameter(11, "Template", modele);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Header template that ignores its context and shows the label inside a tooltip carrying
        /// that same label, so truncated headers can still be read.
        /// </summary>
        private static RenderFragment<object> EnteteColonne(string libelle)
        {
            return context => builder =>
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddComponentParameter(1, "RootClass", "liste-dossier-root-header-tooltip");
                builder.AddComponentParameter(2, "Class", "liste-dossier-header-tooltip");
                builder.AddComponentParameter(3, "Text", libelle);
                builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudItem>(5);
                    item.AddComponentParameter(6, "ChildContent", (RenderFragment)(texte => texte.AddContent(7, libelle)));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            };
        }

        /// <summary>
        /// Rend le contenu d'une cellule uniquement pour un dossier
        /// </summary>
        private static RenderFragment<object> PourDossier(Func<Dossier, RenderFragment> contenu)
        {
            // The grid passes each row as object. A row that is not a Dossier renders an empty
            // cell instead of calling the content builder.
            return context => builder =>
            {
                if (context is Dossier dossier)
                {
                    builder.AddContent(0, contenu(dossier));
                }
            };
        }

        /// <summary>
        /// Wraps the open action for this dossier as a non-rendering handler, so the click itself
        /// does not force the grid component to re-render.
        /// </summary>
        private EventCallback<MouseEventArgs> OuvrirDossier(Dossier dossier)
        {
            return EventCallback.Factory.Create<MouseEventArgs>(this,
                EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem)));
        }

        /// <summary>
        /// Marks every match of the page's current search text inside the given text. All the text
        /// helpers below go through it.
        /// </summary>
        private RenderFragment Surligne(string texte) => builder =>
        {
            builder.OpenComponent<MudHighlighter>(0);
            builder.AddComponentParameter(1, "Text", texte);
            builder.AddComponentParameter(2, "HighlightedText", Page.Recherche);
            builder.CloseComponent();
        };

        /// <summary>
        /// Plain text, still highlighted, with no click handler.
        /// </summary>
        private RenderFragment TexteSimple(string texte) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "ChildContent", Surligne(texte));
            builder.CloseComponent();
        };

        /// <summary>
        /// Medium-weight body text used inside cells that handle the click themselves.
        /// </summary>
        private RenderFragment TexteGras(string texte) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Typo", Typo.body2);
            builder.AddComponentParameter(2, "Style", "font-weight:500");
            builder.AddComponentParameter(3, "ChildContent", Surligne(texte));
            builder.CloseComponent();
        };

        /// <summary>
        /// Bold, highlighted text carrying the row-openable class and its own click handler, so
        /// clicking the cell opens the dossier.
        /// </summary>
        private RenderFragment TexteOuvrable(Dossier dossier, string texte) => builder =>
        {
            builder.OpenComponent<MudText>(0);
            builder.AddComponentParameter(1, "Class", "row-openable");
            builder.AddComponentParameter(2, "onclick", OuvrirDossier(dossier));
            builder.AddComponentParameter(3, "Typo", Typo.body2);
            builder.AddComponentParameter(4, "Style", "font-weight:500");
            builder.AddComponentParameter(5, "ChildContent", Surligne(texte));
            builder.CloseComponent();
        };

        /// <summary>
        /// The popover showing the dossier identifier opens only when idDossierAffiche equals this
        /// row's identifier. The name below it opens the dossier on click.
        /// </summary>
        private RenderFragment CelluleNom(Dossier dossier) => builder =>
        {
            builder.OpenComponent<MudPopover>(0);
            builder.AddComponentParameter(1, "Class", "pr-2 pl-2");
            builder.AddComponentParameter(2, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(3, "Open", idDossierAffiche == dossier.Identifiant);
            builder.AddComponentParameter(4, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(5, dossier.Identifiant)));
            builder.CloseComponent();
            builder.OpenComponent<MudItem>(6);
            builder.AddComponentParameter(7, "Class", "row-openable");
            builder.AddComponentParameter(8, "onclick", OuvrirDossier(dossier));
            builder.AddComponentParameter(9, "ChildContent", TexteGras(dossier.Libelle));
            builder.CloseComponent();
        };

        /// <summary>
        /// The tooltip carries the full date text, while the cell shows the formatted date.
        /// </summary>
        private RenderFragment CelluleDate(Dossier dossier, string infoBulle, string texte) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "row-openable");
            builder.AddComponentParameter(2, "onclick", OuvrirDossier(dossier));
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTooltip>(4);
                item.AddComponentParameter(5, "Text", infoBulle);
                item.AddComponentParameter(6, "ChildContent", TexteGras(texte));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// The avatar image URL is built from the responsible's identifier. The tooltip repeats the
        /// name with search highlighting.
        /// </summary>
        private RenderFragment CelluleAvatarResponsable(string infoBulle, long identifiant, string alt) => builder =>
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "colonne-tableau-center");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTooltip>(3);
                item.AddComponentParameter(4, "TooltipContent", Surligne(infoBulle));
                item.AddComponentParameter(5, "ChildContent", (RenderFragment)(avatar =>
                {
                    avatar.OpenComponent<MudAvatar>(6);
                    avatar.AddComponentParameter(7, "Size", Size.Medium);
                    avatar.AddComponentParameter(8, "ChildContent", (RenderFragment)(image =>
                    {
                        image.OpenComponent<MudImage>(9);
                        image.AddComponentParameter(10, "Src", Avatar.ObtenirUrl(identifiant, true));
                        image.AddComponentParameter(11, "Alt", alt);
                        image.CloseComponent();
                    }));
                    avatar.CloseComponent();
                }));
                item.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// A step avatar whose tooltip text is split on ";" into one highlighted line per part. For
        /// example, "A;B" shows two lines.
        /// </summary>
        private RenderFragment AvatarEtape(Avatar etape, string alt) => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "Text", etape.Tooltip);
            builder.AddComponentParameter(2, "TooltipContent", (RenderFragment)(contenu =>
            {
                contenu.OpenElement(3, "div");
                foreach (string ligne in etape.Tooltip.Split(";"))
                {
                    contenu.OpenElement(4, "div");
                    contenu.AddContent(5, Surligne(ligne));
                    contenu.CloseElement();
                }
                contenu.CloseElement();
            }));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudAvatar>(7);
                avatar.AddComponentParameter(8, "Size", Size.Medium);
                avatar.AddComponentParameter(9, "ChildContent", (RenderFragment)(image =>
                {
                    image.OpenComponent<MudImage>(10);
                    // The image source and the class are chosen together, so a single-user
                    // Fonction gets both that user's picture and its own class.
                    image.AddComponentParameter(11, "Src", ObtenirAvatar(etape));
                    image.AddComponentParameter(12, "Alt", alt);
                    image.AddComponentParameter(13, "Class", ObtenirClassAvatar(etape));
                    image.CloseComponent();
                }));
                avatar.CloseComponent();
            }));
            builder.CloseComponent();
        };

        /// <summary>
        /// Avatar indiquant le nombre d'étapes non affichées
        /// </summary>
        private RenderFragment AvatarSupplementaire(string titre, IEnumerable<string> lignes, int nombre) => builder =>
        {
            // Overflow bubble: the tooltip shows the title, then one line per hidden step. The
            // bubble text is derived from the full step count, not the hidden count.
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "TooltipContent", (RenderFragment)(contenu =>
            {
                contenu.OpenElement(2, "div");
                contenu.AddContent(3, titre);
                contenu.AddContent(4, " :");
                contenu.CloseElement();
                foreach (string ligne in lignes)
                {
                    contenu.OpenElement(5, "div");
                    contenu.AddContent(6, ligne);
                    contenu.CloseElement();
                }
            }));
            builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(avatar =>
            {
                avatar.OpenComponent<MudAvatar>(8);
                avatar.AddComponentParameter(9, "Color", Color.Primary);
                avatar.AddComponentParameter(10, "Size", Size.Medium);
                avatar.AddComponentParameter(11, "ChildContent", (RenderFragment)(texte => texte.AddContent(12, TexteMaxAvatar(nombre))));
                avatar.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment CelluleEtapesPrecedentes(Dossier dossier) => builder =>
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Class", "avatar-group d-flex");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(groupe =>
            {
                var etapes = dossier.EtapePrecedentes;
                // With MaxAvatarGroupe at 3, up to 4 previous steps are drawn directly, so a
                // bubble never stands for a single step. With 6 steps, the bubble lists the oldest
                // 3 and shows "+3", followed by the 3 most recent avatars.
                if (etapes.Count > MaxAvatarGroupe + 1)
                {
                    // The bubble comes first here because older steps are the ones hidden. Each
                    // hidden step contributes its whole tooltip as one line.
                    groupe.AddContent(3, AvatarSupplementaire(Resources.EtapesPrecedentes,
                        etapes.Take(etapes.Count - MaxAvatarGroupe).Select(etape => etape.Tooltip),
                        etapes.Count));
                    foreach (Avatar etape in etapes.TakeLast(MaxAvatarGroupe))
                    {
                        groupe.AddContent(4, AvatarEtape(etape, AltEtapePrecedente(etape)));
                    }
                }
                else
                {
                    // Fewer than the threshold means TakeLast simply returns every step in order.
                    foreach (Avatar etape in etapes.TakeLast(MaxAvatarGroupe + 1))
                    {
                        groupe.AddContent(5, AvatarEtape(etape, AltEtapePrecedente(etape)));
                    }
                }
            }));
            builder.CloseComponent();
        };

        private RenderFragment CelluleEtapeEnCours(Dossier dossier) => builder =>
        {
            // Returns before opening any component, so hidden current steps leave the cell
            // completely empty.
            if (!AfficherEtapeEnCours(dossier)) return;

            builder.OpenComponent<MudItem>(0);
            builder.AddComponentParameter(1, "Class", "colonne-tableau-center");
            builder.AddComponentParameter(2, "ChildContent", AvatarEtape(dossier.EtapeEnCours, AltEtapeEnCours(dossier.EtapeEnCours)));
            builder.CloseComponent();
        };

        private RenderFragment CelluleEtapesSuivantes(Dossier dossier) => builder =>
        {
            builder.OpenComponent<MudContainer>(0);
            builder.AddComponentParameter(1, "Class", "avatar-group d-flex");
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(groupe =>
            {
                // Mirrors the previous-steps cell but keeps the earliest steps. With
                // MaxAvatarGroupe at 3 and 5 next steps, it draws 3 avatars, then a "+2" bubble at
                // the end.
                var etapes = dossier.EtapesSuivantes;
                if (etapes.Count <= MaxAvatarGroupe + 1)
                {
                    foreach (Avatar etape in etapes.Take(MaxAvatarGroupe + 1))
                    {
                        groupe.AddContent(3, AvatarEtape(etape, AltEtapeSuivante(etape)));
                    }
                }
                else
                {
                    foreach (Avatar etape in etapes.Take(MaxAvatarGroupe))
                    {
                        groupe.AddContent(4, AvatarEtape(etape, AltEtapeSuivante(etape)));
                    }
                    // Unlike the previous-steps bubble, each hidden next step's tooltip is split
                    // on ";", so a multi-line step adds several lines to the list.
                    groupe.AddContent(5, AvatarSupplementaire(Resources.EtapesSuivantes,
                        etapes.TakeLast(etapes.Count - MaxAvatarGroupe).SelectMany(etape => etape.Tooltip.Split(";")),
                        etapes.Count));
                }
            }));
            builder.CloseComponent();
        };

        private RenderFragment CelluleEtat(Dossier dossier) => builder =>
        {
            // The whole state cell sits in a clickable div that opens the dossier. It holds a
            // popover with the raw state value, open only when idDossierPourEtatAffiche matches
            // this row, and the state chip.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "onclick", OuvrirDossier(dossier));
            builder.OpenComponent<MudPopover>(2);
            builder.AddComponentParameter(3, "Class", "pr-2 pl-2");
            builder.AddComponentParameter(4, "AnchorOrigin", Origin.BottomLeft);
            builder.AddComponentParameter(5, "Open", idDossierPourEtatAffiche == dossier.Identifiant);
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)(contenu => contenu.AddContent(7, dossier.Etat)));
            builder.CloseComponent();
            builder.OpenComponent<MudChipDossierEtat>(8);
            builder.AddComponentParameter(9, "Dossier", dossier);
            builder.CloseComponent();
            builder.CloseElement();
        };

        /// <summary>
        /// Delegates the information icons entirely to IconesInformations, passing the dossier
        /// unchanged.
        /// </summary>
        private static RenderFragment CelluleInformations(Dossier dossier) => builder =>
        {
            builder.OpenComponent<IconesInformations>(0);
            builder.AddComponentParameter(1, "Dossier", dossier);
            builder.CloseComponent();
        };

    }
}
