/*
 * Provides a render helper that adds a CascadingValue component to a render tree. The value type
 * comes from the value argument, so callers never spell out the generic type. It sets Value,
 * IsFixed and ChildContent between one open call and one close call.
 */
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;
using Partage.Composants.Composants_Base.Modules.Administration.Listeners;
using Partage.Composants.Composants_Base.Modules.Composants.EditContext.Listeners;
using Partage.Composants.Composants_Base.Modules.Composants.EditContext.Reducers;
using Partage.Composants.Composants_Base.Modules.Composants.EditContext.States;
using Partage.Composants.Composants_Base.Modules.Composants.Servers.API;
using Partage.Composants.Composants_Base.Modules.Composants.Servers.API.Actions;
using Partage.Composants.Composants_Base.Modules.iXBlazor.Database.Indexes.Composants.Servers.Data;
using Partage.Composants.Composants_Base.Modules.iXBlazor.Store.States;
using Partage.Composants.Composants_Base.Modules.iXBlazor.Threads;
using System;
namespace __Blazor.Module.Formulaire.Composants.Commun.BarreOutils
{
    internal static class TypeInference
    {
        /// <summary>
        /// Each sequence number is paired with the argument after it and must stay the same between
        /// renders, because the renderer matches frames by sequence number when it compares trees.
        /// </summary>
        public static void CreateCascadingValue_0<TValue>(RenderTreeBuilder __builder, int seq, int __seq0, TValue __arg0, int __seq1, global::System.Boolean __arg1, int __seq2, global::Microsoft.AspNetCore.Components.RenderFragment __arg2)
        {
        __builder.OpenComponent<global::Microsoft.AspNetCore.Components.CascadingValue<TValue>>(seq);
        __builder.AddComponentParameter(__seq0, "Value", __arg0);
        __builder.AddComponentParameter(__seq1, "IsFixed", __arg1);
        __builder.AddComponentParameter(__seq2, "ChildContent", __arg2);
        __builder.CloseComponent();
        }
    }
}
#pragma warning restore 1591
