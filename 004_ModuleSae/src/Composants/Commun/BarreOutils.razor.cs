/*
 * Renders the module toolbar by passing the received page down again as a fixed cascading value
 * and wrapping the shared BarreOutilsBase<Dossier> with its mode switch hidden. In the Suivi state
 * it places a Relancer component inside that toolbar. It then stores the toolbar instance in
 * Page.BarreOutilsBase, which PageBase.ChargerDossiers calls before each search.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Module.Sae.Actions;
using Module.Sae.ClientApi;
using Module.Sae.Composants.Pages;
using Module.Sae.Modeles;
using Newtonsoft.Json;
using Partage.Composants.BarreOutils;
using Partage.Composants.Helpers;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Module.Sae.Composants.Commun
{
    public class BarreOutils : ComponentBase
    {
        [Inject]
        private ResourcesHelper ResourcesHelper { get; set; }

        [CascadingParameter]
        private PageBase Page { get; set; }

        [Parameter]
        public List<Dossier> Dossiers { get; set; }

        [Parameter]
        public IEnumerable<int> NaturesSelectionnees { get; set; }

        [Parameter]
        public EventCallback<List<Dossier>> DossiersChanged { get; set; }

        [Parameter, EditorRequired]
        public EtatPage Etat { get; set; }

        /// <summary>
        /// Awaits Page.Actualiser, so completing an action refreshes the whole page.
        /// </summary>
        private async Task ActionTermine() => await Page.Actualiser();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are constants so the renderer can match frames between renders,
            // and they must stay unique within each builder lambda.
            builder.OpenComponent<CascadingValue<PageBase>>(0);

            builder.AddComponentParameter(1, nameof(CascadingValue<PageBase>.Value), Page);

            // IsFixed makes descendants receive the page once, with no change tracking.
            builder.AddComponentParameter(2, nameof(CascadingValue<PageBase>.IsFixed), true);

            builder.AddComponentParameter(3, nameof(CascadingValue<PageBase>.ChildContent), (RenderFragment)(builder2 =>
            {
                builder2.OpenComponent<BarreOutilsBase<Dossier>>(4);

                builder2.AddComponentParameter(5, "MasquerSwitchMode", true);

                builder2.AddComponentParameter(6, "ChildContent", (RenderFragment)(builder3 =>
                {
                    if (Etat == EtatPage.Suivi)
                    {
                        builder3.OpenComponent<Relancer>(7);

                        builder3.AddComponentParameter(8, "Page", Page);

                        // Reads IsIcon each time the child content renders, so Relancer follows
                        // the toolbar's current display mode.
                        builder3.AddComponentParameter(9, "IsIcon", Page.BarreOutilsBase.IsIcon);

                        builder3.CloseComponent();
                    }
                }));

                // Sets Page.BarreOutilsBase, which PageBase.ChargerDossiers uses.
                builder2.AddComponentReferenceCapture(10, __value => { Page.BarreOutilsBase = (BarreOutilsBase<Dossier>)__value; });

                builder2.CloseComponent();
            }));

            builder.CloseComponent();
        }
    }
}
