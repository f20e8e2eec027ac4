/*
 * Renders a read-only history panel: a primary-coloured h6 heading, then a dense list that holds a
 * three-column table of the Historiques entries showing each entry's label, user label and action
 * date. BuildRenderTree builds only the nested MudItem layout and the heading, and hands the
 * list's content to ConstruireTable. ConstruireTable declares the columns, headers and row
 * template. Every cell goes through Cellule, so all three columns share the same vertically
 * centred wrapper. The component keeps no state of its own and renders whatever list the parent
 * supplies.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Formulaire.Modeles;
using MudBlazor;
using Partage.Composants.Helpers;

namespace Module.Formulaire.Composants.Visualisation
{
    public class Historique : ComponentBase
    {
        [Inject] private ResourcesHelper ResourcesHelper { get; set; }

        [Parameter]
        public List<Modeles.Historique> Historiques { get; set; }

        /// <summary>
        /// Each RenderFragment lambda gets its own builder and sequence space, so numbering
        /// restarts at 0 inside every nested fragment; within one builder the numbers must stay
        /// distinct and fixed so Blazor's diff can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudItem>(0);
            builder.AddAttribute(1, "Class", "d-flex flex-column h-100");
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(conteneur =>
            {
                conteneur.OpenComponent<MudItem>(0);
                conteneur.AddAttribute(1, "Class", "dialog-creer-formulaire-content d-flex flex-grow-1 flex-column");
                conteneur.AddAttribute(2, "ChildContent", (RenderFragment)(corps =>
                {
                    corps.OpenComponent<MudItem>(0);
                    corps.AddAttribute(1, "Class", "d-flex flex-column flex-grow-0");
                    corps.AddAttribute(2, "ChildContent", (RenderFragment)(section =>
                    {
                        section.OpenComponent<MudText>(0);
                        section.AddAttribute(1, "Typo", Typo.h6);
                        section.AddAttribute(2, "Color", Color.Primary);
                        section.AddAttribute(3, "ChildContent", (RenderFragment)(titre => titre.AddContent(0, Resources.Historique)));
                        section.CloseComponent();

                        // Numbering continues from 4 here because this MudItem sits in the same
                        // fragment as the MudText, which used 0 to 3.
                        section.OpenComponent<MudItem>(4);
                        section.AddAttribute(5, "xs", 12);
                        section.AddAttribute(6, "ChildContent", (RenderFragment)(zone =>
                        {
                            zone.OpenComponent<MudList<string>>(0);
                            zone.AddAttribute(1, "Dense", true);
                            zone.AddAttribute(2, "Style", "margin-right: 0;");
                            // The method group becomes a RenderFragment, so the table is rebuilt
                            // whenever the list renders its child content and reads Historiques at
                            // that moment.
                            zone.AddAttribute(3, "ChildContent", (RenderFragment)ConstruireTable);
                            zone.CloseComponent();
                        }));
                        section.CloseComponent();
                    }));
                    corps.CloseComponent();
                }));
                conteneur.CloseComponent();
            }));
            builder.CloseComponent();
        }

        private void ConstruireTable(RenderTreeBuilder table)
        {
            table.OpenComponent<MudTable<Modeles.Historique>>(0);
            table.AddAttribute(1, "Items", Historiques);
            table.AddAttribute(2, "Hover", true);
            table.AddAttribute(3, "Dense", true);
            table.AddAttribute(4, "FixedHeader", true);
            table.AddAttribute(5, "Breakpoint", Breakpoint.None);
            table.AddAttribute(6, "HorizontalScrollbar", true);
            table.AddAttribute(7, "Elevation", 0);
            // Widths of 35%, 35% and 30% add up to 100% and line up with the three header cells
            // and the three cells written per row.
            table.AddAttribute(8, "ColGroup", (RenderFragment)(colonnes =>
                colonnes.AddMarkupContent(0, "<col style=\"width: 35%;\"><col style=\"width: 35%;\"><col style=\"width: 30%;\">")));
            table.AddAttribute(9, "HeaderContent", (RenderFragment)(entete =>
            {
                entete.OpenComponent<MudTh>(0);
                entete.AddAttribute(1, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.HistoriqueType)));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(2);
                entete.AddAttribute(3, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.HistoriqueUtilisateur)));
                entete.CloseComponent();

                entete.OpenComponent<MudTh>(4);
                entete.AddAttribute(5, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, Resources.HistoriqueDate)));
                entete.CloseComponent();
            }));
            // MudTable calls this RenderFragment<T> once per Historique in Items; each call writes
            // three MudTd cells whose DataLabel values repeat the header texts in the same order.
            table.AddAttribute(10, "RowTemplate", (RenderFragment<Modeles.Historique>)(element => rangee =>
            {
                rangee.OpenComponent<MudTd>(0);
                rangee.AddAttribute(1, "Class", "placementContenu");
                rangee.AddAttribute(2, "DataLabel", Resources.HistoriqueType);
                rangee.AddAttribute(3, "ChildContent", Cellule(element.Libelle));
                rangee.CloseComponent();

                rangee.OpenComponent<MudTd>(4);
                rangee.AddAttribute(5, "Class", "placementContenu");
                rangee.AddAttribute(6, "DataLabel", Resources.HistoriqueUtilisateur);
                rangee.AddAttribute(7, "ChildContent", Cellule(element.LibelleUtilisateur));
                rangee.CloseComponent();

                rangee.OpenComponent<MudTd>(8);
                rangee.AddAttribute(9, "Class", "placementContenu");
                rangee.AddAttribute(10, "DataLabel", Resources.HistoriqueDate);
                // DateAction reaches Cellule as an object and is shown as its ToString text, which
                // follows the current culture; no format is applied here.
                rangee.AddAttribute(11, "ChildContent", Cellule(element.DateAction));
                rangee.CloseComponent();
            }));
            table.CloseComponent();
        }

        /// <summary>
        /// Returns a fragment that captures valeur and wraps it in three MudItems: the middle one
        /// is inline-flex, and the inner one has automatic top and bottom margins, which centres
        /// the text vertically in the cell.
        /// </summary>
        private static RenderFragment Cellule(object valeur) => contenu =>
        {
            contenu.OpenComponent<MudItem>(0);
            contenu.AddAttribute(1, "Class", "styleLibelle");
            contenu.AddAttribute(2, "ChildContent", (RenderFragment)(alignement =>
            {
                alignement.OpenComponent<MudItem>(0);
                alignement.AddAttribute(1, "Style", "display: inline-flex");
                alignement.AddAttribute(2, "ChildContent", (RenderFragment)(centre =>
                {
                    centre.OpenComponent<MudItem>(0);
                    centre.AddAttribute(1, "Style", "margin-top: auto; margin-bottom: auto;");
                    // AddContent with an object writes its text form, so a null value renders as
                    // empty text.
                    centre.AddAttribute(2, "ChildContent", (RenderFragment)(texte => texte.AddContent(0, valeur)));
                    centre.CloseComponent();
                }));
                alignement.CloseComponent();
            }));
            contenu.CloseComponent();
        };
    }
}
