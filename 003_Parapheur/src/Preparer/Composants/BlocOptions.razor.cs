/*
 * Renders an options panel: a heading and three child option editors inside a borderless paper
 * card, all working on the same Parapheur object. On every render, EstMobile() picks the layout:
 * the editors are either stacked with line breaks in one item or set side by side in a d-flex
 * item. OptionsMonDossier and OptionsCircuit write changes back into this.Parapheur through
 * two-way binding. OptionsMesDocuments leaves this.Parapheur alone and only raises this
 * component's ParapheurChanged. Dates sent by OptionsMonDossier are passed on unchanged to
 * ActualiserDateLimite.
 */
#pragma warning disable 1591

namespace Module.Parapheur.Preparer.Composants
{
    public class BlocOptions : Microsoft.AspNetCore.Components.ComponentBase
    {
        /// <summary>
        /// Each integer passed to a builder call is the frame sequence number Blazor uses to match
        /// frames between renders. Each value stands for one fixed position in the markup and must
        /// not be reused or computed at run time, or diffing will match the wrong frames and
        /// rebuild or misplace components.
        /// </summary>
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            // The outer frame is a full-width grid item (xs 12). It holds a paper card with
            // elevation 0, so no shadow, and a field with its underline off that frames the
            // heading and the editors.
            __builder.OpenComponent<global::MudBlazor.MudGrid>(0);
            __builder.AddAttribute(1, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudItem>(2);
                __builder2.AddComponentParameter(3, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
                __builder2.AddAttribute(4, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudPaper>(5);
                    __builder3.AddComponentParameter(6, "Elevation", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(0));
                    __builder3.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudField>(8);
                        __builder4.AddComponentParameter(9, "DisableUnderLine", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
                        __builder4.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudText>(11);
                            // The heading text comes from the Resources.Options string and is
                            // shown with h6 typography in the theme's primary color.
                            __builder5.AddComponentParameter(12, "Typo", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Typo>(global::MudBlazor.Typo.h6));
                            __builder5.AddComponentParameter(13, "Color", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(global::MudBlazor.Color.Primary));
                            __builder5.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.AddContent(15, global::Module.Parapheur.Resources.Options);
                            }
                            ));
                            __builder5.CloseComponent();
                            __builder5.AddMarkupContent(16, "\r\n                ");
                            __builder5.OpenComponent<global::MudBlazor.MudItem>(17);
                            // This item spans the full width, centres its content on both axes and
                            // adds bottom padding under the editors.
                            __builder5.AddComponentParameter(18, "Class", "d-flex align-center justify-center mud-width-full pb-2");
                            __builder5.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                // The branch is re-evaluated on each render. The two branches use
                                // different sequence numbers, so if EstMobile() changes its answer
                                // between renders, Blazor treats the editors as new instances. It
                                // disposes the old ones and builds fresh ones, and any internal
                                // state the children held is lost.
                                if (global::Partage.Helpers.Ui.EstMobile())
                                {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(20);
                                    // In the stacked layout the item is 12 columns wide when
                                    // IsSmallerThanMd() is true and 11 otherwise.
                                    __builder6.AddComponentParameter(21, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(global::Partage.Helpers.Ui.IsSmallerThanMd() ? 12 : 11));
                                    __builder6.AddAttribute(22, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsMonDossier>(23);
                                        __builder7.AddComponentParameter(24, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        // This is two-way binding. When OptionsMonDossier raises
                                        // ParapheurChanged with a value, the lambda stores it in
                                        // this.Parapheur, and because this component is the
                                        // callback's receiver it re-renders afterwards. This
                                        // component's own ParapheurChanged is not raised on this
                                        // path.
                                        __builder7.AddComponentParameter(25, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Parapheur = __value, Parapheur))));
                                        // Any date from OptionsMonDossier, including null, is
                                        // forwarded as is to the parent's ActualiserDateLimite. If
                                        // the parent bound no delegate, the call completes without
                                        // effect.
                                        __builder7.AddComponentParameter(52, "ActualiserDateLimite", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Nullable<global::System.DateTime>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.DateTime>>(this, async d =>
                                        {
                                            await ActualiserDateLimite.InvokeAsync(d);
                                        })));
                                        __builder7.CloseComponent();
                                        // In this layout <br> line breaks separate the three
                                        // editors, so they appear one under another.
                                        __builder7.AddMarkupContent(26, "\r\n                            <br>\r\n                            ");
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsMesDocuments>(27);
                                        __builder7.AddComponentParameter(28, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        // Unlike the two bound editors, the value
                                        // OptionsMesDocuments sends is dropped. The lambda takes
                                        // no argument, leaves this.Parapheur untouched and raises
                                        // this component's ParapheurChanged with no argument, so
                                        // the parent gets no new Parapheur from this path.
                                        __builder7.AddComponentParameter(29, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, async () =>
                                        {
                                            await ParapheurChanged.InvokeAsync();
                                        })));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(30, "\r\n                            <br>\r\n                            ");
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsCircuit>(31);
                                        // ModificationEnCours goes only to OptionsCircuit; the
                                        // other two editors never receive it.
                                        __builder7.AddComponentParameter(32, "ModificationEnCours", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ModificationEnCours));
                                        __builder7.AddComponentParameter(33, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        // This uses the same binding as OptionsMonDossier: a
                                        // Parapheur raised by OptionsCircuit replaces
                                        // this.Parapheur and triggers a re-render here.
                                        __builder7.AddComponentParameter(34, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Parapheur = __value, Parapheur))));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                                else
                                {
                                    __builder6.OpenComponent<global::MudBlazor.MudItem>(35);
                                    // In the side-by-side layout, an 11-column d-flex item lines
                                    // the three editors up in a row. Only whitespace separates
                                    // them, with no <br>.
                                    __builder6.AddComponentParameter(36, "Class", "d-flex");
                                    __builder6.AddComponentParameter(37, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(11));
                                    __builder6.AddAttribute(38, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsMonDossier>(39);
                                        // This is the same date relay as in the stacked layout.
                                        // The parameter order differs, but Blazor assigns
                                        // parameters by name, so the order has no effect.
                                        __builder7.AddComponentParameter(40, "ActualiserDateLimite", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::System.Nullable<global::System.DateTime>>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Nullable<global::System.DateTime>>(this, async d =>
                                        {
                                            await ActualiserDateLimite.InvokeAsync(d);
                                        })));
                                        __builder7.AddComponentParameter(41, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        __builder7.AddComponentParameter(42, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Parapheur = __value, Parapheur))));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(43, "\r\n                            ");
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsMesDocuments>(44);
                                        __builder7.AddComponentParameter(45, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        // As in the stacked layout, changes from
                                        // OptionsMesDocuments only raise ParapheurChanged and
                                        // never replace this.Parapheur.
                                        __builder7.AddComponentParameter(46, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, async () =>
                                        {
                                            await ParapheurChanged.InvokeAsync();
                                        })));
                                        __builder7.CloseComponent();
                                        __builder7.AddMarkupContent(47, "\r\n                            ");
                                        __builder7.OpenComponent<global::Module.Parapheur.Preparer.Composants.OptionsCircuit>(48);
                                        // Both branches must give each editor the same parameters.
                                        // A parameter added to only one branch would make the
                                        // editors behave differently depending on what EstMobile()
                                        // returns.
                                        __builder7.AddComponentParameter(49, "ModificationEnCours", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(ModificationEnCours));
                                        __builder7.AddComponentParameter(50, "Parapheur", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Module.Parapheur.Modeles.Parapheur>(this.Parapheur));
                                        __builder7.AddComponentParameter(51, "ParapheurChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Module.Parapheur.Modeles.Parapheur>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => Parapheur = __value, Parapheur))));
                                        __builder7.CloseComponent();
                                    }
                                    ));
                                    __builder6.CloseComponent();
                                }
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
        /// <summary>
        /// Carries dates from OptionsMonDossier in either layout; a null date reaches the parent as
        /// null.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Microsoft.AspNetCore.Components.EventCallback<System.Nullable<System.DateTime>> ActualiserDateLimite { get; set; }
        /// <summary>
        /// Read on each render and passed only to OptionsCircuit.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public bool ModificationEnCours { get; set; }
        [global::Microsoft.AspNetCore.Components.Parameter] public string NomOption { get; set; } = string.Empty;
        /// <summary>
        /// The shared model given to all three editors. It is replaced when OptionsMonDossier or
        /// OptionsCircuit report a new value, and the next parameter update from the parent
        /// overwrites it again.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Module.Parapheur.Modeles.Parapheur Parapheur { get; set; }
        /// <summary>
        /// Raised only from the OptionsMesDocuments path, and always without an argument.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Parapheur> ParapheurChanged { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
#pragma warning restore 1591
