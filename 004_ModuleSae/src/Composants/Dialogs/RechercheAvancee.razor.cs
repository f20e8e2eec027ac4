/*
 * Defines the advanced-search dialog for the module's Recherche criteria. On each render it builds
 * a child fragment with a dynamic creation-date filter and a single-choice archive-state select,
 * then hands rendering to the generic base component. The date filter and the select both read and
 * write the same ModuleRecherche instance, which is a typed view over the base Recherche property.
 * Saved search profiles of dynamic shape are turned back into Recherche objects, either as they
 * are or by JSON deserialization, so they can be compared with the current criteria.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Module.Sae.Modeles;
using MudBlazor;
using Partage.Composants;
using Partage.Composants.Champs;
using Partage.Composants.Modeles;
using Partage.Composants.RechercheAvancee;
using Partage.Helpers;
using Partage.Helpers.Modeles;
using System;
using System.Collections.Generic;
namespace Module.Sae.Composants.Dialogs;
public class RechercheAvancee : RechercheAvanceeBase<Recherche>
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // ChildContent is reassigned before base.BuildRenderTree runs, so the fragment built here
        // is the one in place when the base class renders.
        ChildContent = (__builder) =>
        {
            // The integer arguments are render-tree sequence numbers; Blazor's diffing expects
            // each one to stay fixed for its source position, so keep them unchanged when editing.
            __builder.OpenComponent<MudItem>(0);
            __builder.AddComponentParameter(1, "Class", "pt-4 d-flex flex-column");
            __builder.AddAttribute(2, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<MudItem>(3);
                __builder2.AddAttribute(4, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<RechercheDateDynamique>(5);
                    __builder3.AddComponentParameter(6, "LabelDate", PartageResources.DateCreation);
                    __builder3.AddComponentParameter(7, "ConfigDate", ModuleRecherche.DateCreation);
                    // A date change only triggers a re-render through Actualiser; the date
                    // configuration object itself is passed as ModuleRecherche.DateCreation.
                    __builder3.AddComponentParameter(8, "OnChange", EventCallback.Factory.Create(this, Actualiser));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(9, "\r\n\r\n            ");
                __builder2.OpenComponent<MudItem>(10);
                __builder2.AddComponentParameter(11, "Class", "d-flex gap-4");
                __builder2.AddAttribute(12, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<MudItem>(13);
                    __builder3.AddComponentParameter(14, "Style", "flex: 1 1 0px;");
                    __builder3.AddAttribute(15, "ChildContent", (RenderFragment)((__builder4) =>
                    {
                        __builder4.OpenComponent<MudSelect<EtatDossier>>(16);
                        __builder4.AddComponentParameter(17, "AnchorOrigin", MudBlazor.Origin.BottomCenter);
                        __builder4.AddComponentParameter(18, "Label", "Etat d'archivage");
                        __builder4.AddComponentParameter(19, "Dense", true);
                        __builder4.AddComponentParameter(20, "MultiSelection", false);
                        __builder4.AddComponentParameter(21, "Clearable", false);
                        // ModuleRecherche must be non-null here, because the getter is an 'as'
                        // cast and yields null when the base property holds another IRecherche
                        // type.
                        __builder4.AddComponentParameter(22, "Value", ModuleRecherche.Etat);
                        // A selected value is written straight into ModuleRecherche.Etat. Unlike
                        // the date filter, there is no explicit Actualiser call.
                        __builder4.AddComponentParameter(23, "ValueChanged", EventCallback.Factory.Create<Module.Sae.Modeles.EtatDossier>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => ModuleRecherche.Etat = __value, ModuleRecherche.Etat)));
                        __builder4.AddAttribute(24, "ChildContent", (RenderFragment)((__builder5) =>
                        {
                            // Options come only from EtatsSelectionnables, in list order, labelled
                            // by each enum value's description text.
                            foreach (var item in EtatsSelectionnables)
                            {
                                __builder5.OpenComponent<MudSelectItem<EtatDossier>>(25);
                                __builder5.AddComponentParameter(26, "Value", item);
                                __builder5.AddComponentParameter(27, "ChildContent", (RenderFragment)((__builder6) =>
                                {
                                    __builder6.AddContent(28, EnumUtils.ToDescription(item));
                                }));
                                __builder5.CloseComponent();
                            }
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
        ;
        base.BuildRenderTree(__builder);
    }

    [Microsoft.AspNetCore.Components.Inject]
    private MudBlazor.IDialogService DialogService { get; set; } = default !;
    [Microsoft.AspNetCore.Components.Inject]
    private Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; } = default !;
    /// <summary>
    /// Limits the archive-state choices to these three values and fixes their display order.
    /// </summary>
    private List<EtatDossier> EtatsSelectionnables = new List<EtatDossier>() { Module.Sae.Modeles.EtatDossier.Tous, Module.Sae.Modeles.EtatDossier.EnAttente, Module.Sae.Modeles.EtatDossier.Archive };
    public Recherche ModuleRecherche
    {
        get => Recherche as Recherche;
        // Replacing the criteria object forces a re-render so both filters show the new values.
        set
        {
            Recherche = value;
            Actualiser();
        }
    }
    public void Actualiser()
    {
        this.StateHasChanged();
    }
    protected override bool IsEqualsRecherche(dynamic dynProfilRecherche, IRecherche recherche)
    {
        // The dynamic profile is first normalised to a Recherche, so the comparison depends on
        // Recherche's own Equals.
        return ((Recherche)ConvertirRecherche(dynProfilRecherche)).Equals(recherche);
    }
    protected override IRecherche ConvertirRecherche(dynamic recherche)
    {
        // The 'is' test happens at runtime on the dynamic value. Anything else is turned into text
        // with ToString and parsed as JSON, so that text form must be the serialized Recherche.
        return recherche is Recherche ? recherche : JsonUtils.Deserialize<Recherche>(recherche.ToString());
    }
}
