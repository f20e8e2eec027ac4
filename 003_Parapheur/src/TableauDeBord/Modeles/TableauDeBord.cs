/*
 * Binds a Blazor render fragment to the options that configure it, so the dashboard can hold each
 * widget as content plus settings.
 */
using Microsoft.AspNetCore.Components;

namespace Module.Parapheur.TableauDeBord.Modeles
{
    /// <summary>
    /// Model de donnee pour tableau de bord
    /// </summary>
    public class TableauDeBord
    {
        /// <summary>
        /// Content rendered for the widget, kept as the reference passed in.
        /// </summary>
        public RenderFragment Composant { get; set; }

        public OptionTableauDeBord Options { get; set; }

        public TableauDeBord(RenderFragment composant, OptionTableauDeBord options)
        {
            Composant = composant;
            Options = options;
        }
    }
}
