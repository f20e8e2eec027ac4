/*
 * Renders the button bar of the creation page passed as PageCreer, reading every enabled state
 * from it and forwarding each click to one of its methods or to OnClickClose. In assistant mode a
 * previous/next pair comes first, then a save button, a transmit button and, inside a dialog, a
 * cancel button. The pair, save and cancel sit in MudHidden with Breakpoint.SmAndDown, so only
 * transmit stays visible on small screens. States are computed during rendering, so after the page
 * changes its step or data, Actualiser re-renders the bar.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Helpers;

namespace Module.Actes.Preparer
{
    public class BoutonsCreer : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        /// <summary>
        /// Required: every render and DisabledSuivant dereference it without a null check.
        /// </summary>
        [Parameter]
        public Creer PageCreer { get; set; }

        [Parameter]
        public EventCallback OnClickClose { get; set; }

        /// <summary>
        /// When true, a cancel button is added that does nothing but raise OnClickClose.
        /// </summary>
        [Parameter]
        public bool IsDialog { get; set; }

        /// <summary>
        /// Next is disabled when the page's verification fails or the current step is the last one;
        /// with three steps, index 2 equals Count - 1 = 2 and disables it.
        /// </summary>
        private bool DisabledSuivant()
        {
            if (PageCreer.VerificationInformations() is false)
                return true;

            if (PageCreer.IndexAssistant == PageCreer.ListComposantPreparer.Count - 1)
                return true;

            return false;
        }

        /// <summary>
        /// Lets the owning page force a re-render, since button states are read from PageCreer only
        /// while rendering.
        /// </summary>
        public void Actualiser()
        {
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The assistant block uses sequence numbers 0 to 2 and the rest continue from 3, so
            // Blazor's diff stays stable when ModeAssistant toggles.
            if (PageCreer.ModeAssistant)
            {
                builder.OpenComponent<MudHidden>(0);
                builder.AddComponentParameter(1, "Breakpoint", Breakpoint.SmAndDown);
                builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BoutonsAssistant);
                builder.CloseComponent();
            }

            builder.OpenComponent<MudHidden>(3);
            builder.AddComponentParameter(4, "Breakpoint", Breakpoint.SmAndDown);
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)BoutonEnregistrer);
            builder.CloseComponent();

            builder.AddMarkupContent(6, "\r\n");

            // Transmit is the only button not wrapped in MudHidden, so it remains on small
            // screens; it shares the BoutonActionVisible flag with save.
            builder.OpenComponent<IconBouton>(7);
            builder.AddComponentParameter(8, "Variant", Variant.Filled);
            builder.AddComponentParameter(9, "Disabled", !PageCreer.BoutonActionVisible);
            builder.AddComponentParameter(10, "Libelle", PartageResources.Transmettre);
            builder.AddComponentParameter(11, "Type", IconBouton.TypeBouton.Double);
            builder.AddComponentParameter(12, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8V4l8 8-8 8v-4H4V8z\"/>");
            builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, PageCreer.Transmettre));
            builder.CloseComponent();

            if (IsDialog)
            {
                builder.OpenComponent<MudHidden>(14);
                builder.AddComponentParameter(15, "Breakpoint", Breakpoint.SmAndDown);
                builder.AddComponentParameter(16, "ChildContent", (RenderFragment)BoutonAnnuler);
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Render fragment with its own sequence numbers from 0; Previous is disabled on the first
        /// step, and Next follows DisabledSuivant.
        /// </summary>
        private void BoutonsAssistant(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IconBouton>(0);
            builder.AddComponentParameter(1, "Disabled", PageCreer.IndexAssistant == 0);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Libelle", PartageResources.Precedent);
            builder.AddComponentParameter(4, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15.41 7.41L14 6l-6 6 6 6 1.41-1.41L10.83 12z\"/>");
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, PageCreer.Precedent));
            builder.CloseComponent();

            builder.AddMarkupContent(6, "\r\n        ");

            builder.OpenComponent<IconBouton>(7);
            builder.AddComponentParameter(8, "Variant", Variant.Filled);
            builder.AddComponentParameter(9, "Disabled", DisabledSuivant());
            builder.AddComponentParameter(10, "Color", Color.Primary);
            builder.AddComponentParameter(11, "Libelle", PartageResources.Suivant);
            builder.AddComponentParameter(12, "IconeFin", true);
            builder.AddComponentParameter(13, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M10 6L8.59 7.41 13.17 12l-4.58 4.59L10 18l6-6z\"/>");
            builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, PageCreer.Suivant));
            builder.CloseComponent();
        }

        /// <summary>
        /// Save calls EnregistrerEtFermer on the page and is enabled under the same condition as
        /// transmit.
        /// </summary>
        private void BoutonEnregistrer(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IconBouton>(0);
            builder.AddComponentParameter(1, "Disabled", !PageCreer.BoutonActionVisible);
            builder.AddComponentParameter(2, "Color", Color.Primary);
            builder.AddComponentParameter(3, "Libelle", "Enregistrer");
            builder.AddComponentParameter(4, "Type", IconBouton.TypeBouton.Double);
            builder.AddComponentParameter(5, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M17 3H5c-1.11 0-2 .9-2 2v14c0 1.1.89 2 2 2h14c1.1 0 2-.9 2-2V7l-4-4zm-5 16c-1.66 0-3-1.34-3-3s1.34-3 3-3 3 1.34 3 3-1.34 3-3 3zm3-10H5V5h10v4z\"/>");
            builder.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, () => PageCreer.EnregistrerEtFermer()));
            builder.CloseComponent();
        }

        /// <summary>
        /// Cancel has no Disabled parameter, so it stays clickable and leaves closing to the parent
        /// through OnClickClose.
        /// </summary>
        private void BoutonAnnuler(RenderTreeBuilder builder)
        {
            builder.OpenComponent<IconBouton>(0);
            builder.AddComponentParameter(1, "Color", Color.Default);
            builder.AddComponentParameter(2, "Libelle", PartageResources.Annuler);
            builder.AddComponentParameter(3, "Type", IconBouton.TypeBouton.Simple);
            builder.AddComponentParameter(4, "Icon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M19 6.41L17.59 5 12 10.59 6.41 5 5 6.41 10.59 12 5 17.59 6.41 19 12 13.41 17.59 19 19 17.59 13.41 12z\"/>");
            builder.AddComponentParameter(5, "OnClick", EventCallback.Factory.Create(this, () => OnClickClose.InvokeAsync()));
            builder.CloseComponent();
        }
    }
}
