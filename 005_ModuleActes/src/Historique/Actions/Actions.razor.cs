/*
 * Code-behind for the block that groups the history actions. It holds the dossier list and
 * callbacks passed in by the parent and exposes DesactiverBoutons for the markup.
 */
using Microsoft.AspNetCore.Components;
using Module.Actes.Helpers;
using Module.Actes.Modeles;
using MudBlazor;

namespace Module.Actes.Historique.Actions
{
    public partial class Actions : ComponentBase
    {
        [Inject]
        private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default!;

        [Parameter]
        public List<Dossier> Dossiers { get; set; } = new List<Dossier>();

        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        [Parameter]
        public Origin AnchorOrigin { get; set; } = Origin.BottomLeft;

        [Parameter]
        public EventCallback OnActionTermine { get; set; }

        [Parameter]
        public bool IsIcon { get; set; }

        private List<int> etatAutorises = [];

        /// <summary>
        /// True on mobile, or when Dossiers is null. Otherwise it is true only when no dossier has
        /// Selectionne set. For example, on desktop with three dossiers and one selected, it
        /// returns false.
        /// </summary>
        public bool DesactiverBoutons
        {
            get
            {
                if (!Partage.Helpers.Ui.EstMobile())
                {
                    if (Dossiers != null)
                    {
                        return !Dossiers.Any(d => d.Selectionne);
                    }
                }

                return true;
            }
        }
    }
}
