/*
 * Renders a "Refuser" menu button whose items are three ChangerEtat components, each moving the
 * selected folders to a different destination state and each asking for a reason. The first item
 * goes to state 115 and sits in a group styled as an error. Items for states 117 and 113 are
 * grouped with the warning style. The parent's folder list and its callbacks are passed on
 * unchanged to each item. The menu and its activator are disabled until at least one folder is
 * selected.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Module.Facture.Modeles;
using Partage.Composants;
using Partage.Composants.Helpers;
using Authentification.Store;
using Fluxor;

namespace Module.Facture.Reception.Actions
{
    public class Refuser : ComponentBase
    {
        private const string IconeRefuser = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M12 2C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm5 11H7v-2h10v2z\"/>";

        /// <summary>
        /// CSS that colours the icons inside the error and warning groups with the MudBlazor
        /// palette colours.
        /// </summary>
        private const string Styles = "<style>\r\n    .boutonWarning svg {\r\n        color: var(--mud-palette-warning);\r\n    }\r\n\r\n    .boutonError svg {\r\n        color: var(--mud-palette-error);\r\n    }\r\n</style>";

        [Inject] private IState<AuthentificationState> AuthentificationState { get; set; } = default!;
        [Inject] private ResourcesHelper ResourcesHelper { get; set; } = default!;

        [Parameter] public List<Dossier> Dossiers { get; set; } = new();

        [Parameter] public EventCallback<List<Dossier>> DossiersChanged { get; set; }
        [Parameter] public EventCallback OnActionTermine { get; set; }
        [Parameter] public EventCallback OnSupprimerDossier { get; set; }
        [Parameter] public EventCallback OnActualiserDossier { get; set; }

        [Parameter] public string? Id { get; set; } = default!;
        [Parameter] public bool IsIcon { get; set; }

        [Parameter] public Origin AnchorOrigin { get; set; } = Origin.BottomLeft;

        /// <summary>
        /// True means disabled, despite the name. For example, a null list, an empty list, or three
        /// folders with none selected all give true, while one selected folder gives false.
        /// </summary>
        public bool ActiverBoutons => Dossiers == null || !Dossiers.Any(d => d.Selectionne);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudMenu>(0);
            builder.AddAttribute(1, "Disabled", ActiverBoutons);
            builder.AddAttribute(2, "AnchorOrigin", AnchorOrigin);
            builder.AddAttribute(3, "OffsetY", true);
            builder.AddAttribute(4, "ActivatorContent", (RenderFragment)(activateur =>
            {
                activateur.OpenComponent<IconBouton>(5);
                activateur.AddAttribute(6, "Id", Id);
                activateur.AddAttribute(7, "Disabled", ActiverBoutons);
                activateur.AddAttribute(8, "Variant", Variant.Outlined);
                activateur.AddAttribute(9, "Color", Color.Default);
                activateur.AddAttribute(10, "Icon", IconeRefuser);
                activateur.AddAttribute(11, "Libelle", "Refuser");
                activateur.AddAttribute(12, "Type", IconBouton.TypeBouton.Menu);
                activateur.AddAttribute(13, "IsIcon", IsIcon);
                activateur.CloseComponent();
            }));
            builder.AddAttribute(14, "ChildContent", (RenderFragment)(contenu =>
            {
                contenu.OpenElement(15, "div");
                contenu.AddAttribute(16, "class", "boutonError");
                // Each call uses sequence numbers from the given value up to value+9, so 17 takes
                // 17–26, 30 takes 30–39 and 41 takes 41–50. These ranges must not overlap the
                // fixed numbers 28, 41 and 52.
                AjouterChangerEtat(contenu, 17, "Rejeter", 115);
                contenu.CloseElement();

                contenu.OpenElement(28, "div");
                contenu.AddAttribute(29, "class", "boutonWarning");
                AjouterChangerEtat(contenu, 30, "Suspendre", 117);
                AjouterChangerEtat(contenu, 41, "Recycler", 113);
                contenu.CloseElement();
            }));
            builder.CloseComponent();

            // Added after the menu with sequence 52, which is above the last range used by the
            // items.
            builder.AddMarkupContent(52, Styles);
        }

        /// <summary>
        /// Adds one ChangerEtat menu item that uses ten consecutive sequence numbers starting at
        /// sequence, with motive entry turned on.
        /// </summary>
        private void AjouterChangerEtat(RenderTreeBuilder builder, int sequence, string libelle, int etatDestination)
        {
            builder.OpenComponent<ChangerEtat>(sequence);
            builder.AddAttribute(sequence + 1, "ActiverMotif", true);
            builder.AddAttribute(sequence + 2, "Libelle", libelle);
            builder.AddAttribute(sequence + 3, "EtatDestination", etatDestination);
            builder.AddAttribute(sequence + 4, "Affichage", ModeAffichage.Menu);
            builder.AddAttribute(sequence + 5, "OnActionTermine", EventCallback.Factory.Create(this, OnActionTermine));
            // Wraps the parameterless parent callback as a typed callback, so the Dossier that
            // ChangerEtat passes is not forwarded to the parent.
            builder.AddAttribute(sequence + 6, "OnSupprimerDossier", EventCallback.Factory.Create<Dossier>(this, OnSupprimerDossier));
            builder.AddAttribute(sequence + 7, "OnActualiserDossier", EventCallback.Factory.Create(this, OnActualiserDossier));
            builder.AddAttribute(sequence + 8, "Dossiers", Dossiers);
            // Writes the updated list back to this component's Dossiers property, so the next
            // render passes the new list to all three items.
            builder.AddAttribute(sequence + 9, "DossiersChanged", EventCallback.Factory.Create<List<Dossier>>(this, valeur => Dossiers = valeur));
            builder.CloseComponent();
        }
    }
}
