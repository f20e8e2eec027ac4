/*
 * Renders a copy menu whose button opens the simple-copy and special-copy actions, both sharing
 * this component's folder list. The menu and its button are disabled together by the same rule,
 * evaluated at each render from the folders' selection and states. Each child action reports its
 * list back through a callback that replaces this component's list, and the end-of-action callback
 * is passed through to the parent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Actes.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;
using Partage.Helpers;

namespace Module.Actes.Preparer.Actions
{
    public class Copier : ComponentBase
    {
        /// <summary>
        /// Gets or sets the origine d'ancrage du copier.
        /// </summary>
        [Parameter]
        public Origin AnchorOrigin { get; set; } = Origin.BottomLeft;

        /// <summary>
        /// Inject ResourceHelper
        /// </summary>
        [Inject]
        ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Gets or sets the DossiersChanged.
        /// </summary>
        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        /// <summary>
        /// Gets or sets the Dossiers.
        /// </summary>
        [Parameter]
        public List<Dossier> Dossiers { get; set; } = [];

        /// <summary>
        /// Gets or sets the OnActionTermine.
        /// </summary>
        [Parameter]
        public EventCallback OnActionTermine { get; set; }

        /// <summary>
        /// Gets or sets a value indicating if icône on.
        /// </summary>
        [Parameter]
        public bool IsIcon { get; set; }

        /// <summary>
        /// Liste des états autorisé pour les boutons.
        /// </summary>
        private List<int> etatAutorises = new() { 15 };

        /// <summary>
        /// Gets a value indicating whether le bouton est désactivé.
        /// </summary>
        public bool DesactiverBoutons
        {
            // Disabled on mobile, when the list is null, when nothing is selected, or when any
            // selected folder has a state outside etatAutorises; for example, selected states 15
            // and 15 enable the menu, while 15 and 16 disable it.
            get
            {
                if (!Ui.EstMobile() && Dossiers != null)
                {
                    if (Dossiers.Any(d => d.Selectionne))
                    {
                        return !Dossiers.Where(d => d.Selectionne).All(d => etatAutorises.Contains(d.Etat));
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Sequence numbers are fixed literals so Blazor's diffing can match frames between
        /// renders; they must stay constant literals and unique when the tree is edited.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            builder.AddAttribute(1, "Disabled", DesactiverBoutons);
            builder.AddAttribute(2, "AnchorOrigin", AnchorOrigin);
            builder.AddAttribute(3, "OffsetY", true);
            // The activator passes the same disabled state to the icon button as the menu gets.
            builder.AddAttribute(4, "ActivatorContent", (RenderFragment)(activateur =>
            {
                activateur.OpenComponent<IconBouton>(5);
                activateur.AddAttribute(6, "Disabled", DesactiverBoutons);
                activateur.AddAttribute(7, "Color", Color.Default);
                activateur.AddAttribute(8, "Icon", @"<path d=""M0 0h24v24H0z"" fill=""none""/><path d=""M16 1H4c-1.1 0-2 .9-2 2v14h2V3h12V1zm3 4H8c-1.1 0-2 .9-2 2v14c0 1.1.9 2 2 2h11c1.1 0 2-.9 2-2V7c0-1.1-.9-2-2-2zm0 16H8V7h11v14z""/>");
                activateur.AddAttribute(9, "Libelle", PartageResources.Copier);
                activateur.AddAttribute(10, "Type", IconBouton.TypeBouton.Basic);
                activateur.AddAttribute(11, "IsIcon", IsIcon);
                activateur.CloseComponent();
            }));
            builder.AddAttribute(12, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenComponent<CopieSimple>(13);
                contenu.AddAttribute(14, "Affichage", ModeAffichage.Menu);
                contenu.AddAttribute(15, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                contenu.AddAttribute(16, "Dossiers", Dossiers);
                // The child's updated list only replaces this component's Dossiers;
                // DossiersChanged is not raised here, so the parent is not notified through it.
                // Because the callback is created with this as receiver, this component re-renders
                // after it runs.
                contenu.AddAttribute(17, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
                contenu.CloseComponent();

                // Special copy gets the same menu mode, callbacks and list as simple copy.
                contenu.OpenComponent<CopieSpeciale>(19);
                contenu.AddAttribute(20, "Affichage", ModeAffichage.Menu);
                contenu.AddAttribute(21, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
                contenu.AddAttribute(22, "Dossiers", Dossiers);
                contenu.AddAttribute(23, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
                contenu.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
