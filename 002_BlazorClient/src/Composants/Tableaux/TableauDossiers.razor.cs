/*
 * Adapts the shared folder table base to this module. It re-exposes Page and Options under module
 * types and sets the table id and options from the page's state enum at initialization.
 * AppliquerLesFiltres runs only in table mode: it drops user grid filters when the page supplies
 * state or nature filters, then filters EtatLibelle on the page's textual states.
 */
using Microsoft.AspNetCore.Components;
using Newtonsoft.Json;
using Partage.Composants.Helpers;
using Partage.Composants.Tableau;
using Partage.Helpers;
using System.Linq;
using System.Threading.Tasks;

namespace Module.Template.Composants.Tableaux
{
    public partial class TableauDossiers<TItem> : TableauDossiersBase<TItem> where TItem : Modeles.Dossier
    {
        /// <summary>
        /// Narrows base Page to the module's PageBase. The getter yields null for any other type,
        /// and the setter stores null when the value is not a PageBase&lt;TItem&gt;.
        /// </summary>
        private Pages.PageBase Page
        {
            get => base.Page as Pages.PageBase;
            set => base.Page = value as Partage.Composants.PageBase<TItem>; 
        }

        /// <summary>
        /// ConstruireColonnes reads these flags; if base Options is not an OptionsListeDossiers,
        /// this getter returns null.
        /// </summary>
        public new Modeles.OptionsListeDossiers Options 
        { 
            get => base.Options as Modeles.OptionsListeDossiers; 
            set => base.Options = value; 
        }

        public override async Task AppliquerLesFiltres()
        {
            if(Page.ModeTableau == false)
            {
                return;
            }

            if(Page.FiltreEtatsTextuels.Any() || string.IsNullOrEmpty(Page.FiltreNature) == false)
            {
                // On n'utilise pas de filtre utilisateur, on supprime le filtre
                await DefaultGrid.ClearFilteringAsync();
            }

            await FiltrerSurEtats();
            return;
        }

        private async Task FiltrerSurEtats()
        {
            // Resolves to "EtatLibelle", matching the Field of the state column.
            var fieldName = PropertyUtils.GetPropertyName(() => new Modeles.Dossier().EtatLibelle);

            if (Page.FiltreEtatsTextuels?.Any() == true)
            {
                // Decodes URL-encoded spaces and writes the list back to the page. For example,
                // "a%20b" becomes "a b".
                Page.FiltreEtatsTextuels = Page.FiltreEtatsTextuels.Select(f => f.Replace("%20", " ")).ToList();
                // The "equal" operator joined with "or" keeps rows whose EtatLibelle matches any
                // listed state.
                await DefaultGrid.FilterByColumnAsync(fieldName, "equal", Page.FiltreEtatsTextuels, "or");
            }
            return;
        }

        protected override void OnInitialized()
        {
            // Id and Options are set before base.OnInitialized runs, so the base sees them. A
            // state member named X gives the id "templateTableauX".
            Id = ObtenirId(Page.EtatEnum);
            Options = Page.ObtenirOptions(Page.EtatEnum);
            base.OnInitialized();
        }

        private string ObtenirId(Modeles.EtatDossier etat)
        {
            return $"templateTableau{etat}";
        }

        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }
    }
}
