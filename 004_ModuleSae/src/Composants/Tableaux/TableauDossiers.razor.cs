using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using Module.Sae.Composants.Pages;
using Module.Sae.Helpers;
using Module.Sae.Modeles;
using Syncfusion.Blazor.Grids;

namespace Module.Sae.Composants.Tableaux
{
    public class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Dossier
    {
        private const string FormatDate = "dd/MM/yyyy HH:mm:ss";

        [Inject] private ResourcesHelper ResourcesHelper { get; set; }
        public new OptionsListeDossiers Options
        {
            get { return base.Options as OptionsListeDossiers ?? null; }
            set { base.Options = value; }
        }

        private new PageBase Page
        {
            get { return base.Page as PageBase ?? null; }
            set { base.Page = value as Partage.Composants.PageBase<TItem>; }
        }

        [Inject] private NavigationManager navManager { get; set; }

        protected override void OnInitialized()
        {
            Id = ObtenirId(Page.EtatEnum);
            Options = Page.ObtenirOptions(Page.EtatEnum);
            base.OnInitialized();
        }

        public override async Task AppliquerLesFiltres()
        {
            if (!Page.ModeTableau)
            {
                return;
            }
            if (Page.FiltreEtatsTextuels.Any() || !string.IsNullOrEmpty(Page.FiltreNature)) 
            {
                await DefaultGrid.ClearFilteringAsync();
            }
            await FiltrerSurEtats();
        }

        private async Task FiltrerSurEtats()
        {
            // Permet de filtrer le Nom de la propriété plus tard et avoir un moyen de changer le nom facilement ici.
            var etatLibelle = PropertyUtils.GetPropertyName<string>(() => new Dossier().EtatLibelle);

            if (Page.FiltreEtatsTextuels?.Any() ?? false)
            {
                Page.FiltreEtatsTextuels = Page.FiltreEtatsTextuels.Select(f => f.Replace("%20", " ")).ToList();

                await DefaultGrid.FilterByColumnAsync(etatLibelle, "equal", Page.FiltreEtatsTextuels, "or");
            }
        }

        private string ObtenirTooltipStatut(Dossier dossier)
        {

            if (dossier.Statut == "closed")
            {
                return string.Format(Resources.StatutArchiveDateTooltip, dossier.DateMiseAjour.ToShortDateString());
            }
            else if (dossier.Statut == "erreur")
            {
                if (string.IsNullOrEmpty(dossier.Erreur))
                {
                    return Resources.StatutErreurTooltip;
                }
                else
                {
                    return dossier.Erreur;
                }
            }
            else
            {
                return string.Format(Resources.StatutExterne, Etat.ObtenirStatutTraduitPourStatutExterne(dossier.Statut));
            }

        }

        private string ObtenirId(EtatPage etat)
        {
            return $"saeTableau{etat}";
        }

        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            ChildContent = ConstruireColonnes;
            base.BuildRenderTree(__builder);
        }

        private void ConstruireColonnes(RenderTreeBuilder builder)
        {
            AjouterColonne(builder, 0, "Libelle", Partage.Composants.PartageResources.NomDuDossier, CelluleTexte(d => d.Libelle, "font-weight:500;"));
            AjouterColonne(builder, 1, "Nature", Partage.Composants.PartageResources.Nature, CelluleTexte(d => d.Nature));
            if (Options.IdentifiantParapheur)
            {
                AjouterColonne(builder, 2, "IdentifiantMessage", Resources.IdentifiantParapheur, CelluleTexte(d => d.IdentifiantMessage.ToString()));
            }
            if (Options.IdentifiantExterne)
            {
                AjouterColonne(builder, 3, "IdentifiantExterne", Resources.IdentifiantSparkArchives, CelluleTexte(d => d.IdentifiantExterne));
            }
            if (Options.StatutExterne)
            {
                AjouterColonne(builder, 4, "EtatLibelle", Partage.Composants.PartageResources.Statut, CelluleStatut());
            }
            if (Options.DateCreation)
            {
                AjouterColonne(builder, 5, "DateCreation", Partage.Composants.PartageResources.DateCreation, CelluleDate(d => d.DateCreation), FormatDate);
            }
            if (Options.DateModification)
            {
                AjouterColonne(builder, 6, "DateMiseAjour", Resources.DateModification, CelluleDate(d => d.DateMiseAjour), FormatDate);
            }
        }

        private void AjouterColonne(RenderTreeBuilder builder, int sequence, string champ, string titre, RenderFragment<object> template, string format = null)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<GridColumn>(0);
            builder.AddComponentParameter(1, "Field", champ);
            builder.AddComponentParameter(2, "HeaderText", titre);
            builder.AddComponentParameter(3, "IsPrimaryKey", false);
            builder.AddComponentParameter(4, "Width", "45");
            if (format != null)
            {
                builder.AddComponentParameter(5, "Format", format);
                builder.AddComponentParameter(6, "Type", ColumnType.Date);
            }
            builder.AddAttribute(7, "HeaderTemplate", EnteteColonne(titre));
            builder.AddAttribute(8, "Template", template);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private static RenderFragment<object> EnteteColonne(string titre) => context => builder =>
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddComponentParameter(1, "RootClass", "liste-dossier-root-header-tooltip");
            builder.AddComponentParameter(2, "Class", "liste-dossier-header-tooltip");
            builder.AddComponentParameter(3, "Text", titre);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<MudItem>(0);
                contenu.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, titre)));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        };

        private RenderFragment<object> CelluleTexte(Func<Dossier, string> texte, string style = "font-weight:500") => context => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<MudText>(0);
                builder.AddComponentParameter(1, "Typo", Typo.body2);
                builder.AddComponentParameter(2, "Style", style);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(contenu => AjouterSurlignage(contenu, texte(dossier))));
                builder.CloseComponent();
            }
        };

        private RenderFragment<object> CelluleStatut() => context => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<MudItem>(0);
                builder.AddComponentParameter(1, "Class", "text-center");
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudTooltip>(0);
                    item.AddComponentParameter(1, "Text", ObtenirTooltipStatut(dossier));
                    item.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
                    {
                        tooltip.OpenComponent<MudChip<string>>(0);
                        tooltip.AddComponentParameter(1, "Color", Etat.ObtenirCouleur(dossier.Statut));
                        tooltip.AddComponentParameter(2, "Size", Size.Small);
                        tooltip.AddAttribute(3, "ChildContent", (RenderFragment)(chip => chip.AddContent(0, Etat.ObtenirLibelle(dossier.Statut))));
                        tooltip.CloseComponent();
                    }));
                    item.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        private RenderFragment<object> CelluleDate(Func<Dossier, DateTime> date) => context => builder =>
        {
            if (context is Dossier dossier)
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddComponentParameter(1, "Text", date(dossier).ToShortDateString());
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<MudText>(0);
                    tooltip.AddComponentParameter(1, "Class", "row-openable");
                    tooltip.AddComponentParameter(2, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, EventUtil.AsNonRenderingEventHandler<MouseEventArgs>(ObtenirOpenAction(dossier as TItem))));
                    tooltip.AddComponentParameter(3, "Typo", Typo.body2);
                    tooltip.AddComponentParameter(4, "Style", "font-weight:500");
                    tooltip.AddAttribute(5, "ChildContent", (RenderFragment)(contenu => AjouterSurlignage(contenu, date(dossier).ToString())));
                    tooltip.CloseComponent();
                }));
                builder.CloseComponent();
            }
        };

        private void AjouterSurlignage(RenderTreeBuilder builder, string texte)
        {
            builder.OpenComponent<MudHighlighter>(0);
            builder.AddComponentParameter(1, "Text", texte);
            builder.AddComponentParameter(2, "HighlightedText", Page.Recherche);
            builder.CloseComponent();
        }
    }
}
