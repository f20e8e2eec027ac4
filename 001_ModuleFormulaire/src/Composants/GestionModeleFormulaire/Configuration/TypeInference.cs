/*
 * Holds render helpers that each add one MudBlazor component (a select item, a text field or a
 * switch) to a render tree, taking the component's generic type from the value argument. Every
 * helper opens the component at the caller's sequence number, sets each parameter by its name
 * string with its own sequence number, and then closes it, so nothing else can be added to the
 * component in between. The parameter names must match the component's parameters, because they
 * are resolved by name only when the component renders.
 */
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using System;
namespace __Blazor.Module.Formulaire.Composants.GestionModeleFormulaire.Configuration
{
    internal static class TypeInference
    {
        /// <summary>
        /// Builds a select option whose Value type fixes T; the ChildContent fragment is what the
        /// option displays.
        /// </summary>
        public static void CreateMudSelectItem_0<T>(RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.RenderFragment __arg1)
        {
        __builder.OpenComponent<global::MudBlazor.MudSelectItem<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "ChildContent", __arg1);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Sets up a text field bound through Value and ValueChanged, with Immediate, Required and
        /// RequiredError. T comes from the bound value, so an int value gives
        /// MudTextField&lt;int&gt;.
        /// </summary>
        public static void CreateMudTextField_1<T>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::System.String __arg2, int __seq3, global::MudBlazor.Variant __arg3, int __seq4, global::System.String __arg4, int __seq5, global::System.Boolean __arg5, int __seq6, global::System.String __arg6, int __seq7, T __arg7, int __seq8, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg8)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        // The id is typed as object, so any value the caller passes compiles here and is only
        // checked when the component receives its parameters.
        __builder.AddComponentParameter(__seq0, "id", __arg0);
        __builder.AddComponentParameter(__seq1, "Immediate", __arg1);
        __builder.AddComponentParameter(__seq2, "Label", __arg2);
        __builder.AddComponentParameter(__seq3, "Variant", __arg3);
        __builder.AddComponentParameter(__seq4, "Class", __arg4);
        __builder.AddComponentParameter(__seq5, "Required", __arg5);
        __builder.AddComponentParameter(__seq6, "RequiredError", __arg6);
        __builder.AddComponentParameter(__seq7, "Value", __arg7);
        __builder.AddComponentParameter(__seq8, "ValueChanged", __arg8);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Uses the same binding as the previous text field, but adds a Placeholder and drops the
        /// required flags. The argument order differs, so callers must pass each value with the
        /// sequence number it belongs to.
        /// </summary>
        public static void CreateMudTextField_2<T>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.Object __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::System.String __arg2, int __seq3, global::System.String __arg3, int __seq4, global::MudBlazor.Variant __arg4, int __seq5, global::System.String __arg5, int __seq6, T __arg6, int __seq7, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg7)
        {
        __builder.OpenComponent<global::MudBlazor.MudTextField<T>>(seq);
        __builder.AddComponentParameter(__seq0, "id", __arg0);
        __builder.AddComponentParameter(__seq1, "Immediate", __arg1);
        __builder.AddComponentParameter(__seq2, "Label", __arg2);
        __builder.AddComponentParameter(__seq3, "Placeholder", __arg3);
        __builder.AddComponentParameter(__seq4, "Variant", __arg4);
        __builder.AddComponentParameter(__seq5, "Class", __arg5);
        __builder.AddComponentParameter(__seq6, "Value", __arg6);
        __builder.AddComponentParameter(__seq7, "ValueChanged", __arg7);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Adds a switch whose Checked value type becomes T, and CheckedChanged must carry the same
        /// T, so a bool value needs an EventCallback&lt;bool&gt;.
        /// </summary>
        public static void CreateMudSwitch_3<T>(RenderTreeBuilder __builder, int seq, int __seq0, global::System.String __arg0, int __seq1, global::MudBlazor.Color __arg1, int __seq2, global::System.String __arg2, int __seq3, T __arg3, int __seq4, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg4)
        {
        __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Class", __arg0);
        __builder.AddComponentParameter(__seq1, "Color", __arg1);
        __builder.AddComponentParameter(__seq2, "Label", __arg2);
        __builder.AddComponentParameter(__seq3, "Checked", __arg3);
        __builder.AddComponentParameter(__seq4, "CheckedChanged", __arg4);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Sets the same switch parameters without a Class, in the order Checked, CheckedChanged,
        /// Color, Label; the sequence numbers follow the caller's order, not the parameter names.
        /// </summary>
        public static void CreateMudSwitch_4<T>(RenderTreeBuilder __builder, int seq, int __seq0, T __arg0, int __seq1, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg1, int __seq2, global::MudBlazor.Color __arg2, int __seq3, global::System.String __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Checked", __arg0);
        __builder.AddComponentParameter(__seq1, "CheckedChanged", __arg1);
        __builder.AddComponentParameter(__seq2, "Color", __arg2);
        __builder.AddComponentParameter(__seq3, "Label", __arg3);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Takes Color and Label before the bound Checked pair and sets no Class.
        /// </summary>
        public static void CreateMudSwitch_5<T>(RenderTreeBuilder __builder, int seq, int __seq0, global::MudBlazor.Color __arg0, int __seq1, global::System.String __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Color", __arg0);
        __builder.AddComponentParameter(__seq1, "Label", __arg1);
        __builder.AddComponentParameter(__seq2, "Checked", __arg2);
        __builder.AddComponentParameter(__seq3, "CheckedChanged", __arg3);
        __builder.CloseComponent();
        }
        /// <summary>
        /// Has the same parameters in the same order as CreateMudSwitch_5, so a call to either
        /// builds the same switch.
        /// </summary>
        public static void CreateMudSwitch_6<T>(RenderTreeBuilder __builder, int seq, int __seq0, global::MudBlazor.Color __arg0, int __seq1, global::System.String __arg1, int __seq2, T __arg2, int __seq3, global::Microsoft.AspNetCore.Components.EventCallback<T> __arg3)
        {
        __builder.OpenComponent<global::MudBlazor.MudSwitch<T>>(seq);
        __builder.AddComponentParameter(__seq0, "Color", __arg0);
        __builder.AddComponentParameter(__seq1, "Label", __arg1);
        __builder.AddComponentParameter(__seq2, "Checked", __arg2);
        __builder.AddComponentParameter(__seq3, "CheckedChanged", __arg3);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
