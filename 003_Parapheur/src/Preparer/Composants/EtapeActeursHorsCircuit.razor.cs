/*
 * Renders one circuit step as a row: an icon, then a line per WebSignataire with first name, last
 * name, email and any phone, then a delete button with a tooltip. Clicking the button hands the
 * whole Etape to the parent through SuppressionEtape. The component never changes Etape itself, so
 * removing the step is left to the parent. A style block sent with the row defines the
 * etape-circuit class, with a move cursor and a light grey background on hover.
 */
#pragma warning disable 1591

namespace Module.Parapheur.Preparer.Composants
{
    public class EtapeActeursHorsCircuit : Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::MudBlazor.MudItem>(0);
            __builder.AddComponentParameter(1, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(12));
            // etape-circuit is the class defined in the style block at the end. This outer item
            // spans all 12 columns and lays its three children out in a row.
            __builder.AddComponentParameter(2, "Class", "d-flex etape-circuit");
            __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<global::MudBlazor.MudItem>(4);
                __builder2.AddComponentParameter(5, "Class", "d-flex");
                // The left column centres the icon vertically and horizontally and has no column
                // width set.
                __builder2.AddComponentParameter(6, "Style", "align-items: center; text-align: center");
                __builder2.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudIcon>(8);
                    // The icon is given as raw SVG path markup, which MudIcon places inside its
                    // svg element.
                    __builder3.AddComponentParameter(9, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M9 3L5 6.99h3V14h2V6.99h3L9 3zm7 14.01V10h-2v7.01h-3L15 21l4-3.99h-3z\"/>"));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(10, "\r\n\r\n    ");
                __builder2.OpenComponent<global::MudBlazor.MudItem>(11);
                // The middle column is 10 columns wide, and its auto margins centre the list
                // inside the flex row.
                __builder2.AddComponentParameter(12, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(10));
                __builder2.AddComponentParameter(13, "Style", "margin: auto;");
                __builder2.AddAttribute(14, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    // Etape and its WebSignataires must be non-null at render time, because both
                    // are dereferenced here. Each signataire gets its own indented line, and an
                    // empty list leaves the middle column blank.
                    foreach (var option in Etape.WebSignataires)
                    {
                        __builder3.OpenComponent<global::MudBlazor.MudItem>(15);
                        __builder3.AddComponentParameter(16, "Class", "d-flex pl-4");
                        __builder3.AddAttribute(17, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                            __builder4.OpenComponent<global::MudBlazor.MudText>(18);
                            __builder4.AddAttribute(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                                __builder5.AddContent(20, option.Prenom);
                                __builder5.AddContent(21, " ");
                                __builder5.AddContent(22, option.Nom);
                                __builder5.AddContent(23, " - ");
                                __builder5.AddContent(24, option.Email);
                                __builder5.AddContent(25, " ");
                                // The phone is added with its " - " separator only when it is
                                // non-empty. If Telephone is null or empty, the line ends with the
                                // email and the single space added just before. Otherwise that
                                // space is followed by " - " and the number.
                                __builder5.AddContent(26, string.IsNullOrEmpty(option.Telephone) ? "" : " - " + option.Telephone);
                            }
                            ));
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(27, "\r\n\r\n    ");
                __builder2.OpenComponent<global::MudBlazor.MudItem>(28);
                // The right column is one column wide and right-aligned, and holds a small icon
                // button whose tooltip text comes from PreparerLibelleBoutonSupprimer.
                __builder2.AddComponentParameter(29, "xs", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(1));
                __builder2.AddComponentParameter(30, "Style", "text-align: right; align-self: center;");
                __builder2.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudTooltip>(32);
                    __builder3.AddComponentParameter(33, "Text", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>(global::Module.Parapheur.Resources.PreparerLibelleBoutonSupprimer));
                    __builder3.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudIconButton>(35);
                        __builder4.AddComponentParameter(36, "Size", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Size>(global::MudBlazor.Size.Small));
                        __builder4.AddComponentParameter(37, "Icon", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.String>("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M6 19c0 1.1.9 2 2 2h8c1.1 0 2-.9 2-2V7H6v12zM19 4h-3.5l-1-1h-5l-1 1H5v2h14V4z\"/>"));
                        __builder4.AddComponentParameter(38, "OnClick", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::Microsoft.AspNetCore.Components.EventCallback<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, async () =>
                        {
                            // The argument is the step bound to Etape, not one of its signataires.
                            // The parent therefore always receives the whole Circuit, however many
                            // people are listed.
                            SupprimerActeur(Etape);
                        })));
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
            __builder.AddMarkupContent(39, "\r\n\r\n\r\n");
            // A <style> element in markup is not scoped to the component. These rules apply to
            // every etape-circuit element on the page and are emitted again with each rendered
            // row.
            __builder.AddMarkupContent(40, "<style>\r\n    .etape-circuit {\r\n        padding-top: 2px;\r\n        padding-bottom: 2px;\r\n        background-color: #efefef; /*var(--background-drag-and-drop-Documents);*/\r\n        color: var(--text-color-drag-and-drop-documents) !important;\r\n        /*border: 1px solid #efefef;*/ /*var(--background-drag-and-drop-Documents);*/\r\n        border-radius: var(--mud-default-borderradius);\r\n    }\r\n\r\n        .etape-circuit:hover {\r\n            cursor: move;\r\n            background-color: lightgray;\r\n            color: black;\r\n        }\r\n</style>");
        }
        /// <summary>
        /// The step shown by this row. Its WebSignataires fill the middle column, and the same
        /// object is sent back on delete.
        /// </summary>
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Module.Parapheur.Modeles.Circuit Etape { get; set; }
        [global::Microsoft.AspNetCore.Components.Parameter] public global::Microsoft.AspNetCore.Components.EventCallback<global::Module.Parapheur.Modeles.Circuit> SuppressionEtape { get; set; }
        /// <summary>
        /// Raises SuppressionEtape with the given Circuit. If the parent bound no delegate, nothing
        /// happens.
        /// </summary>
        public void SupprimerActeur(global::Module.Parapheur.Modeles.Circuit acteur)
        {
            SuppressionEtape.InvokeAsync(acteur);
        }
        [global::Microsoft.AspNetCore.Components.Inject] private MudBlazor.IDialogService DialogService { get; set; }
        [global::Microsoft.AspNetCore.Components.Inject] private global::Partage.Composants.Helpers.ResourcesHelper ResourcesHelper { get; set; }
    }
}
#pragma warning restore 1591
